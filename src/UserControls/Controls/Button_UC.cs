using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace MODManager_v3.UserControls.Controls
{
    /// <summary>
    /// Icon button whose Path content is filled with one of three brushes, depending on hover and
    /// enabled state.
    /// </summary>
    class Button_UC : Button
    {
        public Button_UC()
        {
            this.MouseEnter += new MouseEventHandler(Button_UC_MouseEnter);
            this.MouseLeave += new MouseEventHandler(Button_UC_MouseLeave);
            this.IsEnabledChanged += new DependencyPropertyChangedEventHandler(Button_UC_IsEnabledChanged);
        }

        /// <summary>
        /// The brush handlers recolour this Path, so Content is expected to be a Path.
        /// </summary>
        public Path ContentPath
        {
            get { return this.Content as System.Windows.Shapes.Path; }
            set { this.Content = value; }
        }

        public SolidColorBrush MouseEnterBrush { get; set; }
        public SolidColorBrush NormalBrush { get; set; }
        public SolidColorBrush DisableBrush { get; set; }

        private void Button_UC_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Becoming enabled always restores NormalBrush, even if the pointer is over the
            // button.
            if ((bool)e.NewValue == false)
            {
                this.ContentPath.Fill = this.DisableBrush;
                return;
            }
            this.ContentPath.Fill = this.NormalBrush;

        }
        /// <summary>
        /// The constructor sets no Fill, so the Path keeps its markup fill until the first state
        /// change.
        /// </summary>
        private void Button_UC_MouseLeave(object sender, MouseEventArgs e)
        {
            this.ContentPath.Fill = this.NormalBrush;
        }

        private void Button_UC_MouseEnter(object sender, MouseEventArgs e)
        {
            this.ContentPath.Fill = this.MouseEnterBrush;
        }
    }
}
