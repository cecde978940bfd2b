/*
 * Lets the user pick an installed mod and one of its modifications, then lists the direct children
 * of that modification's XML root. Each chosen child becomes a tree in which repeated element
 * shapes share one branch. Leaves and attributes in that tree carry TagEditor_AttribList headers,
 * and any checkbox or title change rebuilds CreateXml from the whole tree and shows its Children
 * part in TextBox_CreateCode. The add button hands the generated elements one at a time to
 * MODManager.TAG_ELEMENT_READER, opens DIALOG_Dublicate_Found when the reader reports an existing
 * match, and saves once none are left. CreateXml and the tree are shared state: Button_Click reads
 * and empties CreateXml, and successful adds remove the matching top-level tree node.
 */
using MahApps.Metro.Controls.Dialogs;
using MODManager_v3.UserControls.TOOLS.ChildElements;
using MODManager_v3.UserControls.TOOLS.Dialogs;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Security;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Xml.Linq;
using Ionic.Zlib;
using Ionic;
using Ionic.Zip;
using MODManager_v3;
using System.Windows.Markup;
using static MODManager_v3.UserControls.TOOLS.Dialogs.DIALOG_Dublicate_Found;

namespace MODManager_v3.UserControls.TOOLS
{
    /// <summary>
    /// Interaction logic for TOOL_TAGCREATOR20.xaml
    /// </summary>
    public partial class TOOL_TAGCREATOR20 : UserControl
    {

        /// <summary>
        /// List entry for one direct child of the modification's root; Doc keeps that element so
        /// the tree can be built from it when the entry is selected.
        /// </summary>
        public class ListViewItemUser : System.Windows.Controls.ListViewItem
        {
            public XElement Doc { get; set; }

            public ListViewItemUser()
            {
                // The item is not yet in a tree when constructed, so the style key must resolve
                // from application-level resources or FindResource throws.
                this.Style = this.FindResource("ListViewItemStyle1") as Style;
            }
        }

        /// <summary>
        /// Tree node that is a tag, an attribute or a leaf value; TagType decides how Creator turns
        /// it into XML.
        /// </summary>
        public class TagTreeViewItem : System.Windows.Controls.TreeViewItem
        {
            public enum TypeTag { Tag, Attribut, Value}
            public bool Skip { get; set; }
            public XElement Doc { get; set; }
            public XElement SaveDoc { get; set; }
            public TypeTag TagType { get; set; }
            public TreeHeader LocalHeader { get; set; } = new TreeHeader();
            /// <summary>
            /// Setting stores the name as LocalHeader.TagName and shows LocalHeader as the header.
            /// Reading returns LocalHeader.Title instead, so the two can differ after a title edit:
            /// Creator uses TagName as the element name and this getter as the title attribute.
            /// </summary>
            public string StringHeader
            {
                get
                {
                    return LocalHeader.Title;
                }
                set
                {
                    StringHeader_ = value;
                    LocalHeader.TagName = value;
                    Header = LocalHeader;
                }
            }
            private string StringHeader_ = "";
            public string AttributName { get; set; } = "";

            public TagTreeViewItem()
            {
                this.Style = this.FindResource("TreeViewItemStyle1") as Style;
            }

        }

        /// <summary>
        /// Last generated result: a root holding Attributes and/or Children sections.
        /// StartTagCreate rebuilds it and Button_Click consumes it element by element.
        /// </summary>
        public XElement CreateXml { get; set; } = new XElement("root");

        /// <summary>
        /// ShowDialog replaces this each time, and AddTagDialog_Cancle hides whichever instance it
        /// holds, so it must be the open one.
        /// </summary>
        CustomDialog AddTagCustomDialog = new CustomDialog() { Background = new SolidColorBrush(Color.FromRgb(143, 143, 143)) };

        public TOOL_TAGCREATOR20()
        {
            InitializeComponent();
            // The mod list is filled first; the status label only reflects whether the tag reader
            // currently has a document.
            CreateComboList();
            if (MODManager.TAG_ELEMENT_READER.GetTagDocument() != null)
            {
                LabelTagStatus = "LOADED";
            }
            else
            {
                LabelTagStatus = "ERROR";
            }
        }

