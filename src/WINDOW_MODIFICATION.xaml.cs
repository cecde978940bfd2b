/*
 * Shows one mod in a window and lets the user view, edit, save, copy, move, pack, unpack, delete
 * or open it. When the window loads it restores its saved bounds. Load then fills the text boxes
 * from FAST_LOAD_ and starts GetOthersData on a worker thread, which reads the slower data and
 * hands the UI work back to the dispatcher. The edit button toggles EditMode, which passes the
 * mode to the child editors and the text boxes; the second press gathers categories, brands and
 * localisation and calls Save. Closing the window saves its bounds and detaches it from the mod's
 * list entry.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using MahApps.Metro.Controls;
using MODManager_v3.INSTALLER.Installers;
using MODManager_v3.Properties;
using MODManager_v3.UserControls;
using MODManager_v3.UserControls.Categories.CreateCategory;
using MODManager_v3.UserControls.Controls;
using static MODManager_v3.UserControls.Dialogs.DeleteDialog;
using MODManager_v3.UserControls.l10n;
using MODManager_v3.UserControls.MANAGER_ELEMENTS;
using static MODManager_v3.MOD_MANAGER.MOD_DATA;
using static MODManager_v3.XML_WORKER.MODDESC;
using FAST_LOAD = MODManager_v3.MOD_MANAGER.MOD_DATA.FAST_LOAD;

namespace MODManager_v3
{
    public partial class WINDOW_MODIFICATION
    {
        /// <summary>
        /// Source of the mod being shown, and it must be assigned before Loaded fires. Load reads
        /// it inside a try, so a null value only ends up as a logged error and an empty window.
        /// </summary>
        public FAST_LOAD FAST_LOAD_ { get; set; }

        private TYPE.Modification Identification
        {
            set
            {
                switch (value)
                {
                    case TYPE.Modification.MOD:
                        break;
                }
            }
        }
        /// <summary>
        /// Localisation data copied from the mod in Load; Get_L10n adds an editor only when this is
        /// not null.
        /// </summary>
        public L10N.LOCAL_L10N LOCAL_L10N_ { get; set; }
        public TITLE_SETTER TITLE_SETTER { get; set; }

        public WINDOW_MODIFICATION()
        {
            InitializeComponent();
            // The site link and its title panel start hidden, and EditMode shows them only in Edit
            // mode.
            StaskPanel_SiteTitle.Visibility = TextBox_SiteLink.Visibility = Visibility.Collapsed;
        }

        private void MetroWindow_ContentRendered(object sender, EventArgs e)
        {
        }

        private void Load()
        {
            try
            {
                // Only a mod that loaded well gets its fields, image and extra data. Otherwise the
                // description box is used to show why loading failed.
                if (FAST_LOAD_.StatusLoad == StatusLoadMod.Good)
                {
                    LOCAL_L10N_ = FAST_LOAD_.MOD_DATA.LOCAL_L10N_;
                    TITLE_SETTER = FAST_LOAD_.MOD_DATA.TITLE_SETTER;
                    // The image element goes in as the first child of DockPanel_Image, where the
                    // ImageElement property reads it back, so SetFast and EditMode depend on this
                    // line running first.
                    DockPanel_Image.Children.Add(new ImageElement(FAST_LOAD_.MOD_DATA));
                    Identification = FAST_LOAD_.MOD_DATA.Identificator;

                    SetFast();
                    SetButtonEnable(FAST_LOAD_.MOD_DATA.ModTYPE);

                    var descVersion_ = FAST_LOAD_.DescVersion;
                    try
                    {
                        // Convert.ToInt32 throws on text that is not a number, and the catch below
                        // shows that in Label_NotCorectDesc. A value of 999 or more shows the
                        // update label and skips the worker, so the extra fields, editors and item
                        // list stay empty.
                        if (Convert.ToInt32(descVersion_) >= 999)
                        {
                            Label_pleaseUpdate.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            // The slower reads run off the UI thread; GetOthersData passes its
                            // results back through the dispatcher.
                            new Thread(GetOthersData).Start();
                        }
                    }
                    catch (Exception error)
                    {
                        Label_NotCorectDesc.Content = "BAD 'descVersion' =" + descVersion_ ;
                        Label_NotCorectDesc.Visibility = Visibility.Visible;
                        GLOBAL.Logger_.Error("BAD 'descVersion' =" + descVersion_ + Environment.NewLine +  error.Message);
                    }
                }
                else
                {
                    // Both the result and its exception are checked for null; if either is
                    // missing, the description keeps the text SetFast would otherwise have set.
                    // When the XML parser also recorded errors, only the first message is
                    // appended, on a new line.
                    if (FAST_LOAD_.MOD_DATA.ResultGetByteModDesc != null &&
                        FAST_LOAD_.MOD_DATA.ResultGetByteModDesc.Exception != null)
                    {
                        Description = FAST_LOAD_.MOD_DATA.ResultGetByteModDesc.Exception.Message;
                        if (FAST_LOAD_.MOD_DATA.XML_Document_ != null && FAST_LOAD_.MOD_DATA.XML_Document_.ErrorFound)
                        {
                            if (FAST_LOAD_.MOD_DATA.XML_Document_.ListXmlExceptionMessage.Count > 0)
                            {
                                Description = Description + Environment.NewLine +
                                              FAST_LOAD_.MOD_DATA.XML_Document_.ListXmlExceptionMessage.First();
                            }
                        }
                    }
                }
            }
            catch (Exception error)
            {
                // Any failure in the steps above, including a null FAST_LOAD_, is only logged, and
                // the window stays open with whatever was filled so far.
                GLOBAL.Logger_.Error(error.Message);
            }
        }

        private void SetFast()
        {
            // Cleaner clears the toggle's IsChecked binding when the window closes, so the window
            // does not stay attached to the mod.
            FAST_LOAD_.Binding(ToggleSwitchButton_Activity);
            TitleSet = FAST_LOAD_.Title;
            Version = FAST_LOAD_.Version;
            Avtor = FAST_LOAD_.Avtor;
            Description = FAST_LOAD_.Description;

            // Needs the image element added in Load, since ImageElement reads the first child of
            // DockPanel_Image.
            ImageElement.ImageLogo = FAST_LOAD_.Image;
        }

        /// <summary>
        /// These text properties read and write their text boxes directly, so Save picks up
        /// whatever the user typed.
        /// </summary>
        public string TitleSet
        {
            get { return TextBox_Title.Text; }
            set { TextBox_Title.Text = value; }
        }

        public string Version
        {
            get { return TextBox_Version.Text; }
            set { TextBox_Version.Text = value; }
        }

        public string Avtor
        {
            get { return TextBox_Avtor.Text; }
            set { TextBox_Avtor.Text = value; }
        }

        public string Multiplayer
        {
            get { return TextBox_Multiplayer.Text; }
            set { TextBox_Multiplayer.Text = value; }
        }

        public string FileName
        {
            get { return TextBox_FileName.Text; }
            set { TextBox_FileName.Text = value; }
        }

        public string Size
        {
            get { return TextBox_FileSize.Text; }
            set { TextBox_FileSize.Text = value; }
        }

        /// <summary>
        /// Array order is link, then name. The setter needs at least two elements and throws
        /// IndexOutOfRangeException on a shorter array.
        /// </summary>
        public string[] Site
        {
            get { return new[] { TextBox_SiteLink.Text, TextBox_SiteName.Text }; }
            set
            {
                TextBox_SiteLink.Text = value[0];
                TextBox_SiteName.Text = value[1];
            }
        }

        public string Description
        {
            get { return TextBox_Description.Text; }
            set { TextBox_Description.Text = value; }
        }


        /// <summary>
        /// ZIP mods can only be unpacked and every other type can only be packed.
        /// ZIP_Installer_popup_ZipInstallComplite applies the same rule after a conversion.
        /// </summary>
        private void SetButtonEnable(TYPE.ModTYPE ModTYPE)
        {
            switch (ModTYPE)
            {
                case TYPE.ModTYPE.ZIP:
                    Panel_Button_UnZip.IsEnabled = true;
                    Panel_Button_ToZip.IsEnabled = false;
                    break;
                default:
                    Panel_Button_UnZip.IsEnabled = false;
                    Panel_Button_ToZip.IsEnabled = true;
                    break;
            }
        }

        public ImageSource BrendImage
        {
            set { Image_Brend.Source = value; }
        }

        /// <summary>
        /// Returns null when the first child is not an ImageElement and throws when the panel is
        /// empty, so it must not be used before Load has added one.
        /// </summary>
        private ImageElement ImageElement
        {
            get { return DockPanel_Image.Children[0] as ImageElement; }
        }

        /// <summary>
        /// Runs on a worker thread. The mod description, file size and brand images are read here,
        /// and only the gathered values cross into the dispatcher call, where the controls are
        /// touched.
        /// </summary>
        private void GetOthersData()
        {
            string multiplayer = FAST_LOAD_.MOD_DATA.MODDESC_.GetSet_Multiplayer;
            string fileName = Path.GetFileName(FAST_LOAD_.MOD_DATA.ModPath);
            string size = FILE_WORKER.GetSizeMod(FAST_LOAD_.MOD_DATA.ModTYPE, FAST_LOAD_.MOD_DATA.ModPath).ToString();
            string[] site = FAST_LOAD_.MOD_DATA.MODDESC_.SetGet_Site;
            var listBrend = FAST_LOAD_.MOD_DATA.MODDESC_.SetGet_Brends;
            // GetBitmapImage is called on each brand here, off the UI thread, before the brand
            // editor receives the list.
            GetBrendsImages(listBrend);

            // Categories are read only for Farming Simulator 2017. For other versions the list
            // stays null and no category manager is created.
            List<SHARED_FUNCTIONS.NewCategory> listCategory = null;
            if (GLOBAL.GAME_VERSION == GLOBAL.GameVersion.FarmingSimulator2017)
            {
                listCategory = FAST_LOAD_.MOD_DATA.MODDESC_.GetSet_NewCategory;
            }

            // Dispatcher.Invoke blocks the worker until the UI thread has run this block, so the
            // worker ends only after the editors are added.
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(() =>
            {
                Multiplayer = multiplayer;
                FileName = fileName;
                Size = size;
                Site = site;

                ImageElement.LoadImage(FAST_LOAD_.IconName);

                if (GLOBAL.GAME_VERSION == GLOBAL.GameVersion.FarmingSimulator2017 && listCategory != null)
                {
                    // The category manager, brand editor and localisation editor are added to
                    // DockPanel_Others in that order. Each property stays null when its editor is
                    // not created, and EditMode and the save path check for that.
                    CategoryManager = new CategoryManager(this);
                    DockPanel_Others.Children.Add(CategoryManager);
                    CategoryManager.LoadNewCategory(listCategory);
                }

                // The brand editor appears only for mods identified as MOD.
                if (FAST_LOAD_.MOD_DATA.Identificator == TYPE.Modification.MOD)
                {
                    UC_BrendEditor = new UC_BrendEditor(this);
                    UC_BrendEditor.SetBrends(listBrend);
                    DockPanel_Others.Children.Add(UC_BrendEditor);
                }

                Get_L10n();

                // LoadModifications is async void and is not awaited, so the item list keeps
                // filling after this block returns.
                LoadModifications();
            }));
        }

        public CategoryManager CategoryManager { get; set; }

        /// <summary>
        /// The list itself must not be null; null entries in it are skipped.
        /// </summary>
        private void GetBrendsImages(List<BRENDS> list)
        {
            foreach (var brends in list)
            {
                if (brends != null)
                {
                    brends.GetBitmapImage(FAST_LOAD_.MOD_DATA);
                }
            }
        }

        public UC_BrendEditor UC_BrendEditor { get; set; }
        public L10N_EDITOR L10N_EDITOR_ { get; set; }

        private void Get_L10n()
        {
            if (LOCAL_L10N_ != null)
            {
                L10N_EDITOR_ = new L10N_EDITOR(LOCAL_L10N_, this);
                DockPanel_Others.Children.Add(L10N_EDITOR_);
            }
        }

        /// <summary>
        /// Adds one ITEM_VEHICLE per modification and awaits 30 ms before each one, handing control
        /// back to the dispatcher in between. With 20 modifications the list takes about 600 ms to
        /// fill.
        /// </summary>
        private async void LoadModifications()
        {
            foreach (var vehicle in FAST_LOAD_.MOD_DATA.ListModification)
            {
                await System.Threading.Tasks.Task.Delay(30);
                StackPanel_ListModifications.Children.Add(new ITEM_VEHICLE(vehicle, this));
            }
        }

        private TYPE.EditMode EditMode_;

        /// <summary>
        /// Setting the mode passes it to each editor that exists and to the image element, then
        /// enables or disables the text fields. The multiplayer, file name and size boxes are never
        /// touched here.
        /// </summary>
        private TYPE.EditMode EditMode
        {
            get { return EditMode_;}
            set
            {
                EditMode_ = value;
                if (L10N_EDITOR_ != null)
                {
                    L10N_EDITOR_.EditMODE = value;
                }
                if (UC_BrendEditor != null)
                {
                    UC_BrendEditor.EditMODE = value;
                }

                if (CategoryManager != null)
                {
                    CategoryManager.EditMODE = value;
                }

                // ImageElement is not null-checked, so the image element added in Load must exist.
                ImageElement.EDITMode = value;
                if (value == TYPE.EditMode.Edit)
                {
                    TextBox_Title.IsEnabled = true;
                    TextBox_Version.IsEnabled = true;
                    TextBox_Avtor.IsEnabled = TextBox_SiteLink.IsEnabled = true;
                    TextBox_SiteName.IsEnabled = true;

                    StaskPanel_SiteTitle.Visibility = TextBox_SiteLink.Visibility = Visibility.Visible;

                    TextBox_Description.IsEnabled = true;
                }
                else //Read
                {
                    // Read disables the same six boxes that Edit enables and hides the site link
                    // again.
                    TextBox_SiteName.IsEnabled =TextBox_Description.IsEnabled = TextBox_SiteLink.IsEnabled = TextBox_Avtor.IsEnabled = TextBox_Title.IsEnabled = TextBox_Version.IsEnabled = false;

                    StaskPanel_SiteTitle.Visibility = TextBox_SiteLink.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// One button toggles between the modes. In Read it enters Edit and shows the save icon; in
        /// any other mode it saves.
        /// </summary>
        private void Panel_Button_Edit_Click(object sender, RoutedEventArgs e)
        {
            switch (EditMode)
            {
                case TYPE.EditMode.Read:
                    EditMode = TYPE.EditMode.Edit;
                    Path_ButtonEdit.Data = System.Windows.Application.Current.FindResource("saveStyle0") as Geometry;
                    break;
                // Categories, brands and localisation are pushed into the mod data before Save
                // writes the file, so they are part of the same write. Category registration and
                // the switch back to read mode happen only after a successful save. On failure the
                // window stays in edit mode with the save icon.
                default: //Edit
                    if (GLOBAL.GAME_VERSION == GLOBAL.GameVersion.FarmingSimulator2017 && CategoryManager != null)
                    {
                        FAST_LOAD_.MOD_DATA.MODDESC_.GetSet_NewCategory = CategoryManager.SaveNewCategories();
                    }
                    if (UC_BrendEditor != null)
                    {
                        // Brands are rebuilt from the UC_Brend controls currently in the editor,
                        // in display order, so a removed control drops out of the saved list.
                        var brends = UC_BrendEditor.WrapPanel_Brends.Children.OfType<UC_Brend>()
                            .Select(brend => new BRENDS { Name = brend.NameBrend, Title = brend.Title, Image = brend.ImageName }).ToList();
                        // A mod without brands gets no empty <brands/>.
                        if (brends.Count > 0 || FAST_LOAD_.MOD_DATA.MODDESC_.Document.Root.Element("brands") != null)
                            FAST_LOAD_.MOD_DATA.MODDESC_.SetGet_Brends = brends;
                    }
                    L10N_EDITOR_?.Save();
                    if (Save())
                    {
                        if (GLOBAL.GAME_VERSION == GLOBAL.GameVersion.FarmingSimulator2017 && CategoryManager != null)
                        {
                            CategoryManager.RegistryAll();
                        }
                        EditMode = TYPE.EditMode.Read;
                        Path_ButtonEdit.Data = System.Windows.Application.Current.FindResource("editStyle0") as Geometry;
                    }
                    break;
            }
        }

        /// <summary>
        /// Copies the text boxes, image name and site into FAST_LOAD_, then writes modDesc through
        /// Save_ModDesc. The mod's list entry is updated only after a true result, so after a
        /// failed write the list shows the old values while FAST_LOAD_ already holds the new ones.
        /// </summary>
        private bool Save()
        {
            FAST_LOAD_.Title = TitleSet;
            FAST_LOAD_.Version = Version;
            FAST_LOAD_.Avtor = Avtor;
            FAST_LOAD_.Description = Description;
            FAST_LOAD_.IconName = ImageElement.NameImage;
            // Built from the text boxes in link, name order, as the Site property does.
            FAST_LOAD_.Site = new[] {TextBox_SiteLink.Text, TextBox_SiteName.Text};

            var result = FAST_LOAD_.MOD_DATA.MODDESC_.XML_Document_class.Save_ModDesc(FAST_LOAD_.MOD_DATA.ModTYPE, FAST_LOAD_.MOD_DATA.ModPath);

            if (result)
            {
                // The logo is taken from the image element only on success, so FAST_LOAD_.Image
                // keeps the old picture when the write fails.
                FAST_LOAD_.MOD_DATA.UC_Mod_Data_Interface_.Logo = FAST_LOAD_.Image = ImageElement.ImageLogo;
                FAST_LOAD_.MOD_DATA.UC_Mod_Data_Interface_.Title = FAST_LOAD_.Title;
                FAST_LOAD_.MOD_DATA.UC_Mod_Data_Interface_.Version = FAST_LOAD_.Version;
                FAST_LOAD_.MOD_DATA.UC_Mod_Data_Interface_.Avtor = FAST_LOAD_.Avtor;
                FAST_LOAD_.MOD_DATA.UC_Mod_Data_Interface_.Description = FAST_LOAD_.Description;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Lets the user edit modDesc.xml in an outside program. A ZIP mod has the file extracted
        /// to the temp folder first, while a folder mod's file is opened in place. The handler
        /// blocks on WaitForExit until that program closes, then asks whether to write the file
        /// back.
        /// </summary>
        private void Panel_Button_EditWith_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                using var editorProcess = new Process();
                if (FAST_LOAD_.MOD_DATA.ModTYPE == TYPE.ModTYPE.ZIP)
                {
                    if (ZIP_WORKER.ZipFileExtract(FAST_LOAD_.MOD_DATA.ModPath, "modDesc.xml", Path.GetTempPath()))
                    {
                        editorProcess.StartInfo.FileName = (Path.GetTempPath() + @"\modDesc.xml");
                    }
                    else
                    {
                        // A failed extraction ends here without starting an editor.
                        MessageBox.Show(@"ERROR! Read Log file!");
                        return;
                    }
                }
                else
                {
                    editorProcess.StartInfo.FileName = (FAST_LOAD_.MOD_DATA.ModPath + @"\modDesc.xml");
                }
                MessageBox.Show(Properties.Resources.EDITOR_MESSAGE);
                editorProcess.Start();
                editorProcess.WaitForExit();

                if (editorProcess.HasExited)
                {
                    if (
                        MessageBox.Show(
                            Properties.Resources.OVERWRITE_FILE_IN_ARCHIVE,
                            Properties.Resources.EDITING, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {
                        // NewDialog_DialogSendOk parses the edited file and, for a ZIP mod, writes
                        // it into the archive.
                        NewDialog_DialogSendOk();
                    }
                }
            }
            catch (Exception error)
            {
                GLOBAL.Logger_.Error(error.Message);
            }
        }

        private void NewDialog_DialogSendOk()
        {
            try
            {
                // The edited file is parsed first, so malformed XML throws here and the archive is
                // left untouched. A folder mod was edited in place and has nothing to write back.
                bool zip = FAST_LOAD_.MOD_DATA.ModTYPE == TYPE.ModTYPE.ZIP;
                string edited = zip ? Path.GetTempPath() + "modDesc.xml" : Path.Combine(FAST_LOAD_.MOD_DATA.ModPath, "modDesc.xml");
                var fileNewText = System.Xml.Linq.XDocument.Load(edited);
                if (!zip || ZIP_WORKER.ZipUpdate(FAST_LOAD_.MOD_DATA.ModPath, "modDesc.xml",
                    File.ReadAllText(edited)))
                {
                    // The in-memory document is replaced only after the archive write returned
                    // true, or at once for a folder mod.
                    FAST_LOAD_.MOD_DATA.MODDESC_.Document = fileNewText;
                    Close();
                    // Load adds the store items and the map or script entry again, so the old ones
                    // leave their categories first, and the new items read theirs.
                    foreach (var item in FAST_LOAD_.MOD_DATA.ListModification) item.Remove();
                    FAST_LOAD_.MOD_DATA.ListModification.Clear();
                    FAST_LOAD_.MOD_DATA.MAP_?.Remove();
                    FAST_LOAD_.MOD_DATA.SCRIPT_?.Remove();
                    FAST_LOAD_.MOD_DATA.Load();
                    foreach (var item in FAST_LOAD_.MOD_DATA.ListModification) item.ReadCategory();
                    FAST_LOAD_.MOD_DATA.UC_Mod_Data_Interface_.UserControl_UC_MouseLeftButtonUp(null, null);
                }
                else
                {
                    MessageBox.Show(@"ERROR! Read Log file!");
                }
            }
            catch (Exception error)
            {
                // Parse errors from XDocument.Load land here, so the archive and the in-memory
                // document stay unchanged.
                GLOBAL.Logger_.Error("Error Update! " + error.Message);
                MessageBox.Show(@"ERROR! Read Log file!");
            }
        }

        private void Panel_Button_Delete_Click(object sender, RoutedEventArgs e)
        {
            // The prompt names the window's own Title, not the mod title in TextBox_Title.
            if (
                MessageBox.Show(Properties.Resources.REMOVE,
                    Properties.Resources.DELETING + " " + Title + "?", MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.Yes)
            {
                DelDialog_Delete();
            }
        }

        private void DelDialog_DeleteResultCancle(DeleteResultCancleEventArgs arg)
        {
            SHARED_FUNCTIONS.HideMessage(this, DeleteCustomDialog);
        }

        private readonly MahApps.Metro.Controls.Dialogs.CustomDialog DeleteCustomDialog = new MahApps.Metro.Controls.Dialogs.CustomDialog();

        /// <summary>
        /// Removes the mod data first, then the vehicle items shown in this window, then closes.
        /// Button_Click also calls this after a successful move.
        /// </summary>
        private void DelDialog_Delete()
        {
            FAST_LOAD_.MOD_DATA.Remove();
            Delete();
            Close();
        }

        private void Panel_Button_ShowInDir_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Process.Start("explorer.exe", @"/select, " + FAST_LOAD_.MOD_DATA.ModPath);
            }
            catch (Exception error)
            {
                SHARED_FUNCTIONS.TraceMessage(error.Message, "Panel_Button_ShowInDir_Click");
            }
        }

        private void Panel_Button_OpenMod_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Process.Start(FAST_LOAD_.MOD_DATA.ModPath);
            }
            catch (Exception error)
            {
                SHARED_FUNCTIONS.TraceMessage(error.Message, "Panel_Button_OpenMod_Click");
            }
        }

        /// <summary>
        /// Calls Remove on each item in StackPanel_ListModifications. An exception stops the loop
        /// and is only traced, and the method returns true in every case.
        /// </summary>
        public bool Delete()
        {
            try
            {
                foreach (ITEM_VEHICLE item in StackPanel_ListModifications.Children)
                {
                    item.Remove();
                }
            }
            catch (Exception e)
            {
                SHARED_FUNCTIONS.TraceMessage(e.Message, "Delete");
            }

            return true;
        }

        // Set by Move: the popup's target then copies and, only if that worked, removes the mod.
        private bool MoveMod_;

        private void Panel_Button_Move_Click(object sender, RoutedEventArgs e)
        {
            // Copy resets MoveMod_ to false and opens the popup, so the flag has to be set after
            // that call.
            Panel_Button_Copy_Click(sender, e);
            MoveMod_ = true;
        }

        private void Panel_Button_Copy_Click(object sender, RoutedEventArgs e)
        {
            MoveMod_ = false;
            // Each open starts from a fresh list, shown, with the ring of the last copy hidden.
            StackPanel_CopyPopup.Children.Clear();
            ScrollViewer_popupCopy.Visibility = Visibility.Visible;
            ProgressRing_popupCopy.Visibility = Visibility.Collapsed;
            // Each quick-access folder except the current mods folder GLOBAL.ModPath_ becomes a
            // button whose Tag holds its directory.
            foreach (FAST_SET_ITEM item in GLOBAL.MainWindow_.FastPackDirectory_FastPackDirectory.WrapPanel_FastSet_CelectPath.Children)
            {
                if (item.Directory != GLOBAL.ModPath_)
                {
                    var copy = new Button()
                    {
                        Content = item.Title,
                        Tag = item.Directory
                    };
                    copy.Click += Button_Click;
                    StackPanel_CopyPopup.Children.Add(copy);
                }
            }
            Popup_Copy.IsOpen = true;
        }

        /// <summary>
        /// Shared click handler of the target buttons; the Tag of the clicked button is the target
        /// folder. The progress ring replaces the list during the copy, and the popup closes when
        /// the copy returns.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            ScrollViewer_popupCopy.Visibility = Visibility.Hidden;
            ProgressRing_popupCopy.Visibility = Visibility.Visible;

            bool copied;
            if (FAST_LOAD_.MOD_DATA.ModTYPE == TYPE.ModTYPE.DIRECTORY)
            {
                // A folder lands in the chosen folder under its own name, as a file does.
                copied = FILE_WORKER.CopyDir(FAST_LOAD_.MOD_DATA.ModPath, Path.Combine(((Button)sender).Tag as string, Path.GetFileName(FAST_LOAD_.MOD_DATA.ModPath)));
            }
            else
            {
                // A file mod is copied under its own name, so target folder Mods and mod file
                // Tractor.zip give Mods\Tractor.zip.
                copied = FILE_WORKER.FileCopy(FAST_LOAD_.MOD_DATA.ModPath,
                    ((Button) sender).Tag as string + "\\" + Path.GetFileName(FAST_LOAD_.MOD_DATA.ModPath));
            }
            Popup_Copy.IsOpen = false;
            // A move deletes the source only when the copy reported success.
            if (MoveMod_ && copied) DelDialog_Delete();
        }

        private void Panel_Button_UnZip_Click(object sender, RoutedEventArgs e)
        {
            // Unpacks into a folder named after the archive inside the mods folder, so Tractor.zip
            // becomes GLOBAL.ModPath_\Tractor. Tag keeps that path for the completion handler.
            Popup_ZipInstaller.IsOpen = true;
            var path_ = GLOBAL.ModPath_ + "\\" + (Path.GetFileNameWithoutExtension(FAST_LOAD_.MOD_DATA.ModPath));
            ZIP_Installer_popup.Tag = path_;
            ZIP_Installer_popup.ExtractZip(FAST_LOAD_.MOD_DATA.ModPath, path_);
        }


        private void Panel_Button_ToZip_Click(object sender, RoutedEventArgs e)
        {
            Popup_ZipInstaller.IsOpen = true;
            // For a folder, GetFileNameWithoutExtension drops anything after the last dot, so a
            // folder named "my.mod" gives "my.zip".
            var path_ = GLOBAL.ModPath_ + "\\" + (Path.GetFileNameWithoutExtension(FAST_LOAD_.MOD_DATA.ModPath)) + ".zip";
            // The target path is kept in Tag so ZIP_Installer_popup_ZipInstallComplite can point
            // the mod at it.
            ZIP_Installer_popup.Tag = path_;
            ZIP_Installer_popup.ToZip(FAST_LOAD_.MOD_DATA.ModPath, path_);
        }


        private void ZIP_Installer_popup_ZipErrorComplite_1(ZIP_Installer.CopyError_EventArgs arg)
        {
        }

        /// <summary>
        /// Runs when packing or unpacking finishes. The old form of the mod is deleted, and only if
        /// that succeeds does the mod take the new type and the Tag path and the buttons switch. If
        /// the delete fails, both copies remain and the window still points at the old one.
        /// </summary>
        private void ZIP_Installer_popup_ZipInstallComplite(ZIP_Installer.UnZipComplite_EventArgs arg)
        {
            Popup_ZipInstaller.IsOpen = false;

            if (FILE_WORKER.DeleteFile(FAST_LOAD_.MOD_DATA.ModPath, FAST_LOAD_.MOD_DATA.ModTYPE))
            {
                FAST_LOAD_.MOD_DATA.ModTYPE = arg.NewType;
                FAST_LOAD_.MOD_DATA.ModPath = ZIP_Installer_popup.Tag as string;

                //Buttons
                if (arg.NewType == TYPE.ModTYPE.ZIP)
                {
                    Panel_Button_UnZip.IsEnabled = true;
                    Panel_Button_ToZip.IsEnabled = false;
                }
                else
                {
                    Panel_Button_UnZip.IsEnabled = false;
                    Panel_Button_ToZip.IsEnabled = true;
                }
            }
        }

        #region EVENTS
        public class DeleteItemEventArgs : EventArgs
        {
            public DeleteItemEventArgs()
            {
            }

        }

        public delegate void Delete_EventHandler
            (DeleteItemEventArgs arg);

        public event Delete_EventHandler DeleteModification;


        #endregion

        /// <summary>
        /// Raises DeleteModification only when a handler is attached.
        /// </summary>
        private void DeleteItem()
        {

            if (DeleteModification == null)
            {
                return;
            }
            DeleteModification(new DeleteItemEventArgs());
        }

        private void StaskPanel_SiteTitle_MouseRightButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
        }

        private void TextBox_SiteName_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                var hyperlink = TextBox_SiteLink.Text.Trim();
                if (TextBox_SiteLink.Text != "")
                    if (hyperlink.Length >= 7)
                    {
                        if (String.CompareOrdinal(hyperlink.Substring(0, 7), "http://") != 0 &&
                            !hyperlink.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                        {
                            hyperlink = "http://" + hyperlink;
                        }
                    }
                    else
                    {
                        hyperlink = "http://" + hyperlink;
                    }

                try
                {
                    // A failed start is logged by this inner catch; the outer catch covers the
                    // string handling above.
                    Process.Start(hyperlink);
                }
                catch (Exception error)
                {
                    GLOBAL.Logger_.Error(error.Message);
                }
            }
            catch (Exception error)
            {
                GLOBAL.Logger_.Error(error.Message);
            }
        }

        /// <summary>
        /// Hands the mod data to the main window's editor and closes this window. If OpenRedactor
        /// throws, the window stays open and the error is logged.
        /// </summary>
        private void Panel_Button_OpenInRedactor_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                GLOBAL.MainWindow_.OpenRedactor(FAST_LOAD_.MOD_DATA);
                Close();
            }
            catch (Exception error)
            {
                GLOBAL.Logger_.Error(error.Message);
            }
        }

        /// <summary>
        /// Window bounds go to the shared settings MTop, MLeft, MWidth and MHeight, which
        /// MetroWindow_Loaded reads back, so each modification window opens where the last one
        /// closed.
        /// </summary>
        private void MetroWindow_Closing(object sender, CancelEventArgs e)
        {
            var settingS = Settings.Default;
            settingS.MTop = Top;
            settingS.MLeft = Left;
            settingS.MWidth = Width;
            settingS.MHeight = Height;
            settingS.Save();

            Cleaner();
        }

        /// <summary>
        /// Detaches the window from the mod: the IsChecked binding set up in SetFast is removed and
        /// the list entry's OPEN_WINDOW_MODIFICATION reference is cleared. A failure here is only
        /// traced.
        /// </summary>
        private void Cleaner()
        {
            try
            {
                System.Windows.Data.BindingOperations.ClearBinding(ToggleSwitchButton_Activity, System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty);
                FAST_LOAD_.MOD_DATA.UC_Mod_Data_Interface_.OPEN_WINDOW_MODIFICATION = null;
            }
            catch (Exception e)
            {
                SHARED_FUNCTIONS.TraceMessage(e.Message, "Cleaner");
            }
        }

        private void MetroWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Bounds are restored before Load, so the window has its saved size before the content
            // is filled.
            var settingS = Settings.Default;
            Top = settingS.MTop;
            Left = settingS.MLeft;
            Width = settingS.MWidth;
            Height = settingS.MHeight;

            Load();
        }
    }
}
