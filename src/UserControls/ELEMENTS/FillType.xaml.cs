/*
 * Edits a space-separated list of fill-type tokens that is stored either in an attribute or in the
 * value of an XElement. On construction it splits the stored string, builds one checkable combo
 * item for each entry in TYPE.FillTypes, and ticks the ones that are present. Tokens left over are
 * appended as extra ticked items. When the drop-down closes, the ticked items are joined with
 * single spaces and written back to the same attribute or value. The remove button deletes the
 * attribute and has the enclosing ExpanderWorker run its Button_Click.
 */
using static MODManager_v3.L10N;
using MODManager_v3.UserControls.Controls;
using MODManager_v3.UserControls.ELEMENTS.FillTypes;
using MODManager_v3.UserControls.MANAGER_ELEMENTS;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using static MODManager_v3.GLOBAL;

namespace MODManager_v3.UserControls.ELEMENTS
{
    /// <summary>
    /// FillType.xaml 的交互逻辑
    /// </summary>
    public partial class FillType : UserControl
    {
        /// <summary>
        /// Element that is read and rewritten; it stays null when the constructor is given a null
        /// xe.
        /// </summary>
        private XElement XElementBinding { get; set; }
        /// <summary>
        /// Its "title" attribute is the key passed to MoreEditManager.GetTitle for the label text.
        /// </summary>
        private XElement TagXElement { get; set; }
        private TYPE.BindingType BindingType { get; set; } = TYPE.BindingType.Attribute;
        private string AttribytName { get; set; } = "";

        public TITLE_SETTER TITLE_SETTER = new TITLE_SETTER(new LOCAL_L10N());
        /// <summary>
        /// Builds the items from a literal string only, with no bound element and no title lookup.
        /// </summary>
        public FillType(string value)
        {
            InitializeComponent();
            CreateItems(value);
        }

        public FillType(XElement xe, XElement tagxElement, TYPE.BindingType bindingType, string attribytName)
        {
            InitializeComponent();

            // A null element leaves the control with no items and no title.
            if (xe == null) return;
            XElementBinding = xe;

            BindingType = bindingType;
            if (bindingType == TYPE.BindingType.Value)
            {
                //如果是类型是value则将删除按钮设置为隐藏
                Button_Remove.Visibility = Visibility.Collapsed;
            }

            AttribytName = attribytName;

            TagXElement = tagxElement;

            if (bindingType == TYPE.BindingType.Attribute)
            {
                // If the named attribute is absent, Attribute returns null and the exception
                // propagates out of the constructor.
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
            //获取本地化显示名称
            try
            {
                // Any failure, such as a missing tag element or title attribute, is traced and the
                // label keeps its XAML content.
                Label_Title.Content = MoreEditManager.GetTitle(TagXElement.Attribute("title").Value);
            }
            catch (Exception ex)
            {
                SHARED_FUNCTIONS.TraceMessage(ex.Message, "Title");
            }
        }

        private void CreateItems(string value)
        {
            // Splitting on single spaces turns "A  B" into "A", "", "B"; the empty entry is
            // skipped at the end of this method.
            var items = value.Split(' ').ToList();
            foreach (var item in TYPE.FillTypes)
            {
                try
                {
                    ComboItemFillType cbitem = new ComboItemFillType(StackPanel_Icon, item, TITLE_SETTER);
                    //如果不包含则索引为-1
                    int index = items.IndexOf(item.Type);
                    if (index > -1)
                    {
                        //包含， 则将打勾
                        cbitem.Check = true;
                        //移除项
                        items.RemoveAt(index);
                    }
                    // A failure for one fill type is traced, and the loop continues with the next
                    // type.
                    ComboBox_FillTypes.Items.Add(cbitem.GetComboBoxItem());
                }
                catch (Exception ex)
                {
                    SHARED_FUNCTIONS.TraceMessage(ex.Message, "CreateItems");
                }
            }

            if (items.Count > 0)
            {
                //将剩下的项目添加进去
                foreach (var item in items)
                {
                    if (item == "") continue;
                    // Uses the raw token as both constructor arguments, together with the extra
                    // true flag.
                    ComboItemFillType cbitem = new ComboItemFillType(StackPanel_Icon, new TYPE.FillType(item, item), true, TITLE_SETTER);
                    //打勾
                    cbitem.Check = true;
                    ComboBox_FillTypes.Items.Add(cbitem.GetComboBoxItem());
                }
            }
        }

        /// <summary>
        /// 获取选中项
        /// </summary>
        /// <returns></returns>
        public string GetCelectedFill()
        {
            // Appends each ticked item's FillType in combo order, followed by a space, then trims
            // the end, so ticked A and C give "A C". With nothing ticked it returns "", and on any
            // exception it returns null.
            try
            {
                string fil = "";

                foreach (var item in ComboBox_FillTypes.Items)
                {
                    // Expects every item to be a ComboBoxItem wrapping a ComboItemFillType, as
                    // CreateItems adds them; anything else ends in the catch.
                    ComboBoxItem ci = (ComboBoxItem)item;
                    ComboItemFillType cif = ci.Content as ComboItemFillType;
                    if (cif.Check)
                    {
                        fil += cif.FillType + " ";
                    }
                }

                return fil.TrimEnd();
            }
            catch (Exception ex)
            {
                SHARED_FUNCTIONS.TraceMessage(ex.Message, "GetCelectedFill");
                return null;
            }
        }

        /// <summary>
        /// The XML changes only when the drop-down closes, not on each tick, so ticking alone
        /// leaves the element untouched.
        /// </summary>
        private void ComboBox_Fill_DropDownClosed(object sender, EventArgs e)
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
                SHARED_FUNCTIONS.TraceMessage(ex.Message, "ComboBox_Fill_DropDownClosed");
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The confirmation text reuses the localized label content.
                if (MessageBox.Show($"{Properties.Resources.REMOVE} {Label_Title.Content.ToString()}?", Properties.Resources.REMOVE, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    // The button is hidden for Value bindings, so only attributes reach this line.
                    // The parent chain StackPanel → Expander → ExpanderWorker must hold, and any
                    // break throws and is logged as a warning.
                    XElementBinding.Attribute(AttribytName).Remove();
                    (((((this.Parent as StackPanel).Parent as Expander).Parent) as ExpanderWorker)).Button_Click(null, null);
                }
            }
            catch (Exception ex)
            {
                Logger_.Warn(ex.Message);
            }
        }
    }
}
