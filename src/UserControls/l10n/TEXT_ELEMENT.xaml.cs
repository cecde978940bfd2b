/*
 * One culture row inside an entry: the wrapped element's local name is the culture and its text is
 * the translation. Both are bound two-way to controls, and the setters write straight into the
 * XML. The remove button only raises Remove, leaving the owner to detach the row. EditMODE
 * switches between editable and read-only.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Xml.Linq;

namespace MODManager_v3.UserControls.l10n {
    public partial class TEXT_ELEMENT : UserControl, INotifyPropertyChanged {
        public XElement XElement
        {
            get;
            set;
        }

        public TEXT_ELEMENT(XElement XElement_)
        {
            XElement = XElement_;
            InitializeComponent();
            // The bindings target TextBox_Value and TextBlock_Culture, which exist only after
            // InitializeComponent.
            Binding();
        }

        private void Binding()
        {
            System.Windows.Data.Binding BindingValue = new System.Windows.Data.Binding()
            {
                Source = this,
                Path = new PropertyPath("Value"),
                Mode = BindingMode.TwoWay
            };
            TextBox_Value.SetBinding(TextBox.TextProperty, BindingValue);

            System.Windows.Data.Binding BindingCulture = new System.Windows.Data.Binding()
            {
                Source = this,
                Path = new PropertyPath("Culture"),
                Mode = BindingMode.TwoWay
            };
            TextBlock_Culture.SetBinding(TextBox.TextProperty, BindingCulture);
        }

        public bool New
        {
            get;
            set;
        }

        public string Culture
        {
            get
            {
                // For <en>Hello</en>, Culture is "en" and Value is "Hello".
                return XElement.Name.LocalName;
            }
            set
            {
                // The string converts to an XName and renames the element; a name that is not
                // valid XML throws.
                XElement.Name = value;
                OnPropetryChanged(new PropertyChangedEventArgs("Culture"));
            }
        }

        public string Value
        {
            get
            {
                // XElement.Value joins the text of all descendants, and setting it replaces every
                // child node with one text node.
                return XElement.Value;
            }
            set
            {
                XElement.Value = value;
                OnPropetryChanged(new PropertyChangedEventArgs("Value"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropetryChanged(PropertyChangedEventArgs e)
        {
            PropertyChanged?.Invoke(this, e);
        }

        public TYPE.EditMode EditMODE
        {
            set
            {
                switch (value)
                {
                    // Any mode other than Edit makes the text read-only and hides the remove
                    // button.
                    default:
                        TextBox_Value.IsEnabled = false;
                        Button_Remove.Visibility = Visibility.Collapsed;
                        break;
                    case TYPE.EditMode.Edit:
                        TextBox_Value.IsEnabled = true;
                        Button_Remove.Visibility = Visibility.Visible;
                        break;
                }
            }
        }

        private void Button_Remove_Click(object sender, RoutedEventArgs e)
        {
            RemoveElement_();
        }

        public event RemoveElement Remove;
        private void RemoveElement_()
        {
            // With no subscriber nothing happens, and the row and its XML stay in place.
            Remove?.Invoke(new RemoveEventArgs(this));
        }

        public class RemoveEventArgs : EventArgs
        {
            public TEXT_ELEMENT TEXT_ELEMENT
            {
                get;
                set;
            }
            public RemoveEventArgs(TEXT_ELEMENT TEXT_ELEMENT_)
            {
                TEXT_ELEMENT = TEXT_ELEMENT_;
            }
        }

        /// <summary>
        /// The handler receives only the arguments, with no sender parameter.
        /// </summary>
        public delegate void RemoveElement(RemoveEventArgs arg);
    }
}
