/*
 * Builds a list of mods to install and runs the installer on it. Mods enter the list from file
 * picks, folder picks and drag and drop, all fed through the window's single LOAD_MOD_ loader, or
 * from clicks on a tile in the embedded FastDirectoryControls; each goes through AddItem, which
 * skips duplicates and marks entries whose title matches an already installed mod. Installing
 * opens an INSTALLER in a popup, and on completion each finished entry is removed and its new path
 * is loaded by the global mod manager. The archive and unzip switches are kept in the static
 * Setting class and copied to every listed entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Input;
using System.Threading;
using System.IO;
using Ionic.Zlib;
using MahApps.Metro.Controls;
using MODManager_v3.MODManager;


namespace MODManager_v3.UserControls.Installation
{
    /// <summary>
    /// Логика взаимодействия для InstallationWindow.xaml
    /// </summary>
    public partial class InstallationWindow : UserControl
    {
        /// <summary>
        /// One loader for the window, reused by every add action; its events are wired once in the
        /// constructor.
        /// </summary>
        LOAD_MOD LOAD_MOD_ = new LOAD_MOD(MOD_MANAGER.MOD_DATA.TYPE_Load.Installation);

        public InstallationWindow()
        {
            InitializeComponent();
            LOAD_MOD_.SetMOD_DATA += LOAD_MOD__SetMOD_DATA;
            LOAD_MOD_.LoadComplite += LOAD_MOD__LoadComplite;

            DockPanel_Panel.Visibility = Visibility.Hidden;
            // Opens the Add panel and highlights its button at start; the null event args are
            // never read.
            Button_Add_Click(Button_Add, null);

            FastDirectoryControls_FastDirectoryControls.Celected += FastDirectoryControls_FastDirectoryControls_Celected; ;
        }

        #region Add MOD

        /// <summary>
        /// ZIP files are passed as they are, while a picked ModDesc.xml is replaced by its folder,
        /// so a ModDesc.xml inside folder A becomes A and the loader receives a mod folder. The
        /// extension test ignores case.
        /// </summary>
        private void Panel_Button_AddFile_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var Files = FILE_WORKER.GetFiles("ZIP|*.zip|ModDesc.xml|ModDesc.xml");
                if (Files != null)
                {
                    string[] fileNames = Files.FileNames;
                    List<string> files = new List<string>();
                    for (int i = 0; i < fileNames.Length; i++)
                    {
                        if (Path.GetExtension(fileNames[i]).ToLower() == ".xml")
                            files.Add(Path.GetDirectoryName(fileNames[i]));
                        else
                            files.Add(fileNames[i]);
                    }

                    LOAD_MOD_.LoadManager(files.ToArray());
                }
            }
            catch (Exception ex)
            {
                GLOBAL.Logger_.Error(ex.Message);
            }
        }

        private void Panel_Button_AddDir_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var Directory_ = FILE_WORKER.GetDirectory();
                if (Directory_ != null)
                {
                    LOAD_MOD_.LoadManager(Directory_.SelectedPath);
                }
            }
            catch (Exception ex)
            {
                GLOBAL.Logger_.Error(ex.Message);
            }
        }

        /// <summary>
        /// With the Add check box unchecked the drop replaces the list instead of appending to it.
        /// A single dropped folder that has no modDesc.xml in it is scanned as a folder of mods
        /// through the single-path overload, as the folder button does; anything else, including
        /// one mod folder, goes through the array overload.
        /// </summary>
        private void DockPanel_Drop(object sender, DragEventArgs e)
        {
            try
            {
                if (CheckBox_Add.IsChecked == false)
                    StackPanel_InstallList.Children.Clear();
                string[] file_ = (string[])e.Data.GetData(DataFormats.FileDrop);
                if (file_ != null)
                {
                    if (file_.Count() == 1&&Directory.Exists(file_[0])&&!File.Exists(Path.Combine(file_[0],"modDesc.xml")))
                        LOAD_MOD_.LoadManager(file_[0]);

                    else LOAD_MOD_.LoadManager(file_);
                }
            }
            catch (Exception ex)
            {
                GLOBAL.Logger_.Error(ex.Message);
            }
        }
        /// <summary>
        /// Only file drops get the Copy effect; other data shows the no-drop effect.
        /// </summary>
        private void DockPanel_Drop_DragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
                e.Effects = DragDropEffects.Copy;
            else
                e.Effects = DragDropEffects.None;
        }
        #endregion

        #region Load MOD

        /// <summary>
        /// Mods without InstallationFastLoad are skipped, the same filter FastDirectoryControls
        /// applies; AddItem is marshalled to the main window's dispatcher because it adds controls
        /// to the list.
        /// </summary>
        private void LOAD_MOD__SetMOD_DATA(LOAD_MOD.SetMOD_DATAEventArgs arg)
        {
            if (arg.MOD_DATA.InstallationFastLoad != null)
                GLOBAL.MainWindow_.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate ()
                {
                    AddItem(arg.MOD_DATA);
                }));
        }

        /// <summary>
        /// Tile clicks come from a mouse event on the UI thread, so AddItem is called directly.
        /// </summary>
        private void FastDirectoryControls_FastDirectoryControls_Celected(FastDirectoryControls.FastDirectoryItemEventArgs arg)
        {
            AddItem(arg.FastDirectoryItem.MOD_DATA);
        }
        /// <summary>
        /// An existing entry whose FAST_LOAD.MOD_DATA equals the given one under == stops the add,
        /// so clicking the same tile twice lists it once. Every child of the list is cast to
        /// InstalListItem. Errors go to TraceMessage rather than the logger.
        /// </summary>
        private void AddItem(MOD_MANAGER.MOD_DATA MOD_DATA_)
        {
            try
            {
                foreach (InstalListItem item_ in StackPanel_InstallList.Children)
                {
                    if (item_.FAST_LOAD.MOD_DATA == MOD_DATA_)
                        return;
                }
                InstalListItem InstalListItem = new InstalListItem();
                InstalListItem.InstallModification += InstalListItem__InstallModification;
                StackPanel_InstallList.Children.Add(InstalListItem.Load(MOD_DATA_.InstallationFastLoad));
                SearhInInstall(InstalListItem);
            }
            catch (Exception ex)
            {
                SHARED_FUNCTIONS.TraceMessage(ex.Message);
            }
        }

        /// <summary>
        /// Installs only the entry that asked; Button_Click installs the whole list with the same
        /// popup and completion handler.
        /// </summary>
        private void InstalListItem__InstallModification(InstalListItem.Install_EventArgs arg)
        {
            Popup_INSTALLER.IsOpen = true;
            INSTALLER.INSTALLER INSTALLER = new INSTALLER.INSTALLER();
            INSTALLER.Complite += INSTALLER__Complite;
            Popup_INSTALLER.Child = INSTALLER;
            INSTALLER.RunInstall(arg.InstalListItem);
        }

        /// <summary>
        /// Dispatcher.Invoke is synchronous, so the calling thread waits here until the UI thread
        /// runs the empty delegate at Normal priority.
        /// </summary>
        private void LOAD_MOD__LoadComplite(LOAD_MOD.LoadCompliteEventArgs arg)
        {
            GLOBAL.MainWindow_.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate ()
            {
            }));
        }

        #endregion

        /// <summary>
        /// Compares every installed mod with every listed entry by title, ignoring case; an entry
        /// whose title matches several installed mods gets MatchFoundInInstall once per match.
        /// </summary>
        public void SearhInInstall()
        {
            foreach (UC_Mod_Data_Interface installedMod in GLOBAL.MainWindow_.WrapPanel_Install.Children)
                foreach (InstalListItem item in StackPanel_InstallList.Children)
                    if (String.Compare(installedMod.Title, item.Title, StringComparison.OrdinalIgnoreCase) == 0)
                        item.MatchFoundInInstall(installedMod);

        }

        /// <summary>
        /// Same title test for a single entry, used right after AddItem adds it.
        /// </summary>
        public void SearhInInstall(InstalListItem _InstalListItem)
        {
            foreach (UC_Mod_Data_Interface installedMod in GLOBAL.MainWindow_.WrapPanel_Install.Children)
                    if (String.Compare(installedMod.Title, _InstalListItem.Title, StringComparison.OrdinalIgnoreCase) == 0)
                        _InstalListItem.MatchFoundInInstall(installedMod);

        }

        #region UserControl
        private void DockPanel_Panel_MouseEnter(object sender, MouseEventArgs e)
        {
            this.DockPanel_Panel.Visibility = Visibility.Visible;
        }

        private void DockPanel_Panel_MouseLeave(object sender, MouseEventArgs e)
        {
            this.DockPanel_Panel.Visibility = Visibility.Hidden;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // An empty list opens no popup.
            if (StackPanel_InstallList.Children.Count == 0)
                return;
            Popup_INSTALLER.IsOpen = true;
            INSTALLER.INSTALLER INSTALLER = new INSTALLER.INSTALLER();
            INSTALLER.Complite += INSTALLER__Complite;
            Popup_INSTALLER.Child = INSTALLER;
            INSTALLER.RunInstall(StackPanel_InstallList);
        }

        /// <summary>
        /// Finished entries are gathered first and removed in a second loop, because removing from
        /// Children inside the foreach over it would change the collection being enumerated. Each
        /// removed entry's NewPath is then passed to the global mod manager's loader; entries that
        /// did not finish stay in the list.
        /// </summary>
        private void INSTALLER__Complite(INSTALLER.INSTALLER.Complite_EventArgs arg)
        {

            Popup_INSTALLER.IsOpen = false;
            List<InstalListItem> list = new List<InstalListItem>();
            foreach (InstalListItem item in StackPanel_InstallList.Children)
            {
                if (item.CompliteInstall)
                    list.Add(item);
            }
            foreach (InstalListItem item in list)
            {
                StackPanel_InstallList.Children.Remove(item);
                GLOBAL.MOD_MANAGER_.Load_Mod.LoadManager(new string[] { item.NewPath });
            }

        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            // Clears the list only; the loader and any open installer are not touched.
            StackPanel_InstallList.Children.Clear();
        }

        /// <summary>
        /// Static, so the values are shared by every InstallationWindow and outlive it; both
        /// switches start off. The packing level follows the Settings tab's Compression 0, 1, 2:
        /// BestSpeed, Default, BestCompression.
        /// </summary>
        public static class Setting
        {
            /// <summary>
            /// Any value other than 1 or 2, for example 5 or -1, gives BestSpeed.
            /// </summary>
            public static CompressionLevel CompressionLevel => GLOBAL.Compresion_ == 2 ? CompressionLevel.BestCompression : GLOBAL.Compresion_ == 1 ? CompressionLevel.Default : CompressionLevel.BestSpeed;
            public static bool? ToggleSwitchButton_Archivation_IsChecked { get; set; } = false;
            public static bool? ToggleSwitchButton_UnZip_IsChecked { get; set; } = false;
        }
        /// <summary>
        /// Stores the switch in the shared Setting and forces the same value onto every listed
        /// entry's own switch, overriding any choice made per entry.
        /// </summary>
        private void ToggleSwitchButton_Click(object sender, RoutedEventArgs e)
        {
            Setting.ToggleSwitchButton_Archivation_IsChecked = this.TogleSwitch_Arhivate.IsChecked;
            foreach (InstalListItem item in StackPanel_InstallList.Children)
            {
                item.Panelka_Panelka.ToggleSwitchButton_Archivation.IsChecked = this.TogleSwitch_Arhivate.IsChecked;
            }
        }

        /// <summary>
        /// Same pattern as the archive switch: shared value first, then every listed entry's unzip
        /// switch.
        /// </summary>
        private void TogleSwich_UnZip_Click(object sender, RoutedEventArgs e)
        {
            Setting.ToggleSwitchButton_UnZip_IsChecked = this.TogleSwich_UnZip.IsChecked;
            foreach (InstalListItem item in StackPanel_InstallList.Children)
            {
                item.Panelka_Panelka.ToggleSwitchButton_UnZip.IsChecked = this.TogleSwich_UnZip.IsChecked;
            }
        }
        /// <summary>
        /// On load the static value takes the switch's initial state, so Setting follows the
        /// control's starting value instead of its own default of false.
        /// </summary>
        private void TogleSwitch_Arhivate_Loaded(object sender, RoutedEventArgs e)
        {
            Setting.ToggleSwitchButton_Archivation_IsChecked = this.TogleSwitch_Arhivate.IsChecked;
        }

        private void TogleSwich_UnZip_Loaded(object sender, RoutedEventArgs e)
        {
            Setting.ToggleSwitchButton_UnZip_IsChecked = this.TogleSwich_UnZip.IsChecked;
        }

        #endregion

        #region Panel Action

        private void Button_Add_Click(object sender, RoutedEventArgs e)
        {
            
            // The panel holds one child at a time, either DockPanel_Add or DockPanel_Setting.
            this.DockPanel_Panel.Children.Clear();
            this.DockPanel_Panel.Children.Add(this.DockPanel_Add);
            CelectButton = sender as UserControls.Controls.Button_UC;
        }

        private void Button_UC_Click(object sender, RoutedEventArgs e)
        {
            this.DockPanel_Panel.Children.Clear();
            this.DockPanel_Panel.Children.Add(this.DockPanel_Setting);
            CelectButton = sender as UserControls.Controls.Button_UC;
        }


        private UserControls.Controls.Button_UC CelectButton_;

        /// <summary>
        /// Write-only selector: resets the previous button to BrushPanelButtonNormal and paints the
        /// new one with BrushPanelButtonMouseOver. The value must be a non-null Button_UC because
        /// its Background is set without a check.
        /// </summary>
        private UserControls.Controls.Button_UC CelectButton
        {
            set
            {
                if (CelectButton_ != null)
                    CelectButton_.Background = this.FindResource("BrushPanelButtonNormal") as SolidColorBrush;
                CelectButton_ = value;
                CelectButton_.Background = this.FindResource("BrushPanelButtonMouseOver") as SolidColorBrush;
            }
        }

        
        #endregion
    }
}
