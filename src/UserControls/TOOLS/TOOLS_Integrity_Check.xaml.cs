/*
 * Hosts a user control whose only code loads its XAML-defined layout when constructed.
 */
using System.Windows;
using System.Windows.Controls;

namespace MODManager_v3.UserControls.TOOLS
{
    public partial class TOOLS_Integrity_Check : UserControl
    {
        public TOOLS_Integrity_Check()
        {
            this.InitializeComponent();
        }
    }
}
