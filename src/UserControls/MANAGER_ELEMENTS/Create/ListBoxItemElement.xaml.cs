/*
 * A list row user control whose checkbox content is read and written as Title, whose label content
 * is Translite, and whose checkbox state is Checked, while Value is a plain stored string.
 */
using System.Windows;
using System.Windows.Controls;

namespace MODManager_v3.UserControls.MANAGER_ELEMENTS.Create {
    /// <summary>
    /// Interaction logic for ListBoxItemElement.xaml
    /// </summary>
    public partial class ListBoxItemElemen : UserControl {
        public ListBoxItemElemen()
        {
            InitializeComponent();
        }
        
        public string Title
        {
            set
            {
                CheckBox_Name.Content = value;
            }
            get
            {
                // ToString is called on the checkbox content directly, so reading Title before any
                // content is set throws a null reference exception.
                return CheckBox_Name.Content.ToString();
            }
        }
        
        public string Translite
        {
            set
            {
                Label_Title.Content = value;
            }
            get
            {
                return Label_Title.Content.ToString();
            }
        }
        
        public bool Checked
        {
            set
            {
                CheckBox_Name.IsChecked = value;
            }
            get
            {
                // IsChecked is a nullable bool, so only true gives true and both false and null
                // (indeterminate) give false.
                if ((CheckBox_Name.IsChecked == true))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        
        /// <summary>
        /// Value is kept only in this property; no control here shows or reads it.
        /// </summary>
        public string Value
        {
            get;
            set;
        }
        public void SetValue(string _valueData)
        {
        }
        
    }
}
