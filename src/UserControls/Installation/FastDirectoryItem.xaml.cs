/*
 * One tile for a scanned mod: Set copies the mod's data, title, file name and logo into the tile,
 * and a left-button release raises Celected with the tile itself. MODE switches between a compact
 * Lite layout and a Full layout by choosing which of two panels is visible, and the mouse handlers
 * change the background while the pointer is over the tile.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Threading;
using MODManager_v3.MODManager;


namespace MODManager_v3.UserControls.Installation
{
    /// <summary>
    /// Interaction logic for FastDirectoryItem.xaml
    /// </summary>
    public partial class FastDirectoryItem : UserControl
    {
        public enum Mode
        {
            Lite,
            Full
        }

        #region Constructor

        /// <summary>
        /// Wraps the clicked tile; FastDirectoryControls unwraps it and re-raises its own event
        /// with the same instance.
        /// </summary>
        public class FastDirectoryItemEventArgs : EventArgs
        {
            FastDirectoryItem Item_;
            public FastDirectoryItem FastDirectoryItem { get { return Item_; } }
            public FastDirectoryItemEventArgs(FastDirectoryItem item_) { Item_ = item_; }
        }
        public delegate void FastDirectoryItem_EventHandler(FastDirectoryItemEventArgs arg);
        public event FastDirectoryItem_EventHandler Celected;
        void CelectFastDirectoryItem(FastDirectoryItem item_)
        {
            Celected?.Invoke(new FastDirectoryItemEventArgs(item_));
        }

        public FastDirectoryItem()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Keeps the whole MOD_DATA so a later click can hand it to the install list. A null
        /// InstallationFastLoad throws after MOD_DATA is stored and is only logged;
        /// FastDirectoryControls filters such mods out before calling.
        /// </summary>
        public void Set(LOAD_MOD.SetMOD_DATAEventArgs arg)
        {
            try
            {
                MOD_DATA = arg.MOD_DATA;
                Title = arg.MOD_DATA.InstallationFastLoad.Title;
                File = arg.MOD_DATA.FileName;
                Logo = arg.MOD_DATA.InstallationFastLoad.Image;
            }
            catch (Exception e)
            {
                GLOBAL.Logger_.Error("Thread ID{0} (FAST)Completed Load.", Thread.CurrentThread.ManagedThreadId.ToString() + " Fast Set " + e.Message);
            }
        }

        public MOD_MANAGER.MOD_DATA MOD_DATA { get; set; }
        public ImageSource Logo
        {
            get { return Image_Logo.Source; }
            set { Image_Logo.Source = value; }
        }
        public string Title
        {
            get { return TextBlock_Title.Text; }
            set { TextBlock_Title.Text = value; }
        }
        public string File
        {
            get { return TextBlock_File.Text; }
            set { TextBlock_File.Text = value; }
        }

        #endregion

        #region Mode

        /// <summary>
        /// Mode is read back from Grid_FullMode alone: anything other than Visible, including
        /// Collapsed, reads as Lite. The setter always shows one panel and hides the other; Hidden
        /// rather than Collapsed keeps both panels' space in the layout.
        /// </summary>
        public Mode MODE
        {
            get
            {
                if (Grid_FullMode.Visibility == Visibility.Visible)
                    return Mode.Full;
                else
                    return Mode.Lite;
            }
            set
            {
                if (value == Mode.Full)
                {
                    StackPanel_LiteMode.Visibility = Visibility.Hidden;
                    Grid_FullMode.Visibility = Visibility.Visible;
                }
                else
                {
                    StackPanel_LiteMode.Visibility = Visibility.Visible;
                    Grid_FullMode.Visibility = Visibility.Hidden;
                }
            }
        }

        #endregion
        /// <summary>
        /// Hover and normal backgrounds share an alpha of 200 out of 255, so the tile is partly
        /// transparent in both states.
        /// </summary>
        private void UserControl_MouseEnter(object sender, MouseEventArgs e)
        {
            this.Background = new SolidColorBrush(Color.FromArgb(200, 90, 225, 230));
        }

        private void UserControl_MouseLeave(object sender, MouseEventArgs e)
        {
            this.Background = new SolidColorBrush(Color.FromArgb(200, 116, 247, 251));
        }
        /// <summary>
        /// Selection fires on button release, not on press.
        /// </summary>
        private void UserControl_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            CelectFastDirectoryItem(this);
        }

    }
}
