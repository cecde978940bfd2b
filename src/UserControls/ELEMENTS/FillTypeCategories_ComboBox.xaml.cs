/*
 * Lets the user tick any number of fill type categories in a combo box and stores them as one
 * space-separated string, either in an XML attribute or in an element's text. CreateItems builds
 * one checkable ComboItem for each category in TYPE.FillTypesGroup and ticks those named in the
 * initial string. It then appends ticked items for names it does not know. GetCelectedFill joins
 * the ticked codes back into a string, and closing the drop-down writes that string into the bound
 * XML.
 */
using MODManager_v3.UserControls.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;

namespace MODManager_v3.UserControls.ELEMENTS
{
    /// <summary>
    /// Логика взаимодействия для FillTypeCategories_ComboBox.xaml
    /// </summary>
    public partial class FillTypeCategories_ComboBox : UserControl
    {
        #region DEPENDENCY
        private XElement XElementBinding { get; set; }

        private XElement TagXElement { get; set; }

        public TITLE_SETTER TITLE_SETTER = new TITLE_SETTER(new L10N.LOCAL_L10N());

        private TYPE.BindingType BindingType { get; set; } = TYPE.BindingType.Attribute;

        private string AttribytName { get; set; } = "";
        #endregion
        /// <summary>
        /// Builds the items from a string alone and binds no element, so closing the drop-down ends
        /// in the traced exception, and the selection can be read only through GetCelectedFill.
        /// </summary>
        public FillTypeCategories_ComboBox(string value)
        {
            InitializeComponent();
            CreateItems(value);
        }

        public FillTypeCategories_ComboBox(XElement xe, XElement tagxElement, TYPE.BindingType bindingType, string attribytName)
        {
            InitializeComponent();
            // With no element, the control is left without items or a title.
            if (xe == null)
                return;

            XElementBinding = xe;
            BindingType = bindingType;
            if (bindingType == TYPE.BindingType.Value)
                Button_Remove.Visibility = Visibility.Collapsed;
            AttribytName = attribytName;
            TagXElement = tagxElement;
            if (bindingType == TYPE.BindingType.Attribute)
            {
                CreateItems(xe.Attribute(attribytName).Value);
            }
            else
            {
                CreateItems(xe.Value);
            }

            Title();
        }

        private void Title()
        {
            try
            {
                Label_Title.Content = MODManager_v3.UserControls.MANAGER_ELEMENTS.MoreEditManager.GetTitle(TagXElement.Attribute("title").Value);
            }
            catch (Exception ex)
            {
                SHARED_FUNCTIONS.TraceMessage(ex.Message, "Title");
            }
        }

        /// <summary>
        /// Example: with "A B X", where A and B are known categories and X is not, the first loop
        /// ticks A and B and the second adds a ticked X item at the end. Each match removes only
        /// one occurrence, so a known code given twice shows up once more as an extra item.
        /// </summary>
        private void CreateItems(string value)
        {
            List<string> items = value.Split(' ').ToList();
            foreach (TYPE.FillTypeCategory item in TYPE.FillTypesGroup)
            {
                ComboItem ci_ = new ComboItem(item.TypeCategory, TITLE_SETTER.Get_TITLE(item.Title));
                ComboBox_FillTypeCategory.Items.Add(ci_);
                var index = items.IndexOf(item.TypeCategory);
                if (index > -1)
                {
                    ci_.Check = true;
                    // The closed combo box shows a single title, which ends up as the last ticked
                    // item's.
                    ComboBox_FillTypeCategory.Text = ci_.Title;
                    items.RemoveAt(index);
                }
            }

            // Если в списке остались пункты
            if (items.Count > 0)
            {
                foreach (string item in items)
                {
                    // Consecutive or trailing spaces leave empty tokens, which are skipped.
                    if (item != "")
                    {
                        ComboItem ci_ = new ComboItem(item, TITLE_SETTER.Get_TITLE(item)) { Check = true };
                        ComboBox_FillTypeCategory.Items.Add(ci_);
                        ComboBox_FillTypeCategory.Text = ci_.Title;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the ticked codes in item order separated by single spaces, an empty string when
        /// nothing is ticked, and null on error.
        /// </summary>
        public string GetCelectedFill()
        {
            try
            {
                string str = "";
                foreach (ComboItem ci in ComboBox_FillTypeCategory.Items)
                {
                    if (ci.Check)
                    {
                        str += ci.FillType + " ";
                    }
                }
                return str.TrimEnd();
            }
            catch (Exception ex)
            {
                SHARED_FUNCTIONS.TraceMessage(ex.Message, "GetCelectedFill");
                return null;
            }
        }

        public class ComboItem : ComboBoxItem
        {
            System.Windows.Controls.DockPanel DockPanel_ = new System.Windows.Controls.DockPanel();
            System.Windows.Controls.CheckBox CheckBox = new System.Windows.Controls.CheckBox();
            System.Windows.Controls.Label LabelTitle = new System.Windows.Controls.Label();
            public ComboItem(string fillType, string title)
            {
                FillType = fillType;
                Title = title;

                DockPanel_.Children.Add(CheckBox);
                DockPanel_.Children.Add(LabelTitle);
                Content = DockPanel_;
            }

            public bool Check
            {
                get
                {

                    // An indeterminate check box counts as unticked.
                    if (CheckBox.IsChecked.GetValueOrDefault())
                        return true;
                    else
                        return false;
                }
                set
                {
                    CheckBox.IsChecked = value;
                }
            }

            public string FillType { get; set; }
            /// <summary>
            /// The stored label includes the code, so the getter returns "title (code)" rather than
            /// the title passed in; FillType must be set before Title for the suffix to be right.
            /// </summary>
            public string Title
            {
                get
                {
                    return LabelTitle.Content.ToString();
                }
                set
                {
                    LabelTitle.Content = value + " (" + FillType + ")";
                }
            }
        }

        /// <summary>
        /// Write-back happens only when the drop-down closes, not on each tick.
        /// </summary>
        private void ComboBox_FillTypeCategory_DropDownClosed(object sender, EventArgs e)
        {
            try
            {
                if (BindingType == TYPE.BindingType.Attribute)
                {
                    XElementBinding.Attribute(AttribytName).Value = GetCelectedFill();
                }
                else
                {
                    XElementBinding.Value = GetCelectedFill();
                }
            }
            catch (Exception ex)
            {
                SHARED_FUNCTIONS.TraceMessage(ex.Message, "ComboBox_FillTypeCategory_DropDownClosed");
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (MessageBox.Show(string.Format("{0} {1}?", Properties.Resources.REMOVE, Label_Title.Content.ToString()),
                    Properties.Resources.REMOVE,
                    MessageBoxButton.YesNo,
                    MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    // The attribute is removed before walking up through StackPanel, Expander and
                    // ExpanderWorker; a different parent layout throws after the removal, and that
                    // is only logged.
                    XElementBinding.Attribute(AttribytName).Remove();
                    (((this.Parent as StackPanel).Parent as Expander).Parent as MODManager_v3.UserControls.MANAGER_ELEMENTS.ExpanderWorker).Button_Click(null, null);
                }
            }
            catch (Exception ex)
            {
                GLOBAL.Logger_.Warn(ex.Message);
            }
        }
    }
}
