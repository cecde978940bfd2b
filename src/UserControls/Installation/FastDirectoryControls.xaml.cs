/*
 * Shows the mods found in one chosen folder as clickable tiles and passes a click on a tile up to
 * the owner through Celected. Choosing a folder stores it in GLOBAL.FastSet_SelectDirectory_,
 * saves the config, clears the tiles and calls Load, which starts a two-thread LOAD_MOD scan. Each
 * mod the scan reports arrives in LOAD_MOD_SetMOD_DATA, which builds a FastDirectoryItem on the
 * main window's dispatcher and subscribes to its click. The field fileInDirectory holds the file
 * count of the last scan, so a repeat Load on a folder whose count is unchanged does nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Threading;
using System.IO;
using MODManager_v3.MODManager;


namespace MODManager_v3.UserControls.Installation
{
    /// <summary>
    /// Interaction logic for FastDirectoryControls.xaml
    /// </summary>
    public partial class FastDirectoryControls : UserControl
    {
        /// <summary>
        /// Carries the clicked tile to Celected subscribers; it wraps the same FastDirectoryItem
        /// instance that raised the inner event.
        /// </summary>
        public class FastDirectoryItemEventArgs : EventArgs
        {
            FastDirectoryItem Item_;
            public FastDirectoryItem FastDirectoryItem { get { return Item_; } }
            public FastDirectoryItemEventArgs(FastDirectoryItem item_) { Item_ = item_; }
        }
        public delegate void FastDirectoryItem_EventHandler(FastDirectoryItemEventArgs arg);
        public event FastDirectoryItem_EventHandler Celected;
        /// <summary>
        /// Raises Celected only when someone has subscribed; with no subscriber the click is
        /// dropped.
        /// </summary>
        void CelectFastDirectoryItem(FastDirectoryItem item_)
        {
            Celected?.Invoke(new FastDirectoryItemEventArgs(item_));
        }

        #region Constructor

        /// <summary>
        /// File count seen by the last Load; -1 means nothing has been loaded yet, which makes the
        /// next Load scan.
        /// </summary>
        int fileInDirectory = -1;
        public FastDirectoryControls()
        {
            InitializeComponent();
            // Shows the folder remembered from earlier runs; Load is not called here, so tiles
            // appear only after a folder is picked or Load is called.
            TextBlock_FastPath.Text = GLOBAL.FastSet_SelectDirectory_;
        }

        private void Panel_Button_ShowInDir_Click(object sender, RoutedEventArgs e)
        {
            var Directory_ = FILE_WORKER.GetDirectory();
            if (Directory_ != null)
            {
                string selectedPath = Directory_.SelectedPath;
                TextBlock_FastPath.Text = GLOBAL.FastSet_SelectDirectory_ = selectedPath;
                MMCONFIG_Serialization.SaveSerelization(false);
                // Clearing the tiles and resetting the count to -1 makes Load scan even when the
                // new folder has the same number of files as the old one.
                WrapPanel_FastDirectory.Children.Clear();
                fileInDirectory = -1;
                Load(selectedPath);
            }

        }

        /// <summary>
        /// Uses the number of files directly in path_ as its change test: a first call on a folder
        /// of 5 files stores 5 and scans; a later call still seeing 5 returns at once; seeing 6 it
        /// clears the tiles, stores 6 and scans again. Subfolders are not counted. Any exception,
        /// such as a missing folder, is only logged.
        /// </summary>
        public void Load(string path_)
        {
            try
            {
                int filecount = Directory.GetFiles(path_).Count();
                if (fileInDirectory == -1)
                    fileInDirectory = filecount;
                else if (fileInDirectory == filecount)
                    return;
                else
                {
                    WrapPanel_FastDirectory.Children.Clear();
                    fileInDirectory = filecount;
                }
                GLOBAL.Logger_.Info("INSTALLATION READ DIRECTORY(FAST): " + path_);
                // A new loader is made for each scan with ThreadCount 2; its two callbacks are the
                // handlers below.
                LOAD_MOD LOAD_MOD = new LOAD_MOD(MOD_MANAGER.MOD_DATA.TYPE_Load.Installation) { ThreadCount = 2 };
                LOAD_MOD.SetMOD_DATA += LOAD_MOD_SetMOD_DATA;
                LOAD_MOD.LoadComplite += LOAD_MOD_LoadComplite;
                LOAD_MOD.LoadManager(path_);
            }
            catch (Exception e)
            {
                GLOBAL.Logger_.Error(e.Message);
            }
        }

        private void LOAD_MOD_LoadComplite(LOAD_MOD.LoadCompliteEventArgs arg)
        {
            GLOBAL.Logger_.Info("Thread ID{0} (FAST)Completed Load.", Thread.CurrentThread.ManagedThreadId);
        }

        /// <summary>
        /// Mods without InstallationFastLoad data get no tile. The tile is built inside
        /// Dispatcher.Invoke because WPF controls must be created and added on the thread that owns
        /// the panel; Invoke blocks the calling thread until the tile is in place.
        /// </summary>
        private void LOAD_MOD_SetMOD_DATA(LOAD_MOD.SetMOD_DATAEventArgs arg)
        {
            if (arg.MOD_DATA.InstallationFastLoad == null)
                return;
            try
            {
                GLOBAL.MainWindow_.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate ()
                {
                    FastDirectoryItem FastDirItem = new FastDirectoryItem();
                    FastDirItem.Set(arg);
                    FastDirItem.Celected += FastDirItem_Celected;
                    WrapPanel_FastDirectory.Children.Add(FastDirItem);
                }));
            }
            catch (Exception e)
            {
                GLOBAL.Logger_.Error(e.Message);
            }

        }

        /// <summary>
        /// Re-raises a tile's click as this control's own Celected, wrapping the same tile.
        /// </summary>
        private void FastDirItem_Celected(FastDirectoryItem.FastDirectoryItemEventArgs arg)
        {
            CelectFastDirectoryItem(arg.FastDirectoryItem);
        }

        /// <summary>
        /// List view stacks tiles vertically in Lite mode; any other choice lays them out
        /// horizontally in Full mode. Every child is cast to FastDirectoryItem, which holds because
        /// this control adds only tiles to the panel.
        /// </summary>
        private void SortingGridOrList_SetSortListOrGridHandler(PanelElements.SortingGridOrList.SortListOrGridEventArgs arg)
        {
            if (arg.Sorting == PanelElements.SortingGridOrList.SortListOrGrid.List) //Mode::Lite
            {
                WrapPanel_FastDirectory.Orientation = Orientation.Vertical;
                foreach (FastDirectoryItem mod in WrapPanel_FastDirectory.Children)
                {
                    mod.MODE = FastDirectoryItem.Mode.Lite;
                }
            }
            else // Mode::Full
            {
                WrapPanel_FastDirectory.Orientation = Orientation.Horizontal;
                foreach (FastDirectoryItem mod in WrapPanel_FastDirectory.Children)
                {
                    mod.MODE = FastDirectoryItem.Mode.Full;
                }
            }
        }

        #endregion

        /// <summary>
        /// The action panel is shown only while the pointer is over the dock panel; Hidden keeps
        /// its layout space reserved.
        /// </summary>
        private void DockPanel_MouseEnter(object sender, MouseEventArgs e)
        {
            this.DockPanel_PanelFastSet.Visibility = Visibility.Visible;
        }

        private void DockPanel_MouseLeave(object sender, MouseEventArgs e)
        {
            this.DockPanel_PanelFastSet.Visibility = Visibility.Hidden;
        }
    }
}
