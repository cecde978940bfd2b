/*
 * User control for a start dialog that takes a MahApps CustomDialog in its constructor; its Cancel
 * button ends the program.
 */
using System.Windows;
using System.Windows.Controls;

using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;


namespace MODManager_v3.UserControls
{
    /// <summary>
    /// Interaction logic for UC_START_DIALOG.xaml
    /// </summary>
    public partial class UC_START_DIALOG : UserControl
    {
        public UC_START_DIALOG(CustomDialog startDialog_)
        {
            InitializeComponent();

           
        }

        private void Button_Ok_UC_START_DIALOG_Click(object sender, RoutedEventArgs e)
        {
        }

        private void Button_Cancle_Click(object sender, RoutedEventArgs e)
        {
            // Shuts down the whole application, not only the dialog.
            Application.Current.Shutdown();
        }
    }
}
