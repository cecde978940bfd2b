/*
 * A text Button that recolours on hover and when enabled or disabled, using three settable
 * brushes. BackgroundSeter chooses the target: true paints Background, false (the default) paints
 * Foreground. Nothing is painted until the first event fires.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace MODManager_v3.UserControls.Controls
{
    class Button_UC_String : Button
    {
        public Button_UC_String()
        {
            this.MouseEnter += new MouseEventHandler(Button_UC_MouseEnter);
            this.MouseLeave += new MouseEventHandler(Button_UC_MouseLeave);
            this.IsEnabledChanged += new DependencyPropertyChangedEventHandler(Button_UC_IsEnabledChanged);
        }

        public Brush MouseEnterBrush { get; set; } = Brushes.White;
        public Brush NormalBrush { get; set; } = Brushes.Red;
        public Brush DisableBrush { get; set; } = Brushes.White;

        /// <summary>
        /// Read on every event, so switching it later only affects later recolouring; the brush
        /// already on the other property stays.
        /// </summary>
        public bool BackgroundSeter { get; set; }

        public string ContentString
        {
            get { return this.Content as string; }
            set { this.Content = value; }
        }

        private void Button_UC_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue == false)
            {
                if (this.BackgroundSeter) this.Background = DisableBrush;
                else this.Foreground = DisableBrush;
            }
            else
            {
                // Back to NormalBrush when enabled again, whether or not the pointer is over the
                // button.
                if (this.BackgroundSeter) this.Background = NormalBrush;
                else this.Foreground = NormalBrush;
            }

        }
        private void Button_UC_MouseLeave(object sender, MouseEventArgs e)
        {
            if (this.BackgroundSeter) this.Background = NormalBrush;
            else this.Foreground = NormalBrush;
        }

        private void Button_UC_MouseEnter(object sender, MouseEventArgs e)
        {
            if (this.BackgroundSeter) this.Background = MouseEnterBrush;
            else this.Foreground = MouseEnterBrush;
        }
    }
}
