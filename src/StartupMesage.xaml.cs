/*
 * Startup notice window whose button closes it and, if the checkbox is ticked, saves the
 * StartMessage setting as false.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace MODManager_v3
{
    /// <summary>
    /// Логика взаимодействия для StartupMesage.xaml
    /// </summary>
    public partial class StartupMesage : Window
    {
        public StartupMesage()
        {
            InitializeComponent();
        }


        private void Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // IsChecked is a nullable bool, so Value throws when it is null; the catch below
                // swallows that and any save error.
                if (Cheked1.IsChecked.Value == true)
                {
                    Properties.Settings.Default.StartMessage = false;
                    Properties.Settings.Default.Save();
                }
            }
            catch (Exception)
            {

                
            }
            


            // Reached whether or not the setting was saved.
            Close();
        }
    }
}
