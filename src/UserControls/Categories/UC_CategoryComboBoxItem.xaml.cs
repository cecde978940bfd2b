/*
 * Displays one category entry with an image and a title, and both of these properties write
 * straight into the XAML controls. Category and UC_Category_Item_ are plain stored properties that
 * this control never reads.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using System.Windows.Controls.Primitives;
using System.Runtime.CompilerServices;

using System.ComponentModel;
using System.Windows.Media.Animation;


namespace MODManager_v3.UserControls.Categories
{
    /// <summary>
    /// Interaction logic for UC_CategoryComboBoxItem.xaml
    /// </summary>
    public partial class UC_CategoryComboBoxItem : UserControl
    {
        public UC_CategoryComboBoxItem()
        { 
            InitializeComponent();

        }

        public ImageSource SetImage
        {
            get { return Image_Logo.Source; }
            set { Image_Logo.Source = value; }
        }
        
        public string Title
        {
            get { return TextBlock_Title.Text; }
            set { TextBlock_Title.Text = value; }
        }

        public string Category { get; set; }
        public UC_Category_Item UC_Category_Item_ { get; set; }

    }
}
