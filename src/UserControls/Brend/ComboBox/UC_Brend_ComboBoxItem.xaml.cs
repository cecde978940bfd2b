/*
 * Displays one brand as a logo and title for the brand combo box; SetImage and Title read and
 * write the named elements directly, while Brend is a plain key that UC_Brend_ComboBox returns
 * from GetBrend.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace MODManager_v3.UserControls.Brend.ComboBox
{
    /// <summary>
    /// Логика взаимодействия для UC_Brend_ComboBoxItem.xaml
    /// </summary>
    public partial class UC_Brend_ComboBoxItem : UserControl
    {
        public UC_Brend_ComboBoxItem()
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

        public string Brend { get; set; }
    }
}
