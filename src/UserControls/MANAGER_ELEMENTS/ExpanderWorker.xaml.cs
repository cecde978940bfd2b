/*
 * A WPF expander that edits one XML element, guided by a tag-definition element that says which
 * attributes and child elements may be edited and with which editor. The constructor reads the
 * tag's "Attributes" and "Children" sections. Each defined attribute that the element carries gets
 * a typed editor in the child stack panel. Each child element with a matching definition gets a
 * nested ExpanderWorker, built recursively with this control as its parent. A tag without
 * sub-elements switches to value mode instead. The create button adds checked attributes (with
 * placeholder values) or empty children and then rebuilds the panel. The remove button confirms
 * through a dialog, detaches the element from its XML tree and asks the shared MoreEditManager to
 * refresh.
 */
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using MODManager_v3.UserControls.Controls;
using MODManager_v3.UserControls.Dialogs;
using MODManager_v3.UserControls.ELEMENTS;
using MODManager_v3.UserControls.ELEMENTS.Motor;
using MODManager_v3.UserControls.MANAGER_ELEMENTS.Create;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml.Linq;

namespace MODManager_v3.UserControls.MANAGER_ELEMENTS
{
    /// <summary>
    /// Interaktionslogik für ExpanderWorker.xaml
    /// </summary>
    public partial class ExpanderWorker : UserControl
    {
        #region Var...

        #region GlobalValues

        /// <summary>
        /// Hosts dialogs, supplies mod data for icons and holds the TITLE_SETTER used by Title and
        /// NameTag. It must be assigned before either setter runs, which the constructor does
        /// before SetTitle.
        /// </summary>
        private WINDOW_MODIFICATION WINDOW_MODIFICATION { get; set; }
        private MoreEditManager MoreEditManager_ { get; set; }
        public XElement EditElement { get; set; }
        public XElement TagElement { get; set; }
        public object SetExpanderContent
        {
            get
            {
                return Expander_.Content;
            }
            set
            {
                Expander_.Content = value;
            }
        }
        public ImageSource Icon
        {
            set
            {
                Image_Icon.Source = value;
            }
        }
        public string Title
        {
            get
            {
                return TextBlock_Title.Text;
            }
            set
            {
                TextBlock_Title.Text = this.WINDOW_MODIFICATION.TITLE_SETTER.Get_TITLE(value);
            }
        }
        public string NameTag
        {
            get
            {
                return TextBlock_Name.Text;
            }
            set
            {
                TextBlock_Name.Text = this.WINDOW_MODIFICATION.TITLE_SETTER.Get_TITLE(value);
                TextBlock_Name.IsEnabled = true;
            }
        }
        public Visibility ButtonRefresh
        {
            get
            {
                return Button_UC_Refresh.Visibility;
            }
            set
            {
                Button_UC_Refresh.Visibility = value;
            }
        }

        #endregion GlobalValues

        #region Local
        private TYPE.BindingType ModeEdit { get; set; } = TYPE.BindingType.Attribute;
        /// <summary>
        /// After ReadAttribytes, this holds the tag's attribute definitions that the edited element
        /// does not carry. Example: definitions a, b and c on an element with only b leave a and c.
        /// </summary>
        private List<XElement> ListAttributes = new List<XElement>();
        private ExpanderWorker ParentForThis { get; set; }
        /// <summary>
        /// Replaced with a fresh instance on every create click, so this initial dialog is never
        /// shown.
        /// </summary>
        private CustomDialog AddTagCustomDialog = new CustomDialog()
        {
            Background = new SolidColorBrush(Color.FromRgb(143, 143, 143))
        };
        /// <summary>
        /// A single dialog reused for every removal; only its content is swapped.
        /// </summary>
        private CustomDialog DeleteCustomDialog = new CustomDialog()
        {
            Background = new SolidColorBrush(Color.FromRgb(201, 155, 155))
        };

        #endregion Local

        #endregion Var...

        /// <summary>
        /// If either element is null, only the window and manager are stored, and no title, parent
        /// or editors are set up.
        /// </summary>
        public ExpanderWorker(XElement editElement, XElement tagElement, WINDOW_MODIFICATION WINDOW_MODIFICATION_, MoreEditManager _MoreEditManager_, ExpanderWorker _parentForThis)
        {
            InitializeComponent();
            MoreEditManager_ = _MoreEditManager_;
            this.WINDOW_MODIFICATION = WINDOW_MODIFICATION_;
            if (editElement != null && tagElement != null)
            {
                EditElement = editElement;
                TagElement = tagElement;
                ParentForThis = _parentForThis;

                // The tag must carry a "title" attribute. Attribute returns null otherwise, and
                // reading Value throws out of the constructor.
                SetTitle(tagElement);
                ReadAttribytes();
            }
        }

