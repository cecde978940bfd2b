/*
 * One localization entry: it wraps an item whose XML element carries a name attribute and has one
 * child element per culture. Name_l10n is bound two-way to TextBlock_Name and reads and writes
 * that attribute. Each child becomes a TEXT_ELEMENT row kept in both StackPanel_ and
 * List_TextElement. New cultures arrive from a dialog through AddTextElementChanged, and each
 * row's Remove event comes back here to detach it. The add button turns off once the row count
 * equals GLOBAL.LangPriority_.Length.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Xml.Linq;
using MahApps.Metro.Controls.Dialogs;

namespace MODManager_v3.UserControls.l10n {
    public partial class L10N_ELEMENT : UserControl, INotifyPropertyChanged {
        private L10N.LOCAL_L10N.L10N_ITEM L10N_ITEM_
        {
            get;
            set;
        }

        /// <summary>
        /// Reads and writes go straight to the wrapped item's element, so edits made through any
        /// row change that same XML tree.
        /// </summary>
        public XElement Document
        {
            get
            {
                return L10N_ITEM_.Xelement;
            }
            set
            {
                L10N_ITEM_.Xelement = value;
            }
        }

        private XAttribute XAttribute_
        {
            get
            {
                // A missing attribute is created empty, so Name_l10n reads "" instead of failing;
                // for example <text> becomes <text name="">.
                if (Document.Attribute("name") == null)
                {
                    L10N_ITEM_.Xelement.SetAttributeValue("name", "");
                }
                return Document.Attribute("name");
            }
        }

        public WINDOW_MODIFICATION WINDOW_MODIFICATION
        {
            get;
            set;
        }

        public List<TEXT_ELEMENT> List_TextElement = new List<TEXT_ELEMENT>();

        public L10N_ELEMENT(L10N.LOCAL_L10N.L10N_ITEM l10n_item_, WINDOW_MODIFICATION WINDOW_MODIFICATION_)
        {
            WINDOW_MODIFICATION = WINDOW_MODIFICATION_;
            L10N_ITEM_ = l10n_item_;
            InitializeComponent();
            // Binding needs TextBlock_Name and CreateElements needs StackPanel_ and Button_Add,
            // all of which exist only after InitializeComponent.
            Binding();
            CreateElements(Document);
        }

        private void Binding()
        {
            // This control is the binding source, so the PropertyChanged raised in the Name_l10n
            // setter is what refreshes the text block.
            System.Windows.Data.Binding BindingName = new System.Windows.Data.Binding()
            {
                Source = this,
                Path = new PropertyPath("Name_l10n"),
                Mode = BindingMode.TwoWay
            };
            TextBlock_Name.SetBinding(TextBlock.TextProperty, BindingName);
        }

        public string Name_l10n
        {
            get
            {
                return XAttribute_.Value;
            }
            set
            {
                // The value goes into the XML attribute first, then the change is announced.
                XAttribute_.Value = value;
                OnPropetryChanged(new PropertyChangedEventArgs("Name_l10n"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropetryChanged(PropertyChangedEventArgs e)
        {
            PropertyChanged?.Invoke(this, e);
        }

        public bool New
        {
            get;
            set;
        }

        /// <summary>
        /// A setter-only property used as an action: assigning a row appends it to the panel and to
        /// the list.
        /// </summary>
        public TEXT_ELEMENT SET_TEXT_ELEMENT_ADD
        {
            set
            {
                StackPanel_.Children.Add(value);
                List_TextElement.Add(value);
                // With LangPriority_ of length 3, adding the third row disables the add button.
                if (StackPanel_.Children.Count == GLOBAL.LangPriority_.Length)
                {
                    Button_Add.IsEnabled = false;
                }
            }
        }

        public TEXT_ELEMENT SET_TEXT_ELEMENT_INSERT
        {
            set
            {
                // The row goes to the top of the panel but to the end of List_TextElement, so the
                // panel order and the list order can differ.
                StackPanel_.Children.Insert(0, value);
                List_TextElement.Add(value);
                if (StackPanel_.Children.Count == GLOBAL.LangPriority_.Length)
                {
                    Button_Add.IsEnabled = false;
                }
            }
        }

        /// <summary>
        /// The comparison is ordinal and ignores case, so "EN" matches a row with culture "en"; an
        /// empty list gives false.
        /// </summary>
        public bool SearhCultuture(string str)
        {
            foreach (TEXT_ELEMENT Element in List_TextElement)
            {
                if (string.Compare(Element.Culture, str, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        private void CreateElements(XElement xE)
        {
            // A child that fails to become a row is logged and skipped, and the remaining children
            // still load.
            foreach (XElement Element in xE.Elements())
            {
                try
                {
                    TEXT_ELEMENT TEXT_ELEMENT_ = new TEXT_ELEMENT(Element);
                    TEXT_ELEMENT_.Remove += TEXT_ELEMENT__Remove;
                    SET_TEXT_ELEMENT_ADD = TEXT_ELEMENT_;
                }
                catch (Exception Ex)
                {
                    GLOBAL.Logger_.Error(Ex.Message);
                }
            }
        }

        public void AddTextElement(XElement xE_)
        {
            try
            {
                TEXT_ELEMENT TEXT_ELEMENT_ = new TEXT_ELEMENT(xE_);
                SET_TEXT_ELEMENT_ADD = TEXT_ELEMENT_;
                TEXT_ELEMENT_.Remove += TEXT_ELEMENT__Remove;
                // The element is attached to this entry's XML, so Save later hands over a tree
                // that includes it.
                Document.Add(xE_);
            }
            catch (Exception Ex)
            {
                GLOBAL.Logger_.Error(Ex.Message);
            }
        }

        /// <summary>
        /// Detaches the XML element and the row, and takes the row off List_TextElement, so its
        /// language can be added again and the add button is enabled. The owner does this, not
        /// the row itself.
        /// </summary>
        private void TEXT_ELEMENT__Remove(TEXT_ELEMENT.RemoveEventArgs arg)
        {
            arg.TEXT_ELEMENT.XElement.Remove();
            StackPanel_.Children.Remove(arg.TEXT_ELEMENT);
            List_TextElement.Remove(arg.TEXT_ELEMENT);
            Button_Add.IsEnabled = true;
        }

        private void Button_addClick(object sender, RoutedEventArgs e)
        {
            try
            {
                CustomDialog customDialog = new CustomDialog();

                L10N_ADD_TEXT_DIALOG L10N_ADD_TEXT_DIALOG_ = new L10N_ADD_TEXT_DIALOG(WINDOW_MODIFICATION, this);
                // The dialog's AddTextElementChanged event is handled below, where its culture and
                // value become a new text element.
                L10N_ADD_TEXT_DIALOG_.AddTextElementChanged += L10N_ADD_TEXT_DIALOG__AddTextElementChanged;
                customDialog.Content = L10N_ADD_TEXT_DIALOG_;

                SHARED_FUNCTIONS.ShowMessage(this.WINDOW_MODIFICATION, customDialog);
            }
            catch (Exception Ex)
            {
                SHARED_FUNCTIONS.TraceMessage(Ex.Message, "Button_addClick");
            }
        }

        private void L10N_ADD_TEXT_DIALOG__AddTextElementChanged(L10N_ADD_TEXT_DIALOG.AddTextElementEventArgs arg)
        {
            try
            {
                // For example, Culture "de" and Value "Hallo" give <de>Hallo</de>; a culture
                // string that is not a valid XML name throws, and the exception is logged.
                AddTextElement(new XElement(arg.Culture, arg.Value));
            }
            catch (Exception Ex)
            {
                GLOBAL.Logger_.Error(Ex.Message);
            }
        }

        private void Button_Remove_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The steps run in order: the item leaves the window's list, then the document
                // (an entry not saved yet is in none), then the panel.
                WINDOW_MODIFICATION.LOCAL_L10N_.Remove(L10N_ITEM_);
                if (Document.Parent != null) Document.Remove();
                (Parent as StackPanel).Children.Remove(this);
            }
            catch (Exception Ex)
            {
                // Any failure, such as the parent not being a StackPanel, is logged and stops the
                // remaining steps.
                GLOBAL.Logger_.Error(Ex.Message);
            }
        }
    }
}
