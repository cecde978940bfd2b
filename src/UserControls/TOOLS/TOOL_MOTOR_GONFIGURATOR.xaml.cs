/*
 * Code-behind for a WPF user control that builds its visual tree from the paired XAML markup when
 * it is constructed.
 */
using System.Windows;
using System.Windows.Controls;

namespace MODManager_v3.UserControls.TOOLS
{
    /// <summary>
    /// Lógica de interacción para TOOL_MOTOR_GONFIGURATOR.xaml
    /// </summary>
    public partial class TOOL_MOTOR_GONFIGURATOR : UserControl
    {
        public TOOL_MOTOR_GONFIGURATOR()
        {
            // Named elements declared in the XAML stay null until this call has run, so any later
            // setup must come after it.
            InitializeComponent();
        }

        public void CreateNewMotor()
        {
          
        }
    }
}
