using System;
using System.Windows;
using System.Windows.Input;

namespace MODManager_v3
{
    /// <summary>
    /// Says how to support the program and links to its site.
    /// </summary>
    public partial class Donat : Window
    {
        public Donat()
        {
            InitializeComponent();
        }

        private void TextBlock_Site_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start(TextBlock_Site.Text);
            }
            catch (Exception ex)
            {
                GLOBAL.Logger_.Error(ex.Message);
            }
        }
    }
}