        /// <summary>
        /// Selects the mod entry whose MOD_DATA equals ModData by ==. Setting SelectedItem raises
        /// ComboBox_ListMod_SelectionChanged, which loads that mod's modifications. With no match
        /// the selection is left unchanged.
        /// </summary>
        public void SearhAndOpen(MOD_MANAGER.MOD_DATA ModData)
        {
            foreach (ComboBoxItem itemM in ComboBox_ListMod.Items)
            {
                if ((itemM.Content as Item_List_ModData).MOD_DATA == ModData)
                {
                    ComboBox_ListMod.SelectedItem = itemM;
                    return;
                }
            }
        }

        private void CreateComboList()
        {
            try
            {
                // The foreach cast throws if any panel child is not a UC_Mod_Data_Interface, which
                // ends the loop in the outer catch. Failures inside one entry are only logged, and
                // the loop goes on.
                foreach (UC_Mod_Data_Interface modData in GLOBAL.MainWindow_.WrapPanel_Install.Children)
                {
                    try
                    {
                        Item_List_ModData item_List_ModData = new Item_List_ModData(modData.FAST_LOAD.MOD_DATA) { Title = modData.Title, SetImage = modData.Logo };
                        ComboBox_ListMod.Items.Add(item_List_ModData.GetComboBoxItem);
                    }
                    catch (Exception ex)
                    {
                        GLOBAL.Logger_.Error(ex.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                SHARED_FUNCTIONS.TraceMessage(ex.Message, "CreateComboList");
            }
        }

        private void ComboBox_ListMod_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                // Clears everything that depends on the previous mod. Clearing the modification
                // list raises its SelectionChanged, and that handler's count check makes the call
                // a no-op.
                ComboBox_ListModification.Items.Clear();
                TextBox_CreateCode.Text = "";
                TreeView_ForSave.Items.Clear();
                ListView_Root.Items.Clear();
                foreach (MOD_MANAGER.MOD_DATA.MODIFICATION modification in ((ComboBox_ListMod.SelectedItem as ComboBoxItem).Content as Item_List_ModData).MOD_DATA.ListModification)
                {
                    try
                    {
                        // The label is the title from TITLE_SETTER followed by the modification's
                        // XmlFile in parentheses.
                        Item_List_ModData item_List_Modification = new Item_List_ModData(modification) { Title = modification.PARENT_MOD_DATA.TITLE_SETTER.Get_TITLE(modification.MODEDITOR_.SetGet_Name) + " (" + modification.XmlFile + ")", SetImage = IMAGE_CONVERTER.Get_BitmapImage(modification.PARENT_MOD_DATA, modification.MODEDITOR_.SetGet_Image) };
                        ComboBox_ListModification.Items.Add(item_List_Modification.GetComboBoxItem);
                    }
                    catch (Exception ex)
                    {
                        GLOBAL.Logger_.Error(ex.Message);
                    }
                }
                if (ComboBox_ListModification.Items.Count > 0)
                {
                    // Selecting the first entry raises ComboBox_ListModification_SelectionChanged,
                    // so the root list fills without another click.
                    ComboBox_ListModification.SelectedIndex = 0;
                }
            }
            catch (Exception ex)
            {
                SHARED_FUNCTIONS.TraceMessage(ex.Message, "ComboBox_ListMod_SelectionChanged");
            }
        }

        private void ComboBox_ListModification_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            TextBox_CreateCode.Text = "";
            TreeView_ForSave.Items.Clear();
            ListView_Root.Items.Clear();
            // An emptied list, as during Clear on a mod change, skips the build.
            if (ComboBox_ListModification.Items.Count > 0)
            {
                // Only the root's direct children are listed, each keeping its XElement for the
                // tree build.
                foreach (XElement NameItem in ((ComboBox_ListModification.SelectedItem as ComboBoxItem).Content as Item_List_ModData).MODIFICATION.XML_Document_.Document.Root.Elements())
                {
                    try
                    {
                        ListViewItemUser lvu = new ListViewItemUser()
                        {
                            Content = NameItem.Name.LocalName,
                            Doc = NameItem,
                        }; 
                        ListView_Root.Items.Add(lvu);
                    }
                    catch (Exception ex)
                    {
                        GLOBAL.Logger_.Error(ex.Message);
                    }
                }
            }
        }

