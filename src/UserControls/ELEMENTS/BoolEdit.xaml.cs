/*
 * Edits a boolean stored in an XML element, either as the element's text or as one named
 * attribute, through a checkbox bound two-way to Bind_CheckBox. Reads parse the stored text and
 * fall back to false. Writes store lower-case text and raise PropertyChanged. The remove button
 * deletes the attribute after confirmation and then calls Button_Click on the enclosing
 * ExpanderWorker.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Shapes;

namespace MODManager_v3.UserControls.ELEMENTS
{
    /// <summary>
    /// Логика взаимодействия для BoolEdit.xaml
    /// </summary>
    public partial class BoolEdit : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Value binds the element's text and hides the remove button, since only an attribute
        /// can be removed. Other types bind the attribute named AttributName. The title comes from
        /// tagxElement. Errors in binding or title are logged, and the control is still built.
        /// </summary>
        public BoolEdit(System.Xml.Linq.XElement xElement, System.Xml.Linq.XElement tagxElement, TYPE.BindingType BindingType_, string AttributName_)
        {
            InitializeComponent();
            BindXElement = xElement;
            BindingType = BindingType_;
            if (BindingType_ == TYPE.BindingType.Value)
                Button_Remove.Visibility = Visibility.Collapsed;
            AttributName = AttributName_;
            TagXElement = tagxElement;
            // Binding runs only after all fields are set, because setting the binding reads
            // Bind_CheckBox at once.
            try
            {
                Binding();
                Title();
            }
            catch (Exception ep)
            { SHARED_FUNCTIONS.TraceMessage(ep.Message, ".ctor"); }
        }

        private System.Xml.Linq.XElement BindXElement { get; set; } = null;
        private System.Xml.Linq.XElement TagXElement { get; set; } = null;
        private TYPE.BindingType BindingType { get; set; } = TYPE.BindingType.Value;
        private string AttributName { get; set; } = "";
        public TITLE_SETTER TITLE_SETTER_ = new TITLE_SETTER(new L10N.LOCAL_L10N());

        /// <summary>
        /// The label text comes from the title attribute of TagXElement, passed through
        /// MoreEditManager.GetTitle. If there is no such attribute, the error is traced and the
        /// label stays as it was.
        /// </summary>
        private void Title()
        {
            try
            {
                Label_Title.Content = MANAGER_ELEMENTS.MoreEditManager.GetTitle(TagXElement.Attribute("title").Value);
            }
            catch (Exception ep)
            { SHARED_FUNCTIONS.TraceMessage(ep.Message, "Title"); }
        }

        /// <summary>
        /// Создаёт биндинг для контролла CheckBox
        /// </summary>
        public void Binding()
        {
            Binding binding = new Binding
            {
                Source = this,
                Path = new PropertyPath(nameof(Bind_CheckBox)),
                Mode = BindingMode.TwoWay
            };
            CheckBox_Bool.SetBinding(CheckBox.IsCheckedProperty, binding);
        }

        public bool Bind_CheckBox
        {
            // Convert.ToBoolean accepts true or false in any letter case, so both stored forms
            // read correctly. Text such as 1 or yes, or a missing attribute, throws; the error is
            // logged as a warning and false is returned.
            get
            {
                try
                {
                    if (BindingType == TYPE.BindingType.Value)
                        return Convert.ToBoolean(BindXElement.Value);
                    else
                        return Convert.ToBoolean(BindXElement.Attribute(AttributName).Value);
                }
                catch (Exception ep)
                {
                    GLOBAL.Logger_.Warn(ep.Message);
                    return false;
                }
            }
            // Stores true or false in lower case. The attribute must already exist, since the
            // setter does not create it and is not guarded.
            set
            {
                if (BindingType == TYPE.BindingType.Value)
                    BindXElement.Value = value.ToString().ToLower();
                else
                    BindXElement.Attribute(AttributName).Value = value.ToString().ToLower();
                OnPropetryChanged(new PropertyChangedEventArgs(nameof(Bind_CheckBox)));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropetryChanged(PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, e);
        }

        /// <summary>
        /// The confirmation shows the label text. The parent chain StackPanel, Expander,
        /// ExpanderWorker must match exactly; if it does not, the attribute has already been
        /// removed by the time the exception is logged.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (MessageBox.Show($@"{Properties.Resources.REMOVE} {Label_Title.Content.ToString()}?", Properties.Resources.REMOVE, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    BindXElement.Attribute(AttributName).Remove();
                    (((this.Parent as StackPanel).Parent as Expander).Parent as MANAGER_ELEMENTS.ExpanderWorker).Button_Click(null, null);
                }
            }
            catch (Exception ep)
            { GLOBAL.Logger_.Warn(ep.Message); }
        }
    }
}
