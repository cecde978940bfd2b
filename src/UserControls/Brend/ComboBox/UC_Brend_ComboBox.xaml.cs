/*
 * Builds a brand picker from the brand tiles of a UC_BrendEditor and shows it either as a
 * read-only image and title or as an editable combo box, depending on EDITmode. Create fills the
 * list and preselects an item. Selection changes copy the chosen item's image and title into the
 * read view, and GetBrend returns the chosen brand key.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace MODManager_v3.UserControls.Brend.ComboBox
{
    /// <summary>
    /// Логика взаимодействия для UC_Brend_ComboBox.xaml
    /// </summary>
    public partial class UC_Brend_ComboBox : UserControl
    {
        public UC_Brend_ComboBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each UC_Brend tile becomes an item. The tile whose brand key matches by exact string
        /// compare is selected, and with several matches the last one wins. Selecting raises
        /// SelectionChanged, which fills the read view. With no match, an item showing the raw key
        /// without an image is added and selected, so the given value is kept. Calling Create again
        /// appends a second set.
        /// </summary>
        public UC_Brend_ComboBox Create(string brend, UserControls.UC_BrendEditor BrendEditor)
        {
            foreach (UC_Brend item in BrendEditor.WrapPanel_Brends.Children)
            {
                try
                {
                    ComboBoxItem comboBoxItem = new ComboBoxItem() { Content = new UC_Brend_ComboBoxItem() { SetImage = item.SetImage, Title = item.Title, Brend = item.NameBrend } };
                    ComboBox_Category.Items.Add(comboBoxItem);
                    if (brend == item.NameBrend)
                        ComboBox_Category.SelectedItem = comboBoxItem;
                }
                catch (Exception ep)
                { SHARED_FUNCTIONS.TraceMessage(ep.Message, "Create"); }
            }
            if (ComboBox_Category.SelectedItem == null)
            {
                ComboBoxItem comboBoxItem = new ComboBoxItem() { Content = new UC_Brend_ComboBoxItem() { Brend = brend, Title = brend } };
                ComboBox_Category.Items.Add(comboBoxItem);
                ComboBox_Category.SelectedItem = comboBoxItem;
            }
            return this;
        }

        /// <summary>
        /// Falls back to the first item when nothing is selected, and to an empty string when there
        /// are no items.
        /// </summary>
        public string GetBrend()
        {
            if (ComboBox_Category.SelectedItem != null)
                return ((ComboBox_Category.SelectedItem as ComboBoxItem).Content as UC_Brend_ComboBoxItem).Brend;
            if (ComboBox_Category.Items.Count > 0)
                return ((ComboBox_Category.Items[0] as ComboBoxItem).Content as UC_Brend_ComboBoxItem).Brend;
            return "";
        }

        private void ComboBox_Category_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var comboBoxItem = ((ComboBox_Category.SelectedItem as ComboBoxItem).Content as UC_Brend_ComboBoxItem);
            Image_Brend.Source = comboBoxItem.SetImage;
            TextBox_Brend.Text = comboBoxItem.Title;
        }

        public TYPE.EditMode EDITmode
        {
            get
            {
                if (DockPanel_Read.Visibility == Visibility.Collapsed)
                    return TYPE.EditMode.Edit;
                else
                    return TYPE.EditMode.Read;
            }
            set
            {
                if (value == TYPE.EditMode.Edit)
                {
                    DockPanel_Read.Visibility = Visibility.Collapsed;
                    ComboBox_Category.Visibility = Visibility.Visible;
                }
                else
                {
                    DockPanel_Read.Visibility = Visibility.Visible;
                    ComboBox_Category.Visibility = Visibility.Collapsed;
                }
            }
        }
    }
}