        private void ListView_Root_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Clearing ListView_Root also raises this handler; the count check skips that case.
            if (ListView_Root.Items.Count > 0)
            {
                ListViewItemUser slectL = (ListView_Root.SelectedItem as ListViewItemUser);
                // A deselection leaves nothing to add.
                if (slectL == null) return;

                // Each root tag appears once at top level: if a node with the same TagName exists,
                // selecting the entry again does nothing.
                foreach (TagTreeViewItem TV in TreeView_ForSave.Items)
                {
                    try
                    {
                        if (TV.LocalHeader.TagName == (slectL.Content as string)) { return; }
                    }
                    catch (Exception ex)
                    {
                        SHARED_FUNCTIONS.TraceMessage(ex.Message, "ListView_Root_SelectionChanged");
                    }
                }
                TagTreeViewItem TreeItem = new TagTreeViewItem()
                {
                    StringHeader = slectL.Content as string,
                    Doc = slectL.Doc,
                    TagType = TagTreeViewItem.TypeTag.Tag
                };
                // With this handler, a title edit on this node regenerates the output just as a
                // checkbox click does.
                TreeItem.LocalHeader.TitleChance += LocalHeader_TitleChance;
                TreeView_ForSave.Items.Add(TreeItem);
                // Create fills the node from the element's attributes and children. Nothing is
                // generated until a checkbox or title change calls StartTagCreate.
                Create(TreeItem, slectL.Doc);
            }
        }

        private void LocalHeader_TitleChance(TreeHeader.CheckBoxClickEventArgs arg)
        {
            // The argument is not read, so null is passed on.
            TagAttrib_CheckBoxClick(null);
        }

        /// <summary>
        /// Builds the subtree for _eX under _treeItem recursively. Attributes of _eX become
        /// attribute nodes, and if _eX has neither attributes nor children, _treeItem itself
        /// becomes a value node. Children with the same local name share one tree node, so the tree
        /// describes the element's shape rather than each instance.
        /// </summary>
        private void Create(TagTreeViewItem _treeItem, XElement _eX)
        {
            if (_eX.HasAttributes)
            {
                AttributeReader(_eX, _treeItem);
            }
            else if (_eX.HasElements == false)
            {
                EditValue(_eX, _treeItem);
            }

            foreach (XElement element in _eX.Elements())
            {
                bool skip = false;
                // A child can only have a previous sibling to compare with when there are at least
                // two children.
                if ((from test in _eX.Elements() select test).Count() >= 2)
                {
                    // ElementsBeforeSelf counts only elements, so this is the index of the
                    // immediately preceding sibling in _eX.Elements(); the first child gives -1.
                    int previousIndex = (from tes in element.ElementsBeforeSelf() select tes).Count() - 1;
                    if (previousIndex > -1)
                    {
                        XElement xElement = (_eX.Elements()).ToArray()[previousIndex];
                        // A child is skipped only when its direct predecessor has the same local
                        // name and the same shape by XMLCompare. Example: in <A><B x='1'/><B
                        // x='2'/></A> the second B is skipped. In <B x='1'/><C/><B y='2'/> the
                        // third B is not skipped, because its predecessor is C.
                        if (xElement.Name.LocalName == element.Name.LocalName)
                        {
                            skip = XMLCompare(xElement, element);
                        }
                    }

                }
                if (skip == false)
                {
                    TagTreeViewItem newTreeItem = new TagTreeViewItem()
                    {
                        StringHeader = element.Name.LocalName,
                        TagType = TagTreeViewItem.TypeTag.Tag
                    };
                    newTreeItem.LocalHeader.TitleChance += LocalHeader_TitleChance;

                    // A same-named node already under _treeItem is reused. In the second example
                    // above, the third B therefore adds its y attribute to the first B's node
                    // instead of opening a new branch.
                    TagTreeViewItem findChild = null;
                    foreach (TagTreeViewItem tagChild in _treeItem.Items)
                    {
                        if (tagChild.LocalHeader.TagName == newTreeItem.LocalHeader.TagName)
                        {
                            findChild = tagChild;
                            break;
                        }
                    }
                    if (findChild != null)
                    {
                        newTreeItem = findChild;
                    }
                    else
                    {
                        _treeItem.Items.Add(newTreeItem);
                    }
                    // Attributes are read here and, for elements with children, again at the top
                    // of the recursive Create. AttributeReader's name check keeps them from
                    // doubling.
                    if (element.HasAttributes)
                    {
                        AttributeReader(element, newTreeItem);
                    }
                    if (element.HasElements)
                    {
                        Create(newTreeItem, element);
                    }
                    else if (element.HasAttributes == false)
                    {
                        EditValue(element, newTreeItem);
                    }

                }


            }
        }

