using System;
using System.Windows;
using System.Windows.Controls;

namespace MODManager_v3.Email
{
    /// <summary>
    /// Feedback: the message is handed to the user's mail program, addressed to the support
    /// address of the About tab.
    /// </summary>
    public partial class EMAIL : UserControl
    {
        private const string SupportAddress = "support@modmanager.example";

        public EMAIL()
        {
            InitializeComponent();
        }

        private void Button_Send_Click(object sender, RoutedEventArgs e)
        {
            if (TextBox_Message.Text.Trim() == "")
                return;
            try
            {
                System.Diagnostics.Process.Start($"mailto:{SupportAddress}?subject={Uri.EscapeDataString(TextBox_Subject.Text)}&body={Uri.EscapeDataString(TextBox_Message.Text)}");
                Label_Status.Content = "";
            }
            catch (Exception ex)
            {
                GLOBAL.Logger_.Error(ex.Message);
                Label_Status.Content = ex.Message;
            }
        }
    }
}
