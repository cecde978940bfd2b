/*
 * A Label whose Foreground switches between a hover brush and a normal brush; both default to
 * White, so no change shows until one is set.
 */
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
namespace MODManager_v3.UserControls.Controls
{
    class Label_UC : Label
    {
        public Label_UC()
        {
            this.MouseEnter += new MouseEventHandler(Label_UC_MouseEnter);
            this.MouseLeave += new MouseEventHandler(Label_UC_MouseLeave);
        }

        public Brush MouseEnterBrush { get; set; } = Brushes.White;
        public Brush NormalBrush { get; set; } = Brushes.White;

        private void Label_UC_MouseLeave(object sender, MouseEventArgs e)
        {
            this.Foreground = this.NormalBrush;
        }

        private void Label_UC_MouseEnter(object sender, MouseEventArgs e)
        {
            this.Foreground = MouseEnterBrush;
        }
    }
}
