// Stand-in for MahApps.Metro's TextBoxHelper: the attached Watermark, a hint drawn in an empty
// text box.
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace MahApps.Metro.Controls
{
    public static class TextBoxHelper
    {
        public static readonly DependencyProperty WatermarkProperty = DependencyProperty.RegisterAttached(
            "Watermark", typeof(string), typeof(TextBoxHelper), new PropertyMetadata(null, OnWatermarkChanged));

        public static string GetWatermark(DependencyObject obj) => (string)obj.GetValue(WatermarkProperty);

        public static void SetWatermark(DependencyObject obj, string value) => obj.SetValue(WatermarkProperty, value);

        private static void OnWatermarkChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only a TextBox gets the hint in this stub, drawn by an adorner; MahApps also shows
            // the watermark in other controls, such as PasswordBox and ComboBox, through their
            // styles.
            if (d is TextBox box && e.OldValue == null)
            {
                box.Loaded += (s, a) => AdornerLayer.GetAdornerLayer(box)?.Add(new WATERMARK(box));
                box.TextChanged += (s, a) => AdornerLayer.GetAdornerLayer(box)?.Update(box);
            }
        }

        private class WATERMARK : Adorner
        {
            private readonly TextBox box;

            public WATERMARK(TextBox box) : base(box)
            {
                this.box = box;
                IsHitTestVisible = false;
            }

            protected override void OnRender(DrawingContext drawingContext)
            {
                string mark = GetWatermark(box);
                if (!string.IsNullOrEmpty(box.Text) || string.IsNullOrEmpty(mark))
                    return;
                var text = new FormattedText(mark, CultureInfo.CurrentCulture, box.FlowDirection,
                    new Typeface(box.FontFamily, box.FontStyle, box.FontWeight, box.FontStretch), box.FontSize, Brushes.Gray,
                    VisualTreeHelper.GetDpi(box).PixelsPerDip);
                drawingContext.DrawText(text, new Point(box.Padding.Left + 4, (box.ActualHeight - text.Height) / 2));
            }
        }
    }
}
