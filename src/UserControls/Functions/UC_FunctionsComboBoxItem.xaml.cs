/*
 * Renders one checkable entry of the functions combo box, with a title text box, a check box and a
 * hidden L10n name. Whether the entry is editable is read from the title box's enabled state. In
 * that mode the L10n name is whatever the user typed in the title.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace MODManager_v3.UserControls.Functions
{
    /// <summary>
    /// Interaktionslogik für UC_FunctionsComboBoxItem.xaml
    /// </summary>
    public partial class UC_FunctionsComboBoxItem : UserControl
    {
        public UC_FunctionsComboBoxItem()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// L10n returns this backing value only when the item is not editable.
        /// </summary>
        string l10n = "";

        //Get, Set
        public string TitleText { get { return this.TextBox_Title.Text; } set { this.TextBox_Title.Text = value; } }

        public string L10n
        {
            get
            {
                if (this.Edit == Editable.Edit)
                    return this.TextBox_Title.Text;
                else
                    return this.l10n;
            }
            set
            { this.l10n = value; }
        }
        public bool Checked
        {
            get
            {
                // An indeterminate (null) check box counts as unchecked.
                if (this.CheckBox_Checked.IsChecked ?? false)
                    return true;
                else
                    return false;
            }
            set
            { this.CheckBox_Checked.IsChecked = value; }
        }
        public Editable Edit
        {
            get
            {

                if (this.TextBox_Title.IsEnabled)
                    return Editable.Edit;
                else
                    return Editable.NoEdit;
            }
            // Only Edit changes anything: it enables the title box and sets a pen cursor. NoEdit
            // leaves the box as it is, so an item cannot be switched back this way.
            set
            {
                if (value == Editable.Edit)
                {
                    this.TextBox_Title.IsEnabled = true;
                    this.TextBox_Title.Cursor = Cursors.Pen;
                }
            }
        }
        //End: Get, Set

        public enum Editable { Edit, NoEdit };
    }
}
