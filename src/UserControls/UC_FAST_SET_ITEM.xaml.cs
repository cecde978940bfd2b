/*
 * A tile for one folder of mod archives that shows a title and up to four preview images. Load
 * stores the path and title and attaches handlers to a two-thread LOAD_MOD loader. For an existing
 * folder it starts loading at most four top-level .zip files; for a missing folder it fills all
 * four slots with the error image and sets BadPath. Each mod the loader reports goes into the next
 * empty image slot on the UI thread. Celected and Cheked only change the background and border
 * brushes. A click raises CllickCelect carrying this tile.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.Threading;

namespace MODManager_v3.UserControls
{
    /// <summary>
    /// Логика взаимодействия для UC_FAST_SET_ITEM.xaml
    /// </summary>
    public partial class FAST_SET_ITEM : UserControl
    {
        private bool Celected_;
        /// <summary>
        /// One loader per tile, set up for installation; Load attaches its handlers.
        /// </summary>
        private MODManager.LOAD_MOD LOAD_MOD_ = new MODManager.LOAD_MOD(MOD_MANAGER.MOD_DATA.TYPE_Load.Installation);
        private List<ImageSource> ListImage = new List<ImageSource>();

        public FAST_SET_ITEM()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Like the default constructor, and also sets Defoult.
        /// </summary>
        public FAST_SET_ITEM(bool defoult_)
        {
            InitializeComponent();
            Defoult = defoult_;
        }
        public bool Defoult { get; set; }
        /// <summary>
        /// Sets the background brush resource "BrushCelect" or "BrushNormal" to match the value.
        /// </summary>
        public bool Celected
        {
            get { return Celected_; }
            set
            {
                Celected_ = value;
                if (value)
                    Tile_FastPack_Background("BrushCelect");
                else
                    Tile_FastPack_Background("BrushNormal");
            }
        }
        private void Tile_FastPack_Background(string res_)
        {
            Tile_FastPack.Background = FindResource(res_) as SolidColorBrush;
        }
        public string Directory { get; set; }
        /// <summary>
        /// Write-only; it changes only the border brush.
        /// </summary>
        public bool Cheked
        {
            set
            {
                if (value)
                    Tile_FastPack_BorderBrush("BrushBorderCelect");
                else
                    Tile_FastPack_BorderBrush("BrushBorderNormal");
            }
        }
        private void Tile_FastPack_BorderBrush(string res_)
        {
            Tile_FastPack.BorderBrush = FindResource(res_) as SolidColorBrush;
        }
        public bool BadPath { get; set; }
        /// <summary>
        /// Each call attaches the handlers again, so after two calls every loaded mod is handled
        /// twice.
        /// </summary>
        public void Load(string _path, string _title)
        {
            try
            {
                Title = _title;
                Directory = _path;
                LOAD_MOD_.SetMOD_DATA += LOAD_MOD__SetMOD_DATA;
                LOAD_MOD_.LoadComplite += LOAD_MOD__LoadComplite;
                // Set before LoadMod starts the loader.
                LOAD_MOD_.ThreadCount = 2;
                if (System.IO.Directory.Exists(_path))
                {
                    LoadMod(_path);
                }
                else
                {
                    // The chained assignment puts the error image in all four slots. BadPath is
                    // only ever set to true here.
                    SetImage3 = SetImage2 = SetImage1 = SetImage4 = IMAGE_CONVERTER.GetErrorImage();

                    BadPath = true;
                }
            }
            catch (Exception e)
            {
                GLOBAL.Logger_.Error(e.Message);
            }
        }
        private void LoadMod(string _path)
        {
            try
            {
                string[] filesMod = FILE_WORKER.Get_AllFiles(_path, "*.zip", System.IO.SearchOption.TopDirectoryOnly);
                if (filesMod.Length > 0)
                {
                    // Only the first four files are passed on. Example: 6 zips give indices 0–3; 3
                    // zips are all passed and the fourth slot stays empty. With no zips, nothing
                    // is loaded and every slot stays empty.
                    if (filesMod.Length > 4)
                        LOAD_MOD_.LoadManager(new string[] { filesMod[0], filesMod[1], filesMod[2], filesMod[3] });
                    else
                        LOAD_MOD_.LoadManager(filesMod);
                }
            }
            catch (Exception e)
            {
                GLOBAL.Logger_.Error(e.Message);
            }
        }

        private void LOAD_MOD__LoadComplite(MODManager.LOAD_MOD.LoadCompliteEventArgs arg)
        {
        }

        private void LOAD_MOD__SetMOD_DATA(MODManager.LOAD_MOD.SetMOD_DATAEventArgs arg)
        {
            // Invoke runs the slot check on the UI thread, where the Image controls live,
            // whichever thread raises the event.
            GLOBAL.MainWindow_.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(delegate
            {
                try
                {
                    // Fills slots 1 to 4 in the order events arrive, one per event. Once all four
                    // are set, further mods are ignored. A null image leaves its slot empty, so
                    // the next mod can fill it.
                    if (Image_Sourse1.Source == null)
                        SetImage1 = arg.MOD_DATA.InstallationFastLoad.Image;
                    else if (Image_Sourse2.Source == null)
                        SetImage2 = arg.MOD_DATA.InstallationFastLoad.Image;
                    else if (Image_Sourse3.Source == null)
                        SetImage3 = arg.MOD_DATA.InstallationFastLoad.Image;
                    else if (Image_Sourse4.Source == null)
                        SetImage4 = arg.MOD_DATA.InstallationFastLoad.Image;
                }
                catch (Exception e)
                {
                    GLOBAL.Logger_.Warn(e.Message);
                }
            }));
        }
        /// <summary>
        /// These setters touch the Image controls directly, so callers must be on the UI thread;
        /// the loader callback reaches them through the dispatcher.
        /// </summary>
        public ImageSource SetImage1
        {
            set { Image_Sourse1.Source = value; }
        }
        public ImageSource SetImage2
        {
            set { Image_Sourse2.Source = value; }
        }
        public ImageSource SetImage3
        {
            set { Image_Sourse3.Source = value; }
        }
        public ImageSource SetImage4
        {
            set { Image_Sourse4.Source = value; }
        }
        public string Title
        {
            get { return TextBlock_Title.Text; }
            set { TextBlock_Title.Text = value; }
        }

        private void Tile_FastPack_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Border_Shadow.Background = FindResource("Border_Shadow_Light") as SolidColorBrush;
        }

        private void Tile_FastPack_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Border_Shadow.Background = FindResource("Border_Shadow_Normal") as SolidColorBrush;
        }

        private void UserControl_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ClickCelect();
        }

        /// <summary>
        /// The event is raised only if it has subscribers. The click itself does not change
        /// Celected; any selection change is left to the subscriber.
        /// </summary>
        public delegate void ClickCelect_EventHandler(ClickCelectEventArgs arg);
        public event ClickCelect_EventHandler CllickCelect;
        private void ClickCelect()
        {
            CllickCelect?.Invoke(new ClickCelectEventArgs(this));
        }

        /// <summary>
        /// Carries the clicked tile to CllickCelect subscribers.
        /// </summary>
        public class ClickCelectEventArgs : EventArgs
        {
            private FAST_SET_ITEM FAST_SET_ITEM_;
            public FAST_SET_ITEM FAST_SET_ITEM
            {
                get { return FAST_SET_ITEM_; }
            }
            public ClickCelectEventArgs(FAST_SET_ITEM fastSetItem_)
            {
                FAST_SET_ITEM_ = fastSetItem_;
            }
        }
    }
}