        #region CreateInisitalEdit...

        private void SetTitle(XElement xe)
        {
            // The raw title passes through MoreEditManager.GetTitle and then through
            // TITLE_SETTER.Get_TITLE in the Title setter.
            Title = MoreEditManager.GetTitle(xe.Attribute("title").Value);
        }

        private void ReadAttribytes()
        {
            // A tag with sub-elements describes attributes and children. A tag without them is a
            // leaf whose own text names the editor kind.
            if (TagElement.HasElements)
            {
                XElement _ATTRIB = TagElement.Element("Attributes");
                if (_ATTRIB != null)
                {
                    // The loop below walks _ATTRIB.Elements() rather than this list, so removing
                    // matched entries during iteration is allowed.
                    ListAttributes = _ATTRIB.Elements().ToList();
                    if (EditElement.HasAttributes)
                    {
                        foreach (XElement xe in _ATTRIB.Elements())
                        {
                            // Matching is by local name: a definition <width>double</width>
                            // matches an attribute named width on the edited element.
                            if (EditElement.Attribute(xe.Name.LocalName) != null)
                            {
                                ListAttributes.Remove(xe);
                                CreateUserEdit(EditElement, xe, TYPE.BindingType.Attribute);
                            }
                        }
                    }
                }

                XElement _CHILD = TagElement.Element("Children");
                if (_CHILD != null && EditElement.HasElements)
                {
                    foreach (XElement xe in EditElement.Elements())
                    {
                        // Element returns the first definition with that name, and edited children
                        // without a definition are skipped. Repeated child names each get their
                        // own nested expander that shares the same definition.
                        XElement _tag = _CHILD.Element(xe.Name.LocalName);
                        if (_tag != null)
                        {
                            StackPanel_Childs.Children.Add(new ExpanderWorker(xe, _tag, this.WINDOW_MODIFICATION, MoreEditManager_, this));
                        }
                    }
                }
            }
            else
            {
                // In value mode the leaf tag itself is passed as the definition, so its text
                // selects the editor.
                ModeEdit = TYPE.BindingType.Value;
                CreateUserEdit(EditElement, TagElement, TYPE.BindingType.Value);
            }
        }

        private void CreateUserEdit(XElement xElement, XElement tagAttribute, TYPE.BindingType bindingType)
        {
            try
            {
                // The definition's text is the editor kind and its local name is the bound
                // attribute. Example: <tint>color</tint> yields a ColorDialogInterface bound to
                // attribute tint.
                string _TAG = tagAttribute.Value;
                string _ATTRIBUT = tagAttribute.Name.LocalName;

                // Unknown kinds match no case, so nothing is added.
                switch (_TAG)
                {
                    // "name" adds no editor; it binds the header name text block to the attribute
                    // instead.
                    case "name":
                        BindingName(xElement, _ATTRIBUT);
                        break;
                    case "icon":
                        Icon = IMAGE_CONVERTER.Get_ConfiguratoinImages(this.WINDOW_MODIFICATION.FAST_LOAD_.MOD_DATA, xElement.Attribute(tagAttribute.Name.LocalName).Value);
                        break;
                    case "double":
                        StackPanel_Childs.Children.Add(new DoubleEdit(xElement, tagAttribute, bindingType, tagAttribute.Name.LocalName)
                        {
                            TITLE_SETTER = WINDOW_MODIFICATION.TITLE_SETTER
                        });
                        break;
                    case "fillTypeCategories":
                        StackPanel_Childs.Children.Add(new FillTypeCategories_ComboBox(xElement, tagAttribute, bindingType, tagAttribute.Name.LocalName)
                        {
                            TITLE_SETTER = WINDOW_MODIFICATION.TITLE_SETTER
                        });
                        break;
                    case "fillTypes":
                        StackPanel_Childs.Children.Add(new FillType(xElement, tagAttribute, bindingType, tagAttribute.Name.LocalName)
                        {
                            TITLE_SETTER = WINDOW_MODIFICATION.TITLE_SETTER
                        });
                        break;
                    case "color":
                        StackPanel_Childs.Children.Add(new ColorDialogInterface(xElement, tagAttribute, bindingType, tagAttribute.Name.LocalName)
                        {
                            TITLE_SETTER = WINDOW_MODIFICATION.TITLE_SETTER
                        });
                        break;
                    case "string":
                        StackPanel_Childs.Children.Add(new StringEdit(xElement, tagAttribute, bindingType, tagAttribute.Name.LocalName)
                        {
                            TITLE_SETTER = WINDOW_MODIFICATION.TITLE_SETTER
                        });
                        break;
                    case "bool":
                        StackPanel_Childs.Children.Add(new BoolEdit(xElement, tagAttribute, bindingType, tagAttribute.Name.LocalName)
                        {
                            TITLE_SETTER_ = WINDOW_MODIFICATION.TITLE_SETTER
                        });
                        break;
                    // This editor receives the element and manager rather than the definition. The
                    // create handler expects it to be the first entry in the panel.
                    case "motor":
                        StackPanel_Childs.Children.Add(new MotorConfigurations(xElement, WINDOW_MODIFICATION, MoreEditManager_));
                        break;
                }

            }
            catch (Exception ex)
            {
                // Failures are caught per call, so the surrounding attribute loop keeps building
                // the remaining editors. The header then shows the upper-cased error text.
                GLOBAL.Logger_.Error(ex.Message + Environment.NewLine +
                    "                                <ERROR DATA>" + Environment.NewLine +
                    "     BindingType=" + bindingType.ToString() + Environment.NewLine +
                    "     AttributName=" + tagAttribute.ToString() + Environment.NewLine +
                    "     xElement=" + xElement.ToString());
                TextBlock_Name.Text = MODManager_v3.Properties.Resources.ERROR.ToUpper() + "!";
            }
        }

