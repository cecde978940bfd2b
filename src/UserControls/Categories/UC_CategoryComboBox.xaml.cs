/*
 * Lets the user pick a category from a combo box filled from CATEGORY.ListCategories. Each entry
 * wraps a UC_CategoryComboBoxItem that holds the image, title, category key and the source
 * UC_Category_Item. Changing the selection copies the image and title into the read-only display.
 * EDITmode switches between that display and the combo box, and the getters return either the
 * category key or the source item.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace MODManager_v3.UserControls.Categories
{
    /// <summary>
    /// Interaction logic for UC_CategoryComboBox.xaml
    /// </summary>
    public partial class UC_CategoryComboBox : UserControl
    {
        public UC_CategoryComboBox()
        {
            InitializeComponent();           
        }

        /// <summary>
        /// Returns this so it can be chained after construction. The match is ordinal and
        /// case-sensitive; if several items match, the last one stays selected, and if none match,
        /// nothing is selected.
        /// </summary>
        public UC_CategoryComboBox Create(string cat)
        {
            foreach (UC_Category_Item item in CATEGORY.ListCategories)
            {
                try
                {
                    ComboBoxItem ComboBoxItem_ = new ComboBoxItem()
                    {                        
                        Content = new UC_CategoryComboBoxItem() {
                            SetImage = item.Set_Image,
                            Title = item.Tite,
                            Category = item.Category,
                            UC_Category_Item_ = item}
                    };
                    // The item is added before it can be selected, since SelectedItem has to be
                    // one of the combo box's items.
                    this.ComboBox_Category.Items.Add(ComboBoxItem_);
                    if (String.Compare(cat, item.Category, StringComparison.Ordinal) == 0)
                        this.ComboBox_Category.SelectedItem = ComboBoxItem_;
                }
                catch (Exception e)
                {
                    SHARED_FUNCTIONS.TraceMessage(e.Message, "Create");
                }
            }
            return this;
        }

        public void SelectCategort(string _category)
        {
            // Unlike Create, this stops at the first match, and if nothing matches the current
            // selection is kept.
            foreach (ComboBoxItem item in this.ComboBox_Category.Items)
            {
                if ((item.Content as UC_CategoryComboBoxItem).Category == _category)
                {
                    this.ComboBox_Category.SelectedItem = item;
                    break;
                }
            }
        }

        private void ComboBox_Category_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Runs on every selection, including the ones made in Create, so the read-mode image
            // and title always show the selected entry.
            UC_CategoryComboBoxItem Item = ((ComboBox_Category.SelectedItem as ComboBoxItem).Content as UC_CategoryComboBoxItem);
            this.Image_Category.Source = Item.SetImage;
            this.TextBox_Category.Text = Item.Title;
        }

        public string GetCategory()
        {
            ComboBoxItem Item = ComboBox_Category.SelectedItem as ComboBoxItem;
            if (Item != null)
                return (Item.Content as UC_CategoryComboBoxItem).Category;

            // Null means no category is selected yet.
            return null;
        }

        public UC_Category_Item GetCategoryASUC_Category_Item()
        {
            if(ComboBox_Category.SelectedItem == null)
                return null;

            return ((ComboBox_Category.SelectedItem as ComboBoxItem).Content as UC_CategoryComboBoxItem).UC_Category_Item_;
        }

        public TYPE.EditMode EDITmode
        {
            get
            {
                // Only Collapsed counts as Edit; Visible or Hidden both count as Read.
                if (this.DockPanel_Read.Visibility == Visibility.Collapsed)
                    return TYPE.EditMode.Edit;
                else
                    return TYPE.EditMode.Read;
            }

            set
            {
                if (value == TYPE.EditMode.Edit)
                {
                    this.DockPanel_Read.Visibility = Visibility.Collapsed;
                    this.ComboBox_Category.Visibility = Visibility.Visible;
                }
                else
                {
                    this.DockPanel_Read.Visibility = Visibility.Visible;
                    this.ComboBox_Category.Visibility = Visibility.Collapsed;
                }
            }
        }
    }
}
