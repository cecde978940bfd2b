/*
 * A WPF list item that holds either a MOD_DATA or one of its MODIFICATION entries, shows a logo
 * and title, and can wrap itself in a combo-box entry.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using static MODManager_v3.MOD_MANAGER;

namespace MODManager_v3.UserControls
{
    /// <summary>
    /// Logique d'interaction pour Item_List_ModData.xaml
    /// </summary>
    public partial class Item_List_ModData : UserControl
    {
        public Item_List_ModData(MOD_DATA MOD_DATA_)
        {
            MOD_DATA = MOD_DATA_;
            InitializeComponent();
        }
        /// <summary>
        /// Each constructor sets only its own property, so the other one stays null.
        /// </summary>
        public Item_List_ModData(MOD_DATA.MODIFICATION MODIFICATION_)
        {
            MODIFICATION = MODIFICATION_;
            InitializeComponent();
        }

        public MOD_DATA MOD_DATA { get; set; }
        public MOD_DATA.MODIFICATION MODIFICATION { get; set; }

        /// <summary>
        /// Reads and writes go straight to Image_Logo.Source.
        /// </summary>
        public ImageSource SetImage
        {
            get { return this.Image_Logo.Source; }
            set { this.Image_Logo.Source = value; }
        }
        public string Title
        {
            get { return this.TextBlock_Title.Text; }
            set { this.TextBlock_Title.Text = value; }
        }

        public ComboBoxItem GetComboBoxItem
        {
            get {
                // Each read builds a new ComboBoxItem whose content is this same control.
                return new ComboBoxItem()
                {
                    Content = this
                };
            }
        }
    }
}
