/*
 * Edits one numeric value stored in an XML element, either as the element's text or as one of its
 * attributes, through a NumericUpDown. The constructor stores the element, the binding mode and
 * the attribute name before calling Binding, because the two-way binding reads Bind_NumericUpDown
 * at once and that property depends on them. Edits flow back through the property setter straight
 * into the XML. The remove button deletes the attribute and then calls the enclosing
 * ExpanderWorker's Button_Click handler.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Xml.Linq;
using MahApps.Metro.Controls;
using MODManager_v3.UserControls.Controls;

namespace MODManager_v3.UserControls.ELEMENTS
{
    /// <summary>
    /// Логика взаимодействия для DoubleEdit.xaml
    /// </summary>
    public partial class DoubleEdit : UserControl, INotifyPropertyChanged
    {

        #region DEPENDENCY
        public XElement BindXElement { get; set; }
        private XElement TagXElement { get; set; }

        private TYPE.BindingType BindingType { get; set; }

        public TITLE_SETTER TITLE_SETTER = new TITLE_SETTER(new L10N.LOCAL_L10N());

        private string AttributName { get; set; } = "";

        public DoubleEdit(XElement xElement, XElement tagxElement, TYPE.BindingType BindingType_, string AttributName_)
        {
            InitializeComponent();

            BindXElement = xElement;
            BindingType = BindingType_;
            // Removal only applies to attributes, so the button is hidden when the element's text
            // is bound.
            if (BindingType_ == TYPE.BindingType.Value)
                Button_Remove.Visibility = Visibility.Collapsed;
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

        /// <summary>
        /// Takes the label text from the tag element's title attribute; any failure is traced and
        /// leaves the label unchanged.
        /// </summary>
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

        public void Binding()
        {
            Binding myBinding = new Binding
            {
                Source = this,
                Path = new PropertyPath("Bind_NumericUpDown"),
                Mode = BindingMode.TwoWay
            };

            NumericUpDown_Value.SetBinding(NumericUpDown.ValueProperty, myBinding);
        }

        /// <summary>
        /// Reads parse with the invariant culture and return 0, after a warning, when the text is
        /// missing or is not a number.
        /// </summary>
        public double Bind_NumericUpDown
        {
            get
            {
                try
                {
                    if (BindingType == TYPE.BindingType.Value)
                    {
                        return Convert.ToDouble(BindXElement.Value, CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        return Convert.ToDouble(BindXElement.Attribute(AttributName).Value, CultureInfo.InvariantCulture);
                    }
                }
                catch (Exception ex)
                {
                    GLOBAL.Logger_.Warn(ex.Message);
                    return 0;
                }
            }
            set
            {
                if (BindingType == TYPE.BindingType.Value)
                {
                    // double.ToString uses the current culture, so a comma decimal separator is
                    // replaced with a dot: 1.5 under a comma culture becomes "1,5" and is stored
                    // as "1.5", which matches how the getter parses it.
                    BindXElement.Value = value.ToString().Replace(',', '.');
                }
                else
                {
                    BindXElement.Attribute(AttributName).Value = value.ToString().Replace(',', '.');
                }
                // Raised after the XML is updated so the NumericUpDown rereads the stored value.
                OnPropetryChanged(new PropertyChangedEventArgs("Bind_NumericUpDown"));
            }
        }
        #endregion
        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropetryChanged(PropertyChangedEventArgs e)
        {
            PropertyChanged?.Invoke(this, e);
        }

        #endregion

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (MessageBox.Show(string.Format("{0} {1}?", Properties.Resources.REMOVE, Label_Title.Content.ToString()),
                    Properties.Resources.REMOVE,
                    MessageBoxButton.YesNo,
                    MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    // The attribute is removed before the parent lookup. If the control does not
                    // sit in a StackPanel inside an Expander inside an ExpanderWorker, the cast
                    // chain throws and only a warning is logged, with the attribute already gone.
                    BindXElement.Attribute(AttributName).Remove();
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
