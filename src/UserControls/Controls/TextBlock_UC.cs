/*
 * A TextBlock that switches Foreground between a hover brush and a normal brush; with both
 * defaulting to White, nothing visibly changes unless one is set.
 */
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace MODManager_v3.UserControls.Controls
{
    class TextBlock_UC : TextBlock
    {
        public TextBlock_UC()
        {
            this.MouseEnter += new MouseEventHandler(TextBlock_UC_MouseEnter);
            this.MouseLeave += new MouseEventHandler(TextBlock_UC_MouseLeave);
        }

        public Brush MouseEnterBrush { get; set; } = Brushes.White;
        public Brush NormalBrush { get; set; } = Brushes.White;

        private void TextBlock_UC_MouseLeave(object sender, MouseEventArgs e)
        {
            this.Foreground = this.NormalBrush;
        }

        private void TextBlock_UC_MouseEnter(object sender, MouseEventArgs e)
        {
            this.Foreground = MouseEnterBrush;
        }
    }
}