        /// <summary>
        /// Compares shape only: attribute count and names (checked when either has attributes)
        /// and child count, recursively by position (when either has children). Attribute values
        /// and text are never compared.
        /// </summary>
        public bool XMLCompare(XElement primary, XElement secondary)
        {
            if (primary.HasAttributes || secondary.HasAttributes)
            {
                if ((from test in primary.Attributes() select test).Count() != (from test in secondary.Attributes() select test).Count())
                {
                    return false;

                }
                else
                {
                    foreach (XAttribute attribute in primary.Attributes())
                    {
                        if (secondary.Attribute(attribute.Name.LocalName) == null)
                        {
                            return false;
                        }
                    }
                }
            }
            if (primary.HasElements || secondary.HasElements)
            {
                if ((from test in primary.Elements() select test).Count() != (from test in secondary.Elements() select test).Count())
                {
                    return false;
                }
                else
                {
                    // Children are paired by position and their names are never checked. So
                    // <A><B/><C/></A> matches <A><C/><B/></A>, because the leaves B and C have the
                    // same empty shape.
                    for (int i = 0; i <= (from test in primary.Elements() select test).Count() - 1; i++)
                    {
                        // Skip(i).Take(1).Single() picks the i-th child of each element.
                        if (XMLCompare((from test in primary.Elements().Skip(i).Take(1) select test).Single(), (from test in secondary.Elements().Skip(i).Take(1) select test).Single()) == false)
                        {
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        private void AttributeReader(XElement _Ex, TagTreeViewItem _parentTree)
        {

            // Each attribute becomes a node whose editor shows the attribute value as Exemple and
            // starts with Type, AttributName and Title all set to the attribute's local name.
            foreach (XAttribute _Att in _Ex.Attributes())
            {
                try
                {
                    TagEditor_AttribList tagEditor_AttribList = new TagEditor_AttribList();
                    tagEditor_AttribList.CheckBoxClick += TagAttrib_CheckBoxClick;
                    tagEditor_AttribList.Exemple = _Att.Value;
                    tagEditor_AttribList.Type = tagEditor_AttribList.AttributName = tagEditor_AttribList.Title = _Att.Name.LocalName;
                    TagTreeViewItem newTreeItem = new TagTreeViewItem()
                    {
                        AttributName = _Att.Name.LocalName,
                        Header = tagEditor_AttribList,
                        TagType = TagTreeViewItem.TypeTag.Attribut,
                        Background = System.Windows.Media.Brushes.DarkGray
                    };
                    // Duplicates are checked by attribute name among the parent's direct items;
                    // tag nodes keep an empty AttributName and so never match.
                    bool Dublicate = false;
                    foreach (TagTreeViewItem TV in _parentTree.Items)
                    {
                        if (TV.AttributName == newTreeItem.AttributName)
                        {
                            Dublicate = true;
                            break;
                        }
                    }
                    if (Dublicate == false)
                    {
                        // Inserting at 0 keeps attribute nodes above child tags but reverses their
                        // order: for a='1' b='2', node b ends up first.
                        _parentTree.Items.Insert(0, newTreeItem);
                    }

                }
                catch (Exception ex)
                {
                    GLOBAL.Logger_.Error(ex.Message);
                }
            }

        }

        /// <summary>
        /// Turns an existing tree node into a value node by replacing its header with an editor.
        /// LocalHeader and its TagName stay on the item, so TagName lookups in Create and
        /// RemoveTreeItem still find it.
        /// </summary>
        private void EditValue(XElement _Ex, TagTreeViewItem _parentTree)
        {
            TagEditor_AttribList tagEditor_AttribList = new TagEditor_AttribList();
            tagEditor_AttribList.CheckBoxClick += TagAttrib_CheckBoxClick;
            // _Ex.Value is the element's concatenated text, shown as the example.
            tagEditor_AttribList.Exemple = _Ex.Value;
            tagEditor_AttribList.Type = tagEditor_AttribList.AttributName = tagEditor_AttribList.Title = _Ex.Name.LocalName;
            _parentTree.Header = tagEditor_AttribList;
            _parentTree.TagType = TagTreeViewItem.TypeTag.Value;
            _parentTree.Background = System.Windows.Media.Brushes.LightGray;
        }

        private void TagAttrib_CheckBoxClick(TagEditor_AttribList.CheckBoxClickEventArgs arg)
        {
            TextBox_CreateCode.Text = "";
            StartTagCreate();
        }

        /// <summary>
        /// Regenerates CreateXml from scratch from every top-level tree node. An exception in one
        /// node's branch is logged and that branch is left out, while the other branches are still
        /// generated.
        /// </summary>
        private void StartTagCreate()
        {
            TextBox_CreateCode.Text = "";
            CreateXml = new XElement("root");
            XElement AttribNode = new XElement("Attributes");
            XElement ChildNode = new XElement("Children");

            foreach (TagTreeViewItem TreeItem in TreeView_ForSave.Items)
            {
                try
                {
                    Creator(TreeItem, AttribNode, ChildNode);
                }
                catch (Exception ex)
                {
                    GLOBAL.Logger_.Error(ex.Message);
                }
            }
            // Empty sections are omitted, so CreateXml may be a bare root; Button_Click then finds
            // no Children and does nothing.
            if (AttribNode.HasElements)
            {
                CreateXml.Add(AttribNode);
            }
            if (ChildNode.HasElements)
            {
                CreateXml.Add(ChildNode);
            }
            // Only the Children section is shown, each top-level element followed by a blank line.
            // An empty text disables the add button through TextChanged.
            foreach (XElement xElement in ChildNode.Elements())
            {
                TextBox_CreateCode.Text = TextBox_CreateCode.Text + xElement.ToString() + Environment.NewLine + Environment.NewLine;
            }

        }

        /// <summary>
        /// Generates the sections for _parentItem's children into _newXE: attribute nodes go to
        /// Attributes, and value and tag nodes go to Children.
        /// </summary>
        private void CreateTagCode(TagTreeViewItem _parentItem, XElement _newXE)
        {
            XElement AttribNode = new XElement("Attributes");
            XElement ChildNode = new XElement("Children");

            foreach (TagTreeViewItem TreeItem in _parentItem.Items)
            {
                Creator(TreeItem, AttribNode, ChildNode);
                // After each child, the last element in Children is compared with the one before
                // it by DeepEquals and removed if identical. Only adjacent exact repeats are
                // dropped, not repeats separated by another element.
                if ((from test in ChildNode.Elements() select test).Count() >= 2)
                {
                    XNode AddingXElment = ChildNode.LastNode;
                    int previousIndex = (from tes in AddingXElment.ElementsBeforeSelf() select tes).Count() - 1;
                    if (previousIndex > -1)
                    {
                        if (XNode.DeepEquals(ChildNode.Elements().ToArray()[previousIndex], AddingXElment))
                        {
                            AddingXElment.Remove();
                        }
                    }
                }
            }
            if (AttribNode.HasElements)
            {
                _newXE.Add(AttribNode);
            }
            if (ChildNode.HasElements)
            {
                _newXE.Add(ChildNode);
            }
        }

        /// <summary>
        /// Turns one tree node into XML. Value and attribute nodes emit only when their editor's
        /// Editing flag is set. Each becomes an element named by AttributName, with Type as its
        /// text, a title attribute from Title, and Create='true' when Apended is set.
        /// </summary>
        private void Creator(TagTreeViewItem currentItem, XElement childAttrib, XElement childChild)
        {
            if (currentItem.TagType == TagTreeViewItem.TypeTag.Value)
            {
                TagEditor_AttribList tagEditor_AttribList = currentItem.Header as TagEditor_AttribList;
                if (tagEditor_AttribList.Editing)
                {
                    XElement xElement = new XElement(tagEditor_AttribList.AttributName, tagEditor_AttribList.Type);
                    xElement.SetAttributeValue("title", tagEditor_AttribList.Title);
                    if (tagEditor_AttribList.Apended)
                    {
                        xElement.SetAttributeValue("Create", "true");
                    }
                    childChild.Add(xElement);
                }

            }
            else if (currentItem.TagType == TagTreeViewItem.TypeTag.Attribut)
            {
                TagEditor_AttribList tagEditor_AttribList = currentItem.Header as TagEditor_AttribList;
                if (tagEditor_AttribList.Editing)
                {
                    XElement xElement = new XElement(tagEditor_AttribList.AttributName, tagEditor_AttribList.Type);
                    xElement.SetAttributeValue("title", tagEditor_AttribList.Title);
                    if (tagEditor_AttribList.Apended)
                    {
                        xElement.SetAttributeValue("Create", "true");
                    }
                    childAttrib.Add(xElement);
                }

            }
            else if (currentItem.TagType == TagTreeViewItem.TypeTag.Tag)
            {
                // The element is named by the original TagName, while StringHeader supplies the
                // possibly edited title.
                XElement xElement = new XElement(currentItem.LocalHeader.TagName);
                xElement.SetAttributeValue("title", currentItem.StringHeader);
                if (currentItem.LocalHeader.Apended)
                {
                    xElement.SetAttributeValue("Create", "true");
                }
                CreateTagCode(currentItem, xElement);
                // A tag with nothing emitted below it is dropped; its title and Create attributes
                // alone do not count as elements.
                if (xElement.HasElements)
                {
                    childChild.Add(xElement);
                }
            }
        }

        public string LabelTagStatus { set => Label_TagStatus.Content = value; }

        private void TextBox_CreateCode_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Button_AddRedactor is enabled only while there is generated text to add.
            if (TextBox_CreateCode.Text == "")
            { Button_AddRedactor.IsEnabled = false; }
            else { Button_AddRedactor.IsEnabled = true; }
        }

        /// <summary>
        /// Adds pending elements from CreateXml's Children, one per call: the first child is sent
        /// to the tag reader, removed, and the method calls itself for the next. Example: with A, B
        /// and C pending and B already known, A is added, then B opens the duplicate dialog and the
        /// chain stops. The dialog's handlers call Button_Click again, C is added, and the next
        /// call finds nothing and saves.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            XElement StartE = CreateXml.Element("Children");
            if (StartE != null)
            {
                IEnumerable<XElement> desendant = StartE.Descendants();
                if (desendant.Count() > 0)
                {
                    // Descendants come in document order, so the first is the first direct child
                    // of Children.
                    XElement curEle = desendant.First();
                    XElement doubl = MODManager.TAG_ELEMENT_READER.SearchingDublicate(curEle);
                    if (doubl != null)
                    { 
                        // ShowDialog is not awaited. The element is removed right away, and the
                        // dialog keeps it as AddDoc for whichever action the user picks.
                        ShowDialog(doubl, curEle);
                        curEle.Remove();
                    }
                    else
                    {
                        // A failed add stops here with ERROR shown; the element stays for another try.
                        if (!AddNewElementTo_TAG_ELEMENT_READER(curEle)) return;
                        curEle.Remove();
                        Button_Click(null, null);
                    }
                }
                else
                {
                    // Save runs only when Children exists and holds no more elements, that is,
                    // after the last pending element was handled.
                    MODManager.TAG_ELEMENT_READER.Save();
                }
            }
            // Disables adding once successful adds have removed every top-level node.
            if (TreeView_ForSave.Items.Count < 1)
            {
                Button_AddRedactor.IsEnabled = false;
            }
        }

        /// <summary>
        /// Returns true only when the tag reader accepted the element. The top-level tree node with
        /// the element's name is then removed and Label_Status shows OK; a failure in that removal
        /// is traced but still counts as success.
        /// </summary>
        private bool AddNewElementTo_TAG_ELEMENT_READER(XElement xE)
        {
            if (MODManager.TAG_ELEMENT_READER.AddNewElement(xE))
            {
                try
                {
                    RemoveTreeItem(xE.Name.LocalName);
                }
                catch (Exception ex)
                {
                    SHARED_FUNCTIONS.TraceMessage(ex.Message, "AddNewElementTo_TAG_ELEMENT_READER");
                }
                Label_Status.Content = "OK";
                return true;
            }
            else
            {
                Label_Status.Content = "ERROR";
            }
            return false;
        }

        private void RemoveTreeItem(string _name)
        {
            // Only top-level nodes are searched, and only the first with that TagName is removed.
            // Continuing the foreach after Remove would throw, because the collection has changed.
            foreach (TagTreeViewItem TItem in TreeView_ForSave.Items)
            {
                if (TItem.LocalHeader.TagName == _name)
                {
                    TreeView_ForSave.Items.Remove(TItem);
                    break;
                }
            }
        }

        /// <summary>
        /// Opens the duplicate dialog with the existing and the new element. Each handler reports
        /// success by closing the dialog through AddTagDialog_Cancle, which resumes Button_Click.
        /// </summary>
        private async void ShowDialog(XElement _ExistingText, XElement _AddText)
        {
            AddTagCustomDialog = new CustomDialog() { Background = new SolidColorBrush(Color.FromRgb(143, 143, 143)) };
            DIALOG_Dublicate_Found DIALOG_Dublicate_Found = new DIALOG_Dublicate_Found()
            {
                ReplaceDoc = _ExistingText,
                AddDoc = _AddText
            };
            DIALOG_Dublicate_Found.Merge += AddTagDialog_Merge;
            DIALOG_Dublicate_Found.Add += AddTagDialog_Add;
            DIALOG_Dublicate_Found.Replace += AddTagDialog_Replace;
            DIALOG_Dublicate_Found.Cancle += AddTagDialog_Cancle;
            AddTagCustomDialog.Content = DIALOG_Dublicate_Found;
            await MahApps.Metro.Controls.Dialogs.DialogManager.ShowMetroDialogAsync(GLOBAL.MainWindow_, AddTagCustomDialog);
        }

        /// <summary>
        /// Merge and Replace remove the tree node themselves, while Add relies on
        /// AddNewElementTo_TAG_ELEMENT_READER for that. On failure the dialog stays open with an
        /// error text, so the user can pick again.
        /// </summary>
        private void AddTagDialog_Merge(TagDialogEventArgs arg)
        {
            if (MODManager.TAG_ELEMENT_READER.MergeXElement(arg.DIALOG_Dublicate.AddDoc))
            {
                RemoveTreeItem(arg.DIALOG_Dublicate.AddDoc.Name.LocalName);
                AddTagDialog_Cancle(null);
            }
            else
            {
                arg.DIALOG_Dublicate.ERROR = Properties.Resources.ERROR + "!";
            }
        }

        private void AddTagDialog_Add(TagDialogEventArgs arg)
        {
            if (AddNewElementTo_TAG_ELEMENT_READER(arg.DIALOG_Dublicate.AddDoc))
            {
                AddTagDialog_Cancle(null);
            }
            else
            {
                arg.DIALOG_Dublicate.ERROR = Properties.Resources.ERROR + "!";
            }
        }

        private void AddTagDialog_Replace(TagDialogEventArgs arg)
        {
            if (MODManager.TAG_ELEMENT_READER.ReplaceDublicate(arg.DIALOG_Dublicate.AddDoc))
            {
                RemoveTreeItem(arg.DIALOG_Dublicate.AddDoc.Name.LocalName);
                AddTagDialog_Cancle(null);
            }
            else
            {
                arg.DIALOG_Dublicate.ERROR = Properties.Resources.ERROR + "!";
            }
        }

        /// <summary>
        /// Also serves as the dialog's cancel action. Hiding the dialog and calling Button_Click
        /// again moves on to the next pending element, because the current one was already removed
        /// from CreateXml.
        /// </summary>
        private async void AddTagDialog_Cancle(TagDialogEventArgs arg)
        {
            SHARED_FUNCTIONS.HideMessage(GLOBAL.MainWindow_, AddTagCustomDialog);
            // Waits 10 ms after hiding before Button_Click runs, which may open the next dialog.
            await Task.Delay(10);
            Button_Click(null, null);
        }

        /// <summary>
        /// Clears the tree and the preview; the empty text disables the add button through
        /// TextChanged.
        /// </summary>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            TreeView_ForSave.Items.Clear();
            TextBox_CreateCode.Text = "";
        }
    }
}
