/*
 * Content of a MahApps custom dialog with a title, a message and OK and Cancel buttons. The
 * constructor stores the host window and dialog so either button can close the dialog through
 * SHARED_FUNCTIONS.HideMessage. Only OK then raises DialogSendOk with this control; Cancel just
 * closes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace MODManager_v3.UserControls.Dialogs
{
    /// <summary>
    /// Interaction logic for UserDialog.xaml
    /// </summary>
    public partial class UserDialog : UserControl
    {
        public UserDialog(string _title, string _message, MahApps.Metro.Controls.MetroWindow metroWindow, MahApps.Metro.Controls.Dialogs.CustomDialog customDialog)
        {
            MetroWindow = metroWindow;
            CustomDialog = customDialog;

            this.InitializeComponent();
            // Set after InitializeComponent, since these setters write into the named TextBlocks.
            this.DialogTitle = _title;
            this.DialogMessage = _message;
        }

        public MahApps.Metro.Controls.MetroWindow MetroWindow { get; set; }

        public MahApps.Metro.Controls.Dialogs.CustomDialog CustomDialog { get; set; }

        public System.Windows.Media.Brush DialogBackground
        {
            set { this.Background = value; }
        }

        public string DialogTitle
        {
            set { this.TextBlock_Title.Text = value; }
        }

        public string DialogMessage
        {
            // The message text goes into the control named TextBlock_File.
            set { this.TextBlock_File.Text = value; }
        }

        private void Button_Ok_Click(object sender, RoutedEventArgs e)
        {
            // The dialog is hidden before subscribers are notified.
            SHARED_FUNCTIONS.HideMessage(MetroWindow, CustomDialog);
            ClickOK();
        }

        private void Button_Cancle_Click(object sender, RoutedEventArgs e)
        {
            SHARED_FUNCTIONS.HideMessage(MetroWindow, CustomDialog);
        }

        public class DialogSendOkEventArgs : EventArgs
        {
            public UserDialog UserDialog { get; set; }

            public DialogSendOkEventArgs(UserDialog UserDialog_) { this.UserDialog = UserDialog_; }
        }

        public delegate void DialogSendOk_EventHandler(DialogSendOkEventArgs arg);

        public event DialogSendOk_EventHandler DialogSendOk;

        private void ClickOK()
        {
            // With no subscribers, OK only closes the dialog.
            DialogSendOk?.Invoke(new DialogSendOkEventArgs(this));
        }
    }
}
