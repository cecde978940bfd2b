/*
 * Runs a window for picking a mod's logo image from the mod's own images, from another installed
 * mod, from the game folder, or by adding a DDS or PNG file to the mod. Each source is scanned on
 * its own thread started by StartLoad. CreateItems passes one ImageSetterItem per found image to
 * the UI thread and hides that source's progress ring when the scan ends. CelectItem applies a
 * picked item to the preview, ImageName and ImageIdentification. OK first copies an image picked
 * from another mod into this mod, then writes the logo and name into the caller's ReturnDataImage
 * and closes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using MahApps.Metro.Controls;
using Microsoft.Win32;

namespace MODManager_v3
{
    /// <summary>
    /// Логика взаимодействия для GET_MOD_IMAGE _WINDOW.xaml
    /// </summary>
    public partial class GET_MOD_IMAGE__WINDOW : MetroWindow
    {
        /// <summary>
        /// Set on the first click of the game-folder tab, so that folder is scanned at most once
        /// per window, even when no game folder is set.
        /// </summary>
        private bool loadEnd = false;

        /// <summary>
        /// The mod being edited: added files are written into it, and GetImageUpdate resolves
        /// preview names against it.
        /// </summary>
        private MOD_MANAGER.MOD_DATA MOD_DATA { get; set; }
        /// <summary>
        /// Holder owned by the caller; only Button_Ok_Click writes to it.
        /// </summary>
        private ReturnDataImage ReturnDataImage_ { get; set; }
        /// <summary>The mod the picture from another mod was picked from; OK copies from it.</summary>
        private MOD_MANAGER.MOD_DATA SourceMOD_DATA_ { get; set; }

        /// <summary>
        /// Only stores the inputs; scanning starts later in MetroWindow_ContentRendered.
        /// </summary>
        public GET_MOD_IMAGE__WINDOW(MOD_MANAGER.MOD_DATA MOD_DATA_, ReturnDataImage ReturnDataImage)
        {
            this.ReturnDataImage_ = ReturnDataImage;
            MOD_DATA = MOD_DATA_;
            InitializeComponent();
        }

        /// <summary>
        /// Records which source the current ImageName came from. It is assigned only at the end of
        /// a CelectItem call that did not throw, and OK checks it for OtherMod.
        /// </summary>
        public TYPE.ImageIdentification ImageIdentification { get; set; }

        /// <summary>
        /// If ImageName already holds a non-empty name, GetImageUpdate shows that image while this
        /// mod's scan runs.
        /// </summary>
        private void MetroWindow_ContentRendered(object sender, EventArgs e)
        {
            this.Label_NameMod.Content = MOD_DATA.FileName;
            CreateComboList();

            ProgressRing_ModImage.Visibility = Visibility.Visible;
            StartLoad(WrapPanel_ModImages, MOD_DATA, ProgressRing_ModImage, TYPE.ImageIdentification.CelectMod);
            GetImageUpdate();
        }

        public System.Windows.Media.ImageSource ImageLogo
        {
            get { return Image_Logo.Source; }
            // A null source clears the preview but leaves the previous width and height text in
            // place.
            set
            {
                Image_Logo.Source = value;
                if (value != null)
                    SetResolution();
            }
        }

        private void SetResolution()
        {
            try
            {
                // A bitmap shows its size in pixels, whatever its DPI. Convert.ToUInt32 rounds the
                // size and throws on negative or NaN values. That exception is caught and logged.
                var bitmap = ImageLogo as System.Windows.Media.Imaging.BitmapSource;
                TextBlock_Height.Text = Convert.ToUInt32(bitmap != null ? bitmap.PixelHeight : ImageLogo.Height).ToString();
                TextBlock_Width.Text = Convert.ToUInt32(bitmap != null ? bitmap.PixelWidth : ImageLogo.Width).ToString();
            }
            catch (Exception ex) { SHARED_FUNCTIONS.TraceMessage(ex.Message, System.Reflection.MethodInfo.GetCurrentMethod().Name); }
        }

        /// <summary>
        /// Backed directly by the TextBlock, so the text shown on screen is the name OK returns.
        /// </summary>
        public string ImageName
        {
            get { return TextBlock_ImageName.Text; }
            set { TextBlock_ImageName.Text = value; }
        }

        private void CreateComboList()
        {
            try
            {
                // One exception ends the whole loop, leaving only the mods added before it in the
                // combo.
                foreach (UserControls.UC_Mod_Data_Interface item in GLOBAL.MainWindow_.WrapPanel_Install.Children)
                {
                    ComboBox_ListMod.Items.Add(new UserControls.Item_List_ModData(item.FAST_LOAD.MOD_DATA) { Title = item.Title, SetImage = item.Logo }.GetComboBoxItem);
                }
            }
            catch (Exception ex) { SHARED_FUNCTIONS.TraceMessage(ex.Message, System.Reflection.MethodInfo.GetCurrentMethod().Name); }
        }

        /// <summary>
        /// An empty name leaves the current preview as it is.
        /// </summary>
        private void GetImageUpdate() { if (ImageName != "") ImageLogo = IMAGE_CONVERTER.Get_BitmapImage(this.MOD_DATA, ImageName); }

        private void ComboBox_ListMod_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                TabItem_AllMod.IsSelected = true;
                // The combo stays disabled until the other-mod ring hides (see
                // ProgressRing_OtherModImage_IsVisibleChanged), so no second scan can be started
                // into the same panel from the combo while one runs.
                ComboBox_ListMod.IsEnabled = false;
                WrapPanel_ModImagesOtherMod.Children.Clear();
                ProgressRing_OtherModImage.Visibility = Visibility.Visible;
                UserControls.Item_List_ModData Item_List_ModData = (ComboBox_ListMod.SelectedItem as ComboBoxItem).Content as UserControls.Item_List_ModData;
                StartLoad(WrapPanel_ModImagesOtherMod, Item_List_ModData.MOD_DATA, ProgressRing_OtherModImage, TYPE.ImageIdentification.OtherMod);
            }
            catch (Exception ex) { SHARED_FUNCTIONS.TraceMessage(ex.Message, System.Reflection.MethodInfo.GetCurrentMethod().Name); }
        }

        private void TabItem_DirMod_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (!loadEnd)
                {
                    loadEnd = true;
                    if (GLOBAL.GameFolderMOD_DATA_ != null)
                    {
                        ProgressRing_GameFolderImage.Visibility = Visibility.Visible;
                        StartLoad(WrapPanel_ModImagesDir, GLOBAL.GameFolderMOD_DATA_, ProgressRing_GameFolderImage, TYPE.ImageIdentification.GameFolder);
                    }
                    else
                        this.Label_NotSet.Content = Properties.Resources.GMIW_GAME_FOLDER_IS_NOT_INSTALLED;
                }
            }
            catch (Exception ex) { SHARED_FUNCTIONS.TraceMessage(ex.Message, System.Reflection.MethodInfo.GetCurrentMethod().Name); }
        }

        /// <summary>
        /// Carries the four scan arguments through Thread.Start, because a ParameterizedThreadStart
        /// takes a single object.
        /// </summary>
        private class DataLoad
        {
            public MOD_MANAGER.MOD_DATA MOD_DATA_ { get; set; }
            public WrapPanel WrapPanel_ { get; set; }
            public MahApps.Metro.Controls.ProgressRing ProgressRing_ { get; set; }
            public TYPE.ImageIdentification ImageIdentification_ { get; set; }
        }

        private void StartLoad(WrapPanel wrapPanel, MOD_MANAGER.MOD_DATA modData, MahApps.Metro.Controls.ProgressRing ProgressRing, TYPE.ImageIdentification ImageIdentification)
        {
            try
            {
                // Runs CreateItems on a new thread. Thread defaults to IsBackground false, so a
                // running scan keeps the process alive.
                new System.Threading.Thread(CreateItems).Start(new DataLoad()
                {
                    MOD_DATA_ = modData,
                    WrapPanel_ = wrapPanel,
                    ProgressRing_ = ProgressRing,
                    ImageIdentification_ = ImageIdentification
                });
            }
            catch (Exception ex) { SHARED_FUNCTIONS.TraceMessage(ex.Message, System.Reflection.MethodInfo.GetCurrentMethod().Name); }
        }

        private void CreateItems(object dataLoad_)
        {
            DataLoad DataLoad = dataLoad_ as DataLoad;

            // LoadAllImages runs on this worker thread. Only the panel updates go to the UI
            // thread, and Dispatcher.Invoke blocks until each item is added.
            foreach (var MOD_IMAGE_ITEM in LoadAllImages(DataLoad.MOD_DATA_))
            {
                try
                {
                    Dispatcher.Invoke(DispatcherPriority.Normal,
                        new System.Threading.ThreadStart(delegate ()
                        {
                            // The ImageSetterItem is built inside the delegate, so the control is
                            // created on the UI thread that owns the panel.
                            DataLoad.WrapPanel_.Children.Add(
                                new ImageSetter.ImageSetterItem(MOD_IMAGE_ITEM, DataLoad.ImageIdentification_, this));
                        }));
                }
                catch (Exception ex)
                {
                    // A failing item is logged and its message appended to TextBlock_Error; the
                    // loop continues with the next image.
                    SHARED_FUNCTIONS.TraceMessage(ex.Message, System.Reflection.MethodInfo.GetCurrentMethod().Name);
                    Dispatcher.Invoke(DispatcherPriority.Normal,
                        new System.Threading.ThreadStart(delegate ()
                        { TextBlock_Error.Text += ex.Message + Environment.NewLine; }));
                }
            }
            HideProgressRing(DataLoad.ProgressRing_);
        }

        private List<IMAGE_CONVERTER.MOD_IMAGE_ITEM> LoadAllImages(MOD_MANAGER.MOD_DATA MOD_DATA_)
        {
            // ZIP mods are searched inside the archive; every other ModTYPE is searched as a
            // directory.
            if (MOD_DATA_.ModTYPE == TYPE.ModTYPE.ZIP)
                return ZIP_WORKER.SearhImagesZip(MOD_DATA_);
            else
                return FILE_WORKER.SearhImagesDirectory(MOD_DATA_);
        }

        private void HideProgressRing(MahApps.Metro.Controls.ProgressRing ProgressRing)
        {
            // This also enables OK, so the first scan to finish makes OK usable, whichever source
            // it was.
            Dispatcher.Invoke(DispatcherPriority.Normal,
                new System.Threading.ThreadStart(delegate ()
                { ProgressRing.Visibility = Visibility.Hidden; Button_Ok.IsEnabled = true; }));
        }

        /// <summary>
        /// Pairs with the disabling in ComboBox_ListMod_SelectionChanged: once the ring is hidden,
        /// the combo can start a new scan.
        /// </summary>
        private void ProgressRing_OtherModImage_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        { if (ProgressRing_OtherModImage.Visibility != Visibility.Visible) ComboBox_ListMod.IsEnabled = true; }

        public void CelectItem(ImageSetter.ImageSetterItem ImageSetterItem)
        {
            try
            {
                // The item's own image is shown first; the branches below may replace it with a
                // reload.
                ImageLogo = ImageSetterItem.ImageLogo;
                if (ImageSetterItem.ImageIdentific == TYPE.ImageIdentification.CelectMod)
                {
                    ImageName = ImageSetterItem.ImageName;
                    GetImageUpdate();
                }
                else if (ImageSetterItem.ImageIdentific == TYPE.ImageIdentification.GameFolder)
                {
                    // Game-folder names are turned into a store path with forward slashes, e.g.
                    // "textures\a.dds" becomes "$data/store/textures/a.dds".
                    ImageName = "$data/store/" + ImageSetterItem.ImageName.Replace("\\", "/");
                    if (GLOBAL.GameFolderMOD_DATA_ != null) GetImageUpdate();
                }
                else if (ImageSetterItem.ImageIdentific == TYPE.ImageIdentification.OtherMod)
                {
                    // Reads the mod from the combo's current selection. That selection must be a
                    // ComboBoxItem whose content is an Item_List_ModData.
                    UserControls.Item_List_ModData Item_List_ModData = (ComboBox_ListMod.SelectedItem as ComboBoxItem).Content as UserControls.Item_List_ModData;
                    ImageName = ImageSetterItem.ImageName;
                    ImageLogo = IMAGE_CONVERTER.Get_BitmapImage(Item_List_ModData.MOD_DATA, ImageSetterItem.ImageName);
                    // The source mod is stored so CopyZipEntries copies from it even if the combo
                    // changes before OK.
                    SourceMOD_DATA_ = Item_List_ModData.MOD_DATA;
                }
                // An exception in any branch above skips this line, so ImageIdentification keeps
                // its previous value.
                ImageIdentification = ImageSetterItem.ImageIdentific;
            }
            catch (Exception ex) { SHARED_FUNCTIONS.TraceMessage(ex.Message, System.Reflection.MethodInfo.GetCurrentMethod().Name); }
        }

        /// <summary>
        /// A Preview event, so the all-mod tab is selected before the combo handles the click.
        /// </summary>
        private void ComboBox_ListMod_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e) { TabItem_AllMod.IsSelected = true; }

        private void Panel_Button_Add_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                OpenFileDialog OpenFileDialog = new OpenFileDialog();
                OpenFileDialog.Filter = "DDS|*.dds|PNG|*.png";
                if (OpenFileDialog.ShowDialog() == true)
                {
                    // The validated name is the one stored in the mod; the file's content is still
                    // read from the path the user chose.
                    string NEW_FILE_MAME = SHARED_FUNCTIONS.VALID_NAME.Get_Validation_NewNameFile(OpenFileDialog.FileName);
                    string FileName = Path.GetFileName(NEW_FILE_MAME);

                    bool result = false;
                    if (MOD_DATA.ModTYPE == TYPE.ModTYPE.ZIP) // Zip
                    {
                        // In a ZIP mod, the file is added as an entry under DirectoryInZip with
                        // the validated file name.
                        result = ZIP_WORKER.ZipAddStreamEntry(MOD_DATA.ModPath, FILE_WORKER.GetFileMemoryStream(OpenFileDialog.FileName), GLOBAL.DirectoryInZip + "/", FileName);
                    }
                    else // Directory
                        result = FILE_WORKER.FileCopy(OpenFileDialog.FileName, MOD_DATA.ModPath + "\\" + GLOBAL.DirectoryInZip + "\\" + FileName);

                    // The tile is added only if the add or copy succeeded. Its name always uses
                    // "/", even for directory mods.
                    if (result) CreateOneItem(GLOBAL.DirectoryInZip + "/" + Path.GetFileName(NEW_FILE_MAME));
                }
            }
            catch (Exception ex) { GLOBAL.Logger_.Error(ex.Message); TextBlock_Error.Text = ex.Message + Environment.NewLine; }
        }

        private void CreateOneItem(string imageName_)
        {
            try
            {
                // Inserted at index 0, so the newly added image is shown first among this mod's
                // images.
                this.WrapPanel_ModImages.Children.Insert(0, new ImageSetter.ImageSetterItem(new IMAGE_CONVERTER.MOD_IMAGE_ITEM(MOD_DATA, imageName_), TYPE.ImageIdentification.CelectMod, this));
            }
            catch (Exception ex)
            {
                SHARED_FUNCTIONS.TraceMessage(ex.Message, System.Reflection.MethodInfo.GetCurrentMethod().Name);
                TextBlock_Error.Text += ex.Message + Environment.NewLine;
            }
        }

        private void Button_Ok_Click(object sender, RoutedEventArgs e)
        {
            // An image from another mod must first be copied into this mod. If the copy fails, the
            // window stays open and nothing is returned.
            if (ImageIdentification == TYPE.ImageIdentification.OtherMod)
            {
                if (!CopyZipEntries())
                {
                    MessageBox.Show("Error add image!");
                    return;
                }
            }

            // Only this path writes results; closing by any other means leaves ReturnDataImage
            // with the values it had before.
            ReturnDataImage_.ImageLogo = ImageLogo;
            ReturnDataImage_.ImageName = ImageName;
            this.Close();
        }

        private bool CopyZipEntries()
        {
            string fileName = ImageName;
            // The copy reads from the mod the picture was picked from, whatever the combo shows now.
            // ImageName is rewritten after a successful copy, into "<DirectoryInZip>/<source mod
            // file name without extension>/<old name>". For example, "x.png" taken from
            // "C:\mods\Foo.zip" becomes "<DirectoryInZip>/Foo/x.png", the folder the copy writes
            // to, so the stored name points at the copied file. A failed copy leaves the name as
            // it was, so OK can be tried again.
            string dirInMod = GLOBAL.DirectoryInZip + "/" + Path.GetFileNameWithoutExtension(SourceMOD_DATA_.ModPath) + "/";
            if (!FILE_WORKER.CopyFileMod(SourceMOD_DATA_, MOD_DATA, dirInMod, fileName)) return false;
            ImageName = dirInMod + fileName;
            return true;
        }

        /// <summary>
        /// Closes without touching ReturnDataImage_.
        /// </summary>
        private void Button_Cancle_Click(object sender, RoutedEventArgs e) { this.Close(); }

        /// <summary>
        /// Result holder passed in by the caller and filled by OK with the chosen image and its
        /// name within the mod.
        /// </summary>
        public class ReturnDataImage
        {
            public System.Windows.Media.ImageSource ImageLogo { get; set; }
            public string ImageName { get; set; }
        }
    }
}
