/*
 * Panelka is the strip of buttons and switches inside each install entry. Its Install and Delete
 * buttons become InstallEvent and DeleteEvent, which carry no data. ToZip and UnZip report its two
 * toggle switches, and ModTYPE hides whichever section does not apply. The switches start from
 * InstallationWindow.Setting in the constructor, so each new panel begins with the stored choices.
 */
using static MODManager_v3.MOD_MANAGER;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace MODManager_v3.UserControls.Installation.Interface
{
    /// <summary>
    /// Логика взаимодействия для Panelka.xaml
    /// </summary>
    public partial class Panelka : UserControl
    {
        public delegate void DeleteEventHandler(DeleteEventArgs arg);

        public class DeleteEventArgs : EventArgs
        {
            public DeleteEventArgs() : base() { }
        }

        public delegate void InstallEventHandler(InstallEventArgs arg);

        public class InstallEventArgs : EventArgs
        {
            public InstallEventArgs() : base() { }
        }

        public Panelka()
        {
            InitializeComponent();
            Setting();
        }

        /// <summary>
        /// A ZIP mod hides the archive section and a DIRECTORY mod hides the unarchive section; any
        /// other value hides nothing. The setter only ever collapses sections and never shows them
        /// again.
        /// </summary>
        private TYPE.ModTYPE ModTYPE_;
        public TYPE.ModTYPE ModTYPE
        {
            get
            {
                return ModTYPE_;
            }
            set
            {
                ModTYPE_ = value;
                switch (value)
                {
                    case TYPE.ModTYPE.ZIP:
                        StackPanel_Archive.Visibility = Visibility.Collapsed;
                        break;
                    case TYPE.ModTYPE.DIRECTORY:
                        StackPanel_UnArchive.Visibility = Visibility.Collapsed;
                        break;
                }
            }
        }

        /// <summary>
        /// Copies the current values from InstallationWindow.Setting each time it is called, so
        /// calling it again later picks up changed settings.
        /// </summary>
        public void Setting()
        {
            ToggleSwitchButton_Archivation.IsChecked = InstallationWindow.Setting.ToggleSwitchButton_Archivation_IsChecked;
            ToggleSwitchButton_UnZip.IsChecked = InstallationWindow.Setting.ToggleSwitchButton_UnZip_IsChecked;
        }

        #region [BUTTON]
        private void Button_Delete_Click(object sender, RoutedEventArgs e)
        {
            DeleteEvent_();
        }

        public event DeleteEventHandler DeleteEvent;

        /// <summary>
        /// DeleteEvent is raised only when it has subscribers.
        /// </summary>
        private void DeleteEvent_()
        {
            if (DeleteEvent != null)
            {
                DeleteEvent(new DeleteEventArgs());
            }
        }

        private void Button_Install_Click(object sender, RoutedEventArgs e)
        {
            InstallEvent_();
        }

        public event InstallEventHandler InstallEvent;

        private void InstallEvent_()
        {
            InstallEvent?.Invoke(new InstallEventArgs());
        }

        #endregion [BUTTON]


        #region [EventINIT]
        /// <summary>
        /// An unchecked or indeterminate (null) switch counts as false through GetValueOrDefault.
        /// </summary>
        public bool ToZip
        {
            get
            {
                if (ToggleSwitchButton_Archivation.IsChecked.GetValueOrDefault())
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Like ToZip: a null IsChecked reads as false.
        /// </summary>
        public bool UnZip
        {
            get
            {
                if (ToggleSwitchButton_UnZip.IsChecked.GetValueOrDefault())
                {
                    return true;
                }
                return false;
            }
        }
        #endregion [EventINIT]
    }
}
