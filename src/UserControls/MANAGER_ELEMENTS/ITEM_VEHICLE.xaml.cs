/*
 * Shows one vehicle modification's store data (title, price, daily upkeep, brand, category,
 * functions and image) as a WPF list entry, and lets the user switch it between read and edit
 * modes. The constructor links the control and its modification in both directions. It then fills
 * the fields from the modification's editor, or shows an error text when that editor is null. The
 * edit button toggles modes and creates a MoreEditManager on its first click; leaving edit mode
 * saves the fields and the manager's document to disk. Deleting goes through a confirmation dialog
 * and drops the control from the window's list when the modification reports success.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Media;
using MODManager_v3.UserControls.Categories;
using MODManager_v3.UserControls.Dialogs;
using MODManager_v3.UserControls.Functions;
using MahApps.Metro.Controls.Dialogs;
using System.Windows;
using MODManager_v3.UserControls.Brend.ComboBox;
using System.Windows.Controls;
using System.Windows.Input;

namespace MODManager_v3.UserControls.MANAGER_ELEMENTS
{
    /// <summary>
    /// Interaktionslogik für ITEM_VEHICLE.xaml
    /// </summary>
    public partial class ITEM_VEHICLE : UserControl
    {
        /// <summary>
        /// The modification this entry shows; the constructor points its ITEM_VEHICLE back at this
        /// control, and unloading clears that link.
        /// </summary>
        private MOD_MANAGER.MOD_DATA.MODIFICATION MODIFICATION { get; set; }
        /// <summary>
        /// Owning window. It supplies the title setter, brand editor, localization list, mod data
        /// and the list panel holding this control. It is set to null on unload.
        /// </summary>
        private WINDOW_MODIFICATION WINDOW_MODIFICATION { get; set; }

        // NEW STYLE MODEDIT
        private MoreEditManager GetMoreEditManager { get; set; }

        /// <summary>
        /// Backing field for EDITMode. Writing it through that property keeps the enabled state of
        /// the child controls in step with the mode.
        /// </summary>
        private TYPE.EditMode EditMode;

        /// <summary>
        /// Raw name as stored in the mod data, while TextBox_Title usually shows the text
        /// TITLE_SETTER derives from it. SaveData writes this value, not the displayed one.
        /// </summary>
        public string NameTitleTag { get; set; } = "";

        /// <summary>
        /// A single dialog instance is reused for every delete prompt; only its Content is replaced
        /// per click.
        /// </summary>
        private MahApps.Metro.Controls.Dialogs.CustomDialog DeleteCustomDialog = new MahApps.Metro.Controls.Dialogs.CustomDialog
        {
            Background = new SolidColorBrush(Color.FromRgb(201, 155, 155))
        };

        public ITEM_VEHICLE(MOD_MANAGER.MOD_DATA.MODIFICATION MODIFICATION_, WINDOW_MODIFICATION WINDOW_MODIFICATION_)
        {
            InitializeComponent();

            // The extra-edit expander stays hidden until the user enters edit mode.
            Expander_MoreEdit.Visibility = Visibility.Collapsed;

            MODIFICATION = MODIFICATION_;
            WINDOW_MODIFICATION = WINDOW_MODIFICATION_;
            MODIFICATION.ITEM_VEHICLE = this;

            // A null editor means the modification's data could not be read, so the error view is
            // shown instead of the fields.
            if (MODIFICATION.MODEDITOR_ != null)
            {
                SetData();
            }
            else
            {
                ErrorLoad();
            }
        }

        /// <summary>
        /// Builds the error text from the byte-read exception plus the first and last XML exception
        /// messages. With a single XML message, that message appears twice. If gathering fails, the
        /// exception is logged and whatever text was collected is still shown.
        /// </summary>
        private void ErrorLoad()
        {
            string errorText = "ERROR READ ;(";
            try
            {
                TextBox_Title.Text = MODIFICATION.XmlFile;

                if (MODIFICATION.ResultGetByteModDesc != null && MODIFICATION.ResultGetByteModDesc.Exception != null)
                {
                    errorText += Environment.NewLine + MODIFICATION.ResultGetByteModDesc.Exception.Message;
                }
                if (MODIFICATION.XML_Document_ != null && MODIFICATION.XML_Document_.ListXmlExceptionMessage.Count > 0)
                {
                    errorText += Environment.NewLine + MODIFICATION.XML_Document_.ListXmlExceptionMessage[0]
                                + Environment.NewLine + MODIFICATION.XML_Document_.ListXmlExceptionMessage[MODIFICATION.XML_Document_.ListXmlExceptionMessage.Count - 1];
                }
            }
            catch (Exception e)
            {
                GLOBAL.Logger_.Error(e.Message);
            }

            TextBox_Error.Text = errorText;
            TextBox_Error.Visibility = Visibility.Visible;
            // Hiding the edit button prevents an edit session on data that failed to load.
            Panel_Button_Edit.Visibility = Visibility.Collapsed;
        }

        private void SetData()
        {
            this.NameTitle = MODIFICATION.MODEDITOR_.SetGet_Name;
            this.Price = MODIFICATION.MODEDITOR_.SetGet_Price;
            this.DailyUpkeep = MODIFICATION.MODEDITOR_.SetGet_DailyUpkeep;
            this.Brend = MODIFICATION.MODEDITOR_.SetGet_Brand;
            this.Category = MODIFICATION.MODEDITOR_.GetSet_Category;
            this.Functions = MODIFICATION.MODEDITOR_.GetSet_Functions;
            this.NameImage = MODIFICATION.MODEDITOR_.SetGet_Image;
        }

        /// <summary>
        /// The getter reads the first child of DockPanel_Image and yields null if that child is not
        /// an ImageElement. The setter appends rather than replaces.
        /// </summary>
        private ImageElement ImageElement
        {
            get { return DockPanel_Image.Children[0] as ImageElement; }
            set
            {
                DockPanel_Image.Children.Add(value);
            }
        }

        public string NameImage {
            get
            {
                return this.ImageElement.NameImage;
            }
            set
            {
                // Each assignment builds a new ImageElement from the window's mod data and the
                // given image name.
                this.ImageElement = new ImageElement(this.WINDOW_MODIFICATION.FAST_LOAD_.MOD_DATA, value);
            }
        }
        public string NameTitle
        {
            get { return TextBox_Title.Text; }
            // Setting stores the raw name in NameTitleTag and displays the title mapped by
            // TITLE_SETTER, e.g. typed text goes into the tag and its mapped form into the box.
            set
            {
                this.NameTitleTag = value;
                this.TextBox_Title.Text = this.WINDOW_MODIFICATION.TITLE_SETTER.Get_TITLE(value);
            }
        }
        public double Price
        {
            get { return (Double)TextBox_BindingTextBox.Value; }
            set
            {
                TextBox_BindingTextBox.Value = value;
            }
        }
        public double DailyUpkeep
        {
            get { return (Double)TextBox_dailyUpkeep.Value; }
            set
            {
                TextBox_dailyUpkeep.Value = value;
            }
        }
        public string Brend
        {
            get { return UC_Brend_ComboBox_UC_1.GetBrend(); }
            set { UC_Brend_ComboBox_UC_1.Create(value, this.WINDOW_MODIFICATION.UC_BrendEditor); }
        }
        public string Category
        {
            get { return UC_CategoryComboBox_1.GetCategory(); }
            set { UC_CategoryComboBox_1.Create(value); }
        }
        public UC_Category_Item UC_Category_Item_
        {
            get { return UC_CategoryComboBox_1.GetCategoryASUC_Category_Item(); }
        }
        public List<string> Functions
        {
            get { return UC_FunctionsComboBox_1.Save(); }
            set
            {
                UC_FunctionsComboBox_1.CreateList(value, this.WINDOW_MODIFICATION.LOCAL_L10N_.LIST_L10N);
            }
        }

        /// <summary>
        /// The Read mode disables the three text boxes, and every other mode enables them. The mode
        /// is also handed to the image and the three combo boxes, which apply it themselves.
        /// </summary>
        private TYPE.EditMode EDITMode
        {
            get { return this.EditMode; }
            set
            {
                this.EditMode = value;

                Boolean IsEnabled = false;
                switch (value)
                {
                    case TYPE.EditMode.Read:
                        {
                            IsEnabled = false;
                            break;
                        }
                    default:
                        {
                            IsEnabled = true;
                            break;
                        }
                }
                this.ImageElement.EDITMode = value;

                TextBox_Title.IsEnabled = IsEnabled;
                TextBox_BindingTextBox.IsEnabled = IsEnabled;
                TextBox_dailyUpkeep.IsEnabled = IsEnabled;

                UC_Brend_ComboBox_UC_1.EDITmode = value;
                UC_CategoryComboBox_1.EDITmode = value;
                UC_FunctionsComboBox_1.EDITmode = value;
            }
        }

        /// <summary>
        /// The manager is built on the first click from the modification's XML document and kept
        /// for later sessions. From Read, the click enters Edit and turns the icon into a save
        /// symbol. From any other mode, it returns to Read first and then saves, so the view is
        /// read-only even when the save fails.
        /// </summary>
        private void Panel_Button_Edit_Click(object sender, RoutedEventArgs e)
        {
            if (this.GetMoreEditManager == null)
            {
                this.GetMoreEditManager = new MoreEditManager(this.MODIFICATION.XML_Document_, this.WINDOW_MODIFICATION, this);
            }

            switch (EDITMode)
            {
                case TYPE.EditMode.Read:
                    {
                        this.EDITMode = TYPE.EditMode.Edit;
                        Path_Save.Data = Application.Current.FindResource("saveStyle0") as Geometry;

                        Expander_MoreEdit.Visibility = Visibility.Visible;
                        Panel_Button_CancleEdit.Visibility = Visibility.Visible;
                        break;
                    }
                default:
                    {
                        SetRead();
                        Save();
                        break;
                    }
            }
        }
        private void SetRead()
        {
            this.EDITMode = TYPE.EditMode.Read;
            Path_Save.Data = Application.Current.FindResource("editStyle0") as Geometry;
            Expander_MoreEdit.Visibility = Visibility.Collapsed;
            Expander_MoreEdit.IsExpanded = false;
            Panel_Button_CancleEdit.Visibility = Visibility.Collapsed;
        }
        /// <summary>
        /// The cancel button only becomes visible after an edit click has created the manager, so
        /// it is not null here. Cancelling resets the manager and returns to Read without saving.
        /// </summary>
        private void Panel_Button_CancleEdit_Click(object sender, RoutedEventArgs e)
        {
            this.GetMoreEditManager.CancleEdit();
            SetRead();
        }

        /// <summary>
        /// The short await yields so the loading panel can render before the manager is built. An
        /// empty DockPanel_MoreEdit marks the first expansion: the manager is added and reads its
        /// edit document. Later expansions only refresh it. Errors are logged.
        /// </summary>
        private async void Expander_Expanded(object sender, RoutedEventArgs e)
        {
            try
            {
                StackPanel_LoadingMore.Visibility = Visibility.Visible;
                await System.Threading.Tasks.Task.Delay(4);
                
                if (this.DockPanel_MoreEdit.Children.Count == 0)
                {
                    this.DockPanel_MoreEdit.Children.Add(this.GetMoreEditManager);
                    this.GetMoreEditManager.ReadDocument(this.GetMoreEditManager.EditDocument.Document);
                }
                else
                    GetMoreEditManager.REFRESH();
            }
            catch(Exception ex)
            {
                GLOBAL.Logger_.Error(ex.Message);
            }
        }

        private void Panel_Button_Delete_Click(object sender, RoutedEventArgs e)
        {
            // The prompt only opens while the list holds more than one entry, so the last
            // remaining entry cannot be deleted from here.
            if (this.WINDOW_MODIFICATION.StackPanel_ListModifications.Children.Count > 1)
            {
                DeleteDialog DelDialog = new DeleteDialog
                {
                    DeleteFile = this.MODIFICATION.XmlFile
                };
                // Handlers are attached to a fresh dialog on each click; both handlers close the
                // shared dialog.
                DelDialog.DeleteResultOK += DelDialog_Delete;
                DelDialog.DeleteResultCancle += DelDialog_DeleteResultCancle;
                this.DeleteCustomDialog.Content = DelDialog;

                SHARED_FUNCTIONS.ShowMessage(this.WINDOW_MODIFICATION, DeleteCustomDialog);
            }
        }
        private void DelDialog_DeleteResultCancle(DeleteDialog.DeleteResultCancleEventArgs arg)
        {
            SHARED_FUNCTIONS.HideMessage(this.WINDOW_MODIFICATION, DeleteCustomDialog);
        }
        private void DelDialog_Delete(DeleteDialog.DeleteItemEventArgs arg)
        {
            SHARED_FUNCTIONS.HideMessage(this.WINDOW_MODIFICATION, DeleteCustomDialog);
            this.DeleteStoreItem();
        }

        /// <summary>
        /// The control leaves the window's list only when RemoveStoreItem returns true.
        /// </summary>
        public void DeleteStoreItem()
        {
            if (this.MODIFICATION.RemoveStoreItem() == true)
            {
                this.WINDOW_MODIFICATION.StackPanel_ListModifications.Children.Remove(this);
            }
        }

        /// <summary>
        /// SaveData fills a new editor wrapping the manager's edit document; the document is then
        /// written using the mod type, mod path and this file name. On success, the modification's
        /// editor is refreshed and a selected category item is applied. A false result or an
        /// exception (which is logged) shows "Error" instead of clearing the label.
        /// </summary>
        public void Save()
        {
            try
            {
                SaveData(new XML_WORKER.MODEDITOR(GetMoreEditManager.EditDocument));
                if (this.MODIFICATION.XML_Document_.Save_Document(this.WINDOW_MODIFICATION.FAST_LOAD_.MOD_DATA.ModTYPE,
                    this.WINDOW_MODIFICATION.FAST_LOAD_.MOD_DATA.ModPath, this.MODIFICATION.XmlFile, this.GetMoreEditManager.EditDocument.Document))
                {
                    // A copy, so later edits don't reach the saved state that "Cancel" goes back to.
                    this.MODIFICATION.XML_Document_.Document = new System.Xml.Linq.XDocument(this.GetMoreEditManager.EditDocument.Document);

                    this.MODIFICATION.MODEDITOR_.SaveNew(this.MODIFICATION.XML_Document_);

                    if (UC_Category_Item_ != null)
                    {
                        this.MODIFICATION.ChangeCategory(UC_Category_Item_);
                    }

                    Label_SaveStatus.Content = "";
                }
                else
                {
                    Label_SaveStatus.Content = "Error";
                }
            }
            catch (Exception e)
            {
                GLOBAL.Logger_.Error(e.Message);
                Label_SaveStatus.Content = "Error";
            }
        }

        /// <summary>
        /// Copies the current field values into the given editor. The category is written only when
        /// one is selected, so a null selection keeps the document's previous category.
        /// </summary>
        private void SaveData(XML_WORKER.MODEDITOR _MODEDITOR)
        {
            _MODEDITOR.SetGet_Name = this.NameTitleTag;
            _MODEDITOR.SetGet_Price = (Double)TextBox_BindingTextBox.Value;
            _MODEDITOR.SetGet_DailyUpkeep = (Double)TextBox_dailyUpkeep.Value;
            _MODEDITOR.SetGet_Brand = this.Brend;
            if (this.Category != null)
                _MODEDITOR.GetSet_Category = this.Category;
            _MODEDITOR.GetSet_Functions = this.Functions;
            _MODEDITOR.SetGet_Image = this.NameImage;
        }
        /// <summary>
        /// Closes the image window if it is open; the result is true in every case.
        /// </summary>
        public bool Remove()
        {
            if (this.ImageElement.GET_MOD_IMAGE__WINDOW != null)
            {
                this.ImageElement.GET_MOD_IMAGE__WINDOW.Close();
            }

            return true;
        }

        /// <summary>
        /// While focused, the box shows the raw name for editing. On losing focus, the NameTitle
        /// setter stores the typed text as the new raw name and shows its mapped title again.
        /// </summary>
        private void TextBox_Title_GotFocus(object sender, RoutedEventArgs e)
        {
            this.TextBox_Title.Text = this.NameTitleTag;
        }
        private void TextBox_Title_LostFocus(object sender, RoutedEventArgs e)
        {
            this.NameTitle = TextBox_Title.Text;
        }
        /// <summary>
        /// Hover highlight and normal background both come from the brush resources.
        /// </summary>
        private void UserControl_MouseEnter(object sender, MouseEventArgs e)
        {
            this.Background = this.FindResource("BrushMouseEnter") as SolidColorBrush;
        }
        private void UserControl_MouseLeave(object sender, MouseEventArgs e)
        {
            this.Background = this.FindResource("BrushNormal") as SolidColorBrush;
        }

        /// <summary>
        /// Dropping both references on unload breaks the link between modification, control and
        /// window. Any exception is traced rather than raised.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                this.MODIFICATION.ITEM_VEHICLE = null;
                this.WINDOW_MODIFICATION = null;
            }
            catch (Exception ex)
            {
                SHARED_FUNCTIONS.TraceMessage(ex.Message, "UserControl_Unloaded");
            }
        }
    }
}
