/*
 * Fills two list boxes from a tag description element, taking the entries under its "Attributes"
 * and "Children" children whose Create attribute is exactly "true". Each list row shows the
 * entry's name, a translated title in parentheses from MoreEditManager.GetTitle, and the entry's
 * text value. Two buttons raise events that carry this control. One raises only Cancle; the other
 * raises Add and then Cancle, so handlers see the add before the close. Load failures are logged
 * as warnings instead of being thrown.
 */
using System;
using System.Xml.Linq;
using System.Windows;
using System.Windows.Controls;
using MODManager_v3.MODManager;

using MODManager_v3;

namespace MODManager_v3.UserControls.MANAGER_ELEMENTS.Create
{
    /// <summary>
    /// Interaktionslogik für Creator_Add.xaml
    /// </summary>
    public partial class Creator_Add : UserControl
    {
        public Creator_Add()
        {
            InitializeComponent();

            Label_TitleAtribut.Content = $"{Properties.Resources.ADD} {Properties.Resources.ATTRIBUTE}:";
            Label_TileTag.Content = $"{Properties.Resources.ADD} {Properties.Resources.TAG}:";
        }

        public void LoadTagXElement(XElement TagElement)
        {
            try
            {
                // An element with no child elements loads nothing and leaves both lists unchanged.
                if (TagElement.HasElements)
                {
                    var Attributes = TagElement.Element("Attributes");
                    // Each entry has its own try, so one entry that throws is logged and skipped
                    // while the rest still load.
                    if (Attributes != null)
                        foreach (var Attribute in Attributes.Elements())
                            try
                            {
                                // The comparison is exact and case-sensitive, so a value such as
                                // "True" leaves the entry out.
                                if (Attribute.Attribute("Create") != null)
                                    if (Attribute.Attribute("Create").Value == "true")
                                        CreateList(ListBox_ListAttribut, Attribute);
                            }
                            catch (Exception _Exception)
                            {
                                GLOBAL.Logger_.Warn(_Exception.Message);
                            }

                    var Children = TagElement.Element("Children");
                    if (Children != null)
                        foreach (var Child in Children.Elements())
                            try
                            {
                                if (Child.Attribute("Create") != null)
                                    if (Child.Attribute("Create").Value == "true")
                                        CreateList(ListBox_ListChild, Child);
                            }
                            catch (Exception _Exception)
                            {
                                GLOBAL.Logger_.Warn(_Exception.Message);
                            }
                }
            }
            catch (Exception _Exception)
            {
                GLOBAL.Logger_.Warn(_Exception.Message);
            }
        }

        /// <summary>
        /// Builds one row from an entry. For example, &lt;Mass title="MASS"
        /// Create="true"&gt;10&lt;/Mass&gt; gives Title "Mass", Translite "(" + GetTitle("MASS") +
        /// ")" and Value "10". Value is the entry's whole text content, including text in nested
        /// elements.
        /// </summary>
        private void CreateList(ListBox _ListView, XElement _xE)
        {
            try
            {
                var listItem = new ListViewItem();
                var element = new ListBoxItemElemen
                {
                    Title = _xE.Name.LocalName,
                    Translite = "(" + UserControls.MANAGER_ELEMENTS.MoreEditManager.GetTitle(_xE.Attribute("title").Value) + ")",
                    Value = _xE.Value
                };

                listItem.Content = element;
                // The row is added only after the element is fully built, so a failed entry leaves
                // no partial row.
                _ListView.Items.Add(listItem);
            }
            catch (Exception _Exception)
            {
                GLOBAL.Logger_.Warn(_Exception.Message);
            }
        }

        public event Cancle_EventHandler Cancle;

        public delegate void Cancle_EventHandler(Creator_AddDialogEventArgs arg);

        public class Creator_AddDialogEventArgs : EventArgs
        {
            public Creator_AddDialogEventArgs(Creator_Add _DIALOG_Creator)
            {
                DIALOG_Creator = _DIALOG_Creator;
            }

            public Creator_Add DIALOG_Creator { get; set; }
        }

        /// <summary>
        /// With no subscribers, the null-conditional call does nothing.
        /// </summary>
        private void Cancle_()
        {
            Cancle?.Invoke(new Creator_AddDialogEventArgs(this));
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Cancle_();
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            // Add is raised before Cancle, so handlers can still read this control's lists before
            // the close is signalled.
            Add_();
            Cancle_();
        }

        public event Add_EventHandler Add;

        public delegate void Add_EventHandler(Creator_AddDialogEventArgs arg);

        private void Add_()
        {
            Add?.Invoke(new Creator_AddDialogEventArgs(this));
        }
    }
}
