/*
 * Form for adding a quick-access folder. The user picks a directory with Browse and can edit a
 * title, then OK or Cancel raises CllickOk or CllickCancle. The OK event passes the form itself,
 * so the handler reads CelectPath and Title from it. Each assignment to CelectPath enables the OK
 * button.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace MODManager_v3.UserControls.FastDirectory
{
    /// <summary>
    /// Interaction logic for FastPackAdd.xaml
    /// </summary>
    public partial class FastPackAdd : UserControl
    {
        public FastPackAdd()
        {
            InitializeComponent();
        }

        public string CelectPath
        {
            get => TextBlock_Path.Text;
            // Any assigned value, including an empty string, turns on the OK button.
            set
            {
                TextBlock_Path.Text = value;
                Button_ok.IsEnabled = true;
            }
        }
        public string Title
        {
            get => TextBox_Title.Text;
            set  => TextBox_Title.Text = value;
        }
        private void Button_OkClick(object sender, RoutedEventArgs e)
        {
            ClickOk();
        }
        private void Button_CancleClick(object sender, RoutedEventArgs e)
        {

            ClickCancle();
        }
        public delegate void ClickOk_EventHandler(ClickOkEventArgs arg);
        /// <summary>
        /// Carries the sending form so the handler can read the chosen path and title after the
        /// click.
        /// </summary>
        public class ClickOkEventArgs : EventArgs
        {
            private FastPackAdd FastPackAdd_;
            public FastPackAdd FastPackAdd
            {
                get => FastPackAdd_;
            }
            public ClickOkEventArgs(FastPackAdd fastPackAdd_)
            {
                FastPackAdd_ = fastPackAdd_;
            }
        }
        public event ClickOk_EventHandler CllickOk;
        private void ClickOk()
        {
            CllickOk?.Invoke(new ClickOkEventArgs(this));
        }
        public delegate void ClickCancle_EventHandler(ClickCancleEventArgs arg);
        public class ClickCancleEventArgs : EventArgs
        { }
        public event ClickCancle_EventHandler CllickCancle;
        private void ClickCancle()
        {
            CllickCancle?.Invoke(new ClickCancleEventArgs());
        }

        private void Button_Browse_Click(object sender, RoutedEventArgs e)
        {
            // A null result is treated as no selection, and the form stays unchanged.
            var dialog = FILE_WORKER.GetDirectory();
            if (dialog != null)
            {
                // The trailing backslash makes FileInfo treat the folder as the parent of an
                // unnamed file. For example, "C:\Mods\Pack" becomes "C:\Mods\Pack\", whose
                // FileInfo Directory is "C:\Mods\Pack" with Name "Pack".
                var directory = dialog.SelectedPath + @"\";
                CelectPath = directory;
                // The folder name is filled in only when the title is empty, so a title the user
                // typed is kept.
                if (Title == "")
                    Title = new System.IO.FileInfo(directory).Directory.Name;
            }
        }
    }
}
