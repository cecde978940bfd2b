/*
 * A Border that swaps its Background between two settable brushes as the mouse enters and leaves.
 * NormalBrush is applied only after the first leave, not at construction.
 */
using System.Windows.Input;
using System.Windows.Media;

namespace MODManager_v3.UserControls.Controls
{
    public class Border_UC : System.Windows.Controls.Border
    {
        public Border_UC()
        {
            // Handlers read the brushes when they fire, so brushes changed later still take
            // effect.
            this.MouseEnter += new MouseEventHandler(Border_UC_MouseEnter);
            this.MouseLeave += new MouseEventHandler(Border_UC_MouseLeave);
        }

        public Brush MouseEnterBrush { get; set; } = Brushes.White;
        public Brush NormalBrush { get; set; } = Brushes.YellowGreen;

        private void Border_UC_MouseLeave(object sender, MouseEventArgs e)
        {
            this.Background = this.NormalBrush;
        }

        private void Border_UC_MouseEnter(object sender, MouseEventArgs e)
        {
            this.Background = MouseEnterBrush;
        }
    }
}
