/*
 * A WPF page that only loads its XAML layout and has no logic of its own beyond
 * InitializeComponent.
 */
using MODManager_v3.UserControls.MANAGER_ELEMENTS;
using System.Windows;
using System.Windows.Controls;
using static MODManager_v3.GLOBAL;

namespace MODManager_v3.UserControls.ELEMENTS.Motor
{
    /// <summary>
    /// GearBoxSytem.xaml 的交互逻辑
    /// </summary>
    public partial class GearBoxSytem : Page
    {
        public GearBoxSytem()
        {
            InitializeComponent();
        }
    }
}
