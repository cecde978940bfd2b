/*
 * A Button that shows its icon as a Path and recolours it with three brushes: normal, hover and
 * disabled. The icon shape comes either from a default circle or from an image used as an opacity
 * mask. Every state change swaps only the Path's Fill, so the button stays the same size and
 * shape.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace MODManager_v3.UserControls.Controls
{
    class Button_UC : Button
    {
        public Button_UC()
        {
            this.MouseEnter += new MouseEventHandler(Button_UC_MouseEnter);
            this.MouseLeave += new MouseEventHandler(Button_UC_MouseLeave);
            this.IsEnabledChanged += new DependencyPropertyChangedEventHandler(Button_UC_IsEnabledChanged);
            // A blank round placeholder until the markup gives its own Path or Image_Source.
            this.ContentPath = new Path { Data = new EllipseGeometry(new Point(6, 6), 6, 6), Fill = this.NormalBrush, Margin = new Thickness(2) };
        }

        public Path ContentPath
        {
            // Returns null when Content has been set to something other than a Path.
            get { return this.Content as System.Windows.Shapes.Path; }
            set { this.Content = value; }
        }

        /// <summary>
        /// The image is the shape of the icon: its opaque pixels are painted with the current
        /// brush.
        /// </summary>
        public ImageSource Image_Source
        {
            // Reads back the image through the opacity mask created by the setter; gives null when
            // there is no Path or no ImageBrush mask.
            get { return (this.ContentPath?.OpacityMask as ImageBrush)?.ImageSource; }
            set
            {
                // A unit rectangle stretched to the button fills its whole area; the image's alpha
                // decides which pixels show, and Fill gives their colour.
                this.ContentPath = new Path
                {
                    Data = new RectangleGeometry(new Rect(0, 0, 1, 1)),
                    Stretch = Stretch.Fill,
                    OpacityMask = new ImageBrush(value),
                    Fill = this.NormalBrush
                };
            }
        }

        /// <summary>The colour of the icon in its normal state.</summary>
        public Color ButtonColor
        {
            get { return this.NormalBrush.Color; }
            set
            {
                // Also repaints the current Fill at once, so the new colour shows even before any
                // mouse event; a later Image_Source set picks up this brush too.
                this.NormalBrush = new SolidColorBrush(value);
                this.ContentPath.Fill = this.NormalBrush;
            }
        }

        public SolidColorBrush MouseEnterBrush { get; set; } = Brushes.Orange;
        public SolidColorBrush NormalBrush { get; set; } = Brushes.LightGray;
        public SolidColorBrush DisableBrush { get; set; } = Brushes.DimGray;

        private void Button_UC_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue == false)
            {
                this.ContentPath.Fill = this.DisableBrush;
                return;
            }
            // On re-enable the normal brush is restored, even if the pointer is over the button.
            this.ContentPath.Fill = this.NormalBrush;

        }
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