        #endregion CreateInisitalEdit...

        /// <summary>
        /// Marking the event handled stops the routed Expanded event from bubbling to the expanders
        /// of enclosing ExpanderWorkers.
        /// </summary>
        private void Expander__Expanded(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
        }

        #region Binding NameAttribute

        private XElement BindNameXElement { get; set; }
        private string NameAttrib { get; set; }
        /// <summary>
        /// The attribute must exist, or reading Value throws. When called from CreateUserEdit, that
        /// exception lands in its catch block.
        /// </summary>
        public void BindingName(XElement xElement_, string _attribName)
        {
            if (xElement_ != null)
            {
                NameAttrib = _attribName;
                NameTag = xElement_.Attribute(NameAttrib).Value;
                BindNameXElement = xElement_;
            }
        }

        /// <summary>
        /// On focus, the raw attribute value replaces the translated text that NameTag displays, so
        /// the user edits the stored form.
        /// </summary>
        private void TextBlock_Name_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                if (BindNameXElement != null)
                {
                    TextBlock_Name.Text = BindNameXElement.Attribute(NameAttrib).Value;
                }
            }
            catch (Exception ex) { SHARED_FUNCTIONS.TraceMessage(ex.Message, nameof(TextBlock_Name_GotFocus)); }
        }

        /// <summary>
        /// Writes the edited text back to the XML attribute. It then reassigns NameTag so the
        /// display goes back through Get_TITLE.
        /// </summary>
        private void TextBlock_Name_LostFocus(object sender, RoutedEventArgs e)
        {
            if (BindNameXElement != null)
            {
                try
                {
                    BindNameXElement.Attribute(NameAttrib).Value = TextBlock_Name.Text;
                    NameTag = TextBlock_Name.Text;
                }
                catch (Exception ex) { SHARED_FUNCTIONS.TraceMessage(ex.Message, nameof(TextBlock_Name_LostFocus)); }
            }
        }

        #endregion Binding NameAttribute

        #region Edit_Function

        /// <summary>
        /// Also called with null arguments after adding items. Clearing first matters because
        /// ReadAttribytes only appends editors and nested expanders. ReadAttribytes also rebuilds
        /// ListAttributes from scratch.
        /// </summary>
        public void Button_Click(object sender, RoutedEventArgs e)
        {
            StackPanel_Childs.Children.Clear();
            ReadAttribytes();
        }

        private async void Button_UC_Create_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // For a leaf tag whose text is "motor", CreateUserEdit placed MotorConfigurations
                // at index 0, and this cast relies on that order.
                if (TagElement.Value == "motor")
                {
                    (StackPanel_Childs.Children[0] as MotorConfigurations).CreateNewMotor();
                    return;
                }
                // A new dialog and Creator_Add per click keep earlier content and event
                // subscriptions from accumulating.
                AddTagCustomDialog = new CustomDialog()
                {
                    Background = new SolidColorBrush(Color.FromRgb(143, 143, 143))
                };
                Creator_Add creatorAdd = new Creator_Add();
                creatorAdd.Cancle += AddTagDialog_Cancle;
                creatorAdd.Add += AddTagDialog_Add;
                AddTagCustomDialog.Content = creatorAdd;
                // Handlers are attached before the tag is loaded and the dialog is shown.
                creatorAdd.LoadTagXElement(TagElement);

                await this.WINDOW_MODIFICATION.ShowMetroDialogAsync(AddTagCustomDialog);
            }
            catch (Exception ex)
            {
                GLOBAL.Logger_.Warn(ex.Message);
            }
        }

        private void AddTagDialog_Cancle(Creator_Add.Creator_AddDialogEventArgs arg)
        {
            SHARED_FUNCTIONS.HideMessage(WINDOW_MODIFICATION, AddTagCustomDialog);
        }

        private void AddTagDialog_Add(Creator_Add.Creator_AddDialogEventArgs arg)
        {
            // Each ListBoxItem's Content is a ListBoxItemElemen, and only checked entries are
            // applied.
            if (arg.DIALOG_Creator.ListBox_ListAttribut.Items.Count > 0)
            {
                foreach (ListBoxItem item in arg.DIALOG_Creator.ListBox_ListAttribut.Items)
                {
                    if ((item.Content as ListBoxItemElemen).Checked)
                    {
                        AddAttribut(item.Content as ListBoxItemElemen);
                    }
                }
            }

            if (arg.DIALOG_Creator.ListBox_ListChild.Items.Count > 0)
            {
                foreach (ListBoxItem item in arg.DIALOG_Creator.ListBox_ListChild.Items)
                {
                    if ((item.Content as ListBoxItemElemen).Checked)
                    {
                        AddChild(item.Content as ListBoxItemElemen);
                    }
                }
            }
            // Rebuilds the panel so the new attributes and children get editors. The handler
            // ignores its arguments, so nulls are accepted.
            Button_Click(null, null);
        }

        private void AddAttribut(ListBoxItemElemen _item)
        {
            try
            {
                // Existing attributes keep their value. Adding a second attribute with the same
                // name to an XElement would throw.
                if (EditElement.Attribute(_item.Title) != null)
                {
                    return;
                }
                // The placeholder comes from GetValue. Example: an item whose Value is "color"
                // becomes "0.0000 0.0000 0.0000 1".
                EditElement.Add(new XAttribute(_item.Title, GetValue(_item.Value)));
            }
            catch (Exception ex)
            {
                GLOBAL.Logger_.Warn(ex.Message);
            }
        }

        private void AddChild(ListBoxItemElemen _item)
        {
            // No duplicate check here, so an element may receive several children with the same
            // name.
            EditElement.Add(new XElement(_item.Title));
        }

        /// <summary>
        /// Maps an editor kind to a placeholder value. Kinds without a case, such as "icon" or
        /// "motor", get "0".
        /// </summary>
        private string GetValue(string _valueData)
        {
            switch (_valueData)
            {
                case "name":
                    return "name";
                case "double":
                    return "0";
                case "fillTypeCategories":
                    return "bulk";
                case "fillTypes":
                    return "barley";
                case "color":
                    return "0.0000 0.0000 0.0000 1";
                case "string":
                    return "string";
                case "bool":
                    return "false";
                default:
                    return "0";
            }
        }

        private void Button_UC_Remove_Click(object sender, RoutedEventArgs e)
        {
            // The dialog presents this expander's translated title as the item being deleted.
            DeleteDialog alert = new DeleteDialog()
            {
                DeleteFile = Title
            };
            alert.DeleteResultOK += DelDialog_DeleteResultOK;
            alert.DeleteResultCancle += DelDialog_DeleteResultCancle;
            DeleteCustomDialog.Content = alert;
            SHARED_FUNCTIONS.ShowMessage(WINDOW_MODIFICATION, DeleteCustomDialog);
        }

        private void DelDialog_DeleteResultOK(DeleteDialog.DeleteItemEventArgs arg)
        {
            // The dialog is hidden first by reusing the cancel handler with a null argument. The
            // element is then detached from its parent, and the manager refresh rebuilds the view
            // without it.
            DelDialog_DeleteResultCancle(null);
            EditElement.Remove();
            MoreEditManager_.REFRESH();
        }

        private void DelDialog_DeleteResultCancle(DeleteDialog.DeleteResultCancleEventArgs arg)
        {
            SHARED_FUNCTIONS.HideMessage(WINDOW_MODIFICATION, DeleteCustomDialog);
        }

        #endregion Edit_Function
    }
}
