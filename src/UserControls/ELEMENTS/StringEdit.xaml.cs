/*
 * Edits one string held in an XElement's attribute or value through a text box that is two-way
 * bound to this control's Bind_TextBox property. Reads go straight to the XML. Writes trim the
 * text, store it, and raise PropertyChanged. The label comes from the tag element's "title"
 * attribute, and the remove button deletes the attribute and has the enclosing ExpanderWorker run
 * its Button_Click.
 */
using static MODManager_v3.L10N;
using MODManager_v3.UserControls.MANAGER_ELEMENTS;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Xml.Linq;
using static MODManager_v3.GLOBAL;

namespace MODManager_v3.UserControls.ELEMENTS
{
    /// <summary>
    /// StringEdit.xaml 的交互逻辑
    /// </summary>
    public partial class StringEdit : UserControl, INotifyPropertyChanged
    {
        private XElement BindXElement { get; set; }
        private XElement TagXElement { get; set; }
        private TYPE.BindingType BindingType { get; set; }
        public TITLE_SETTER TITLE_SETTER = new TITLE_SETTER(new LOCAL_L10N());
        string AttributName { get; set; } = "";
        /// <summary>
        /// Every field is assigned before Binding runs, because the binding reads Bind_TextBox
        /// through them. If Binding throws, Title is skipped and the error is traced.
        /// </summary>
        public StringEdit(XElement xElement, XElement tagxElement, TYPE.BindingType BindingType_, string AttributName_)
        {
            InitializeComponent();

            BindXElement = xElement;

            BindingType = BindingType_;
            if (BindingType_ == TYPE.BindingType.Value)
            {
                Button_Remove.Visibility = Visibility.Collapsed;
            }

            AttributName = AttributName_;

            TagXElement = tagxElement;
            try
            {
                Binding();
                Title();
            }
            catch (Exception ex)
            {
                SHARED_FUNCTIONS.TraceMessage(ex.Message, ".ctor");
            }
        }

        private void Title()
        {
            //获取本地化显示名称
            try
            {
                Label_Title.Content = MoreEditManager.GetTitle(TagXElement.Attribute("title").Value);
            }
            catch (Exception ex)
            {
                SHARED_FUNCTIONS.TraceMessage(ex.Message, "Title");
            }
        }
        public void Binding()
        {
            // The source is the control itself; TwoWay routes text box edits into the setter, by
            // default when the box loses focus.
            Binding binding = new Binding()
            {
                Source = this,
                Path = new PropertyPath(nameof(Bind_TextBox)),
                Mode = BindingMode.TwoWay
            };
            TextBox_Text.SetBinding(TextBox.TextProperty, binding);
        }

        public string Bind_TextBox
        {
            get
            {
                // The getter reads the XML on each access and caches nothing.
                if (BindingType == TYPE.BindingType.Value)
                {
                    return BindXElement.Value;
                }
                else
                {
                    return BindXElement.Attribute(AttributName).Value;
                }
            }
            set
            {
                if (BindingType == TYPE.BindingType.Value)
                {
                    // " abc " is stored as "abc"; the change event then lets the text box show the
                    // trimmed text.
                    BindXElement.Value = value.Trim();
                }
                else
                {
                    BindXElement.Attribute(AttributName).Value = value.Trim();
                }

                OnPropetryChanged(new PropertyChangedEventArgs(nameof(Bind_TextBox)));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged only if any handler is attached, which the WPF binding provides.
        /// </summary>
        public void OnPropetryChanged(PropertyChangedEventArgs e)
        {
            PropertyChanged?.Invoke(this, e);
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (MessageBox.Show($"{Properties.Resources.REMOVE} {Label_Title.Content.ToString()}?", Properties.Resources.REMOVE, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    // Same removal as in FillType: the attribute is removed, then the parent chain
                    // must reach an ExpanderWorker, or the resulting exception is logged as a
                    // warning.
                    BindXElement.Attribute(AttributName).Remove();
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
