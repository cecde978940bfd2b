/*
 * Hosts the tool selector. Each button clears DockPanel_Tools and adds a newly built tool control,
 * so only one tool is shown at a time. Switching tools, or clicking the same button again,
 * discards the previous instance and any state it held.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace MODManager_v3.UserControls.TOOLS
{
    /// <summary>
    /// Логика взаимодействия для TOOLS_TITLE.xaml
    /// </summary>
    public partial class TOOLS_TITLE : UserControl
    {
        public TOOLS_TITLE()
        {
            InitializeComponent();

            // The developer expander shows in Dev mode, or when the main window's TabItem_Dedug
            // tab is visible, and is collapsed otherwise. Outside Dev mode this reads
            // GLOBAL.MainWindow_, which must already be set.
            if (GLOBAL.DeV_Mode == GLOBAL.DevMode.Dev)
            {

                Expander_DevTols.Visibility = Visibility.Visible;
            }
            else if (GLOBAL.MainWindow_.TabItem_Dedug.Visibility == Visibility.Visible)
            {
                Expander_DevTols.Visibility = Visibility.Visible;
            }
            else
            {
                Expander_DevTols.Visibility = Visibility.Collapsed;
            }
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
             // Clearing first keeps the panel to a single tool.
             DockPanel_Tools.Children.Clear();
            DockPanel_Tools.Children.Add(new TOOL_L10N_FILTER());
           
        }

        public void Button_Click_2(object sender, RoutedEventArgs e)
        {
            DockPanel_Tools.Children.Clear();
            DockPanel_Tools.Children.Add(new TOOL_TAGCREATOR20());
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            DockPanel_Tools.Children.Clear();
            // A fresh instance, so previously chosen folders and results are gone.
            DockPanel_Tools.Children.Add(new TAG_SEARHER());
        }

        private void Button_Click_3(object sender, RoutedEventArgs e)
        {
            DockPanel_Tools.Children.Clear();
            DockPanel_Tools.Children.Add(new DDS_CONVERTER());
        }

        private void Button_Click_4(object sender, RoutedEventArgs e)
        {
            try
            {
                DockPanel_Tools.Children.Clear();
                UserControls.COLOR_DIALOG toolC = new COLOR_DIALOG();
                DockPanel_Tools.Children.Add(toolC);
                // The colour list is filled only after the control is in the panel. An exception
                // from building or filling it is logged through GLOBAL.Logger_ and nothing else
                // happens.
                toolC.CreateListColors();
              
            }
            catch(Exception ef)
            {
                GLOBAL.Logger_.Error(ef.Message);
            }
        }

        private void Button_Click_5(object sender, RoutedEventArgs e)
        {
            DockPanel_Tools.Children.Clear();
            DockPanel_Tools.Children.Add(new TOOLS_TitleMaker());
        }

        private void Button_Click_6(object sender, RoutedEventArgs e)
        {
            DockPanel_Tools.Children.Clear();
            UserControls.TOOLS.TOOL_GameCategorysReader gc = new UserControls.TOOLS.TOOL_GameCategorysReader();
            DockPanel_Tools.Children.Add(gc);

            // In User mode the categories tool is shown but disabled.
            if (GLOBAL.DeV_Mode == GLOBAL.DevMode.User)
            {
                gc.IsEnabled = false;
            }
        }

        private void Button_Click_7(object sender, RoutedEventArgs e)
        {
            DockPanel_Tools.Children.Clear();
            DockPanel_Tools.Children.Add(new TOOL_Standart_Mod_Extractor());
        }
    }
}
