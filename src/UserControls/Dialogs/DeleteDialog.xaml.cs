/*
 * Confirmation dialog that shows a title and a file name in its text blocks and reports the user's
 * answer through events: OK raises DeleteResultOK and Cancel raises DeleteResultCancle. Both event
 * argument classes are empty, so a subscriber must already know which item the dialog was opened
 * for. The control neither deletes anything nor closes itself.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace MODManager_v3.UserControls.Dialogs
{
    /// <summary>
    /// Interaction logic for DeleteDialog.xaml
    /// </summary>
    public partial class DeleteDialog : UserControl
    {
        public DeleteDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The text is kept only in the text block, with no separate field, so it reads back
        /// whatever the block currently shows.
        /// </summary>
        public string DeleteFile
        {
            get => TextBlock_File.Text;
            set => TextBlock_File.Text = value;
        }
        public string Title
        {
            get => TextBlock_Title.Text;
            set => TextBlock_Title.Text = value;
        }

        private void Button_Ok_Click(object sender, RoutedEventArgs e)
        {
            DeleteItem();
        }
        private void Button_Cancle_Click(object sender, RoutedEventArgs e)
        {
            DeleteCancle();
        }

        public delegate void Delete_EventHandler(DeleteItemEventArgs arg);

        public class DeleteItemEventArgs : EventArgs
        {
            public DeleteItemEventArgs()
            { }
        }
        public event Delete_EventHandler DeleteResultOK;

        private void DeleteItem()
        {
            // With no subscriber, the null-conditional call makes the OK click do nothing.
            DeleteResultOK?.Invoke(new DeleteItemEventArgs());
        }
        public delegate void DeleteResultCancle_EventHandler(DeleteResultCancleEventArgs arg);

        public class DeleteResultCancleEventArgs : EventArgs
        {
            public DeleteResultCancleEventArgs()
            { }
        }
        public event DeleteResultCancle_EventHandler DeleteResultCancle;

        private void DeleteCancle()
        {
            DeleteResultCancle?.Invoke(new DeleteResultCancleEventArgs());
        }
    }
}
