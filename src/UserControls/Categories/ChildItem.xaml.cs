/*
 * Shows one mod entry (a modification, map or script) as a clickable tile in a category list. Each
 * constructor stores the owning MOD_DATA, builds the XAML tree, then fills the tile through the
 * write-only text properties, which write straight into named TextBlocks. Modification tiles show
 * price, upkeep, brand and translated function names. Map and script tiles reuse the parent's
 * title, description and logo and hide the mod-only grid. A left click is passed to the parent's
 * data interface, and hovering darkens the background.
 */
using static MODManager_v3.UserControls.PanelElements.SizeGrid;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace MODManager_v3.UserControls.Categories
{
    /// <summary>
    /// Interaction logic for ChildItem.xaml
    /// </summary>
    public partial class ChildItem : UserControl
    {
        /// <summary>
        /// Parent data shared by all three kinds; the click handler forwards to its
        /// UC_Mod_Data_Interface_.
        /// </summary>
        public MOD_MANAGER.MOD_DATA MOD_DATA { get; set; }

        /// <summary>
        /// MOD_DATA is set before InitializeComponent; Load must come after it, because the
        /// property setters write into controls that only exist once the XAML is built.
        /// </summary>
        public ChildItem(MOD_MANAGER.MOD_DATA.MODIFICATION MODIFICATION_)
        {
            this.MOD_DATA = MODIFICATION_.PARENT_MOD_DATA;
            this.InitializeComponent();
            this.Load(MODIFICATION_);
        }

        public ChildItem(MOD_MANAGER.MOD_DATA.MAP MAP_)
        {
            this.MOD_DATA = MAP_.PARENT_MOD_DATA;
            this.InitializeComponent();
            this.LoadMap(MAP_);
        }

        public ChildItem(MOD_MANAGER.MOD_DATA.SCRIPT SCRIPT_)
        {
            this.MOD_DATA = SCRIPT_.PARENT_MOD_DATA;
            this.InitializeComponent();
            this.LoadScript(SCRIPT_);
        }
        private void Load(MOD_MANAGER.MOD_DATA.MODIFICATION MODIFICATION)
        {
            Title = MODIFICATION.PARENT_MOD_DATA.TITLE_SETTER.Get_TITLE(MODIFICATION.MODEDITOR_.SetGet_Name);
            Price = MODIFICATION.MODEDITOR_.SetGet_Price.ToString();
            DailyUpkeep = MODIFICATION.MODEDITOR_.SetGet_DailyUpkeep.ToString();
            Brend = MODIFICATION.MODEDITOR_.SetGet_Brand;
            // Each function name is translated and followed by a space, so ["A","B"] gives "A B "
            // with a trailing space, and an empty list gives "".
            string str = "";
            foreach (string s in MODIFICATION.MODEDITOR_.GetSet_Functions)
            {
                str += MODIFICATION.PARENT_MOD_DATA.TITLE_SETTER.Get_TITLE(s) + " ";
            }
            Functions = str;

            this.Logo = IMAGE_CONVERTER.Get_BitmapImage(MODIFICATION.PARENT_MOD_DATA, MODIFICATION.MODEDITOR_.SetGet_Image);
        }

        private void LoadMap(MOD_MANAGER.MOD_DATA.MAP MAP_)
        {
            this.Title = MAP_.PARENT_MOD_DATA.UC_Mod_Data_Interface_.Title;
            this.Functions = MAP_.PARENT_MOD_DATA.UC_Mod_Data_Interface_.Description;
            this.Logo = MAP_.PARENT_MOD_DATA.UC_Mod_Data_Interface_.Logo;
            // Map entries have no price, upkeep or brand, so that part of the layout is hidden.
            this.Grid_Mod.Visibility = Visibility.Collapsed;
        }

        private void LoadScript(MOD_MANAGER.MOD_DATA.SCRIPT SCRIPT_)
        {
            this.Title = SCRIPT_.PARENT_MOD_DATA.UC_Mod_Data_Interface_.Title;
            this.Functions = SCRIPT_.PARENT_MOD_DATA.UC_Mod_Data_Interface_.Description;
            this.Logo = SCRIPT_.PARENT_MOD_DATA.UC_Mod_Data_Interface_.Logo;
            // Hidden for the same reason as in LoadMap.
            this.Grid_Mod.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Write-only: the tile is made square, with both sides set to whatever value.GetHashCode()
        /// returns.
        /// </summary>
        public GridMode GridMode { set {
                Height = Width = value.GetHashCode();
            }
        }

        public string Title
        {
            get { return TextBlock_Title.Text; }
            set { TextBlock_Title.Text = value; }
        }

        public string Price { set { TextBlock_Price.Text = value; } }

        public string DailyUpkeep { set { TextBlock_DailyUpkeep.Text = value; } }

        public string Brend { set { TextBlock_Brend.Text = value; } }

        public string Functions { set { TextBlock_Funktions.Text = value; } }

        public ImageSource Logo
        {
            get { return Image_Image.Source; }
            set { Image_Image.Source = value; }
        }

        private void UserControl_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Forwards the click to the parent's handler with this tile as sender and freshly
            // built args instead of the received e.
            this.MOD_DATA.UC_Mod_Data_Interface_.UserControl_UC_MouseLeftButtonUp(this, new MouseButtonEventArgs(Mouse.PrimaryDevice, DateTime.Now.Minute, MouseButton.Left));
        }

        private void UserControl_MouseEnter(object sender, MouseEventArgs e)
        {
            // Hover colour, slightly darker than the 99-grey restored on leave.
            this.Background = new SolidColorBrush(Color.FromArgb(255, 90, 90, 90));
        }

        private void UserControl_MouseLeave(object sender, MouseEventArgs e)
        {
            this.Background = new SolidColorBrush(Color.FromArgb(255, 99, 99, 99));
        }
    }
}
