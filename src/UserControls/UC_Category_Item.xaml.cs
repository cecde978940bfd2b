/*
 * A category tile that collects the modifications, maps and scripts filed under one category, and
 * adds itself to the main window's category panel while it holds modifications. Load copies name,
 * title, type and image from a CATEGORY.CategoryItem. Adding a modification shows the tile, or,
 * for the XNO_CATEGORY type, the main window's no-category button. Removing the last modification
 * hides it again. Maps and scripts are only stored and counted. Changes to the window go through
 * the main window's Dispatcher.Invoke. A left click opens the category in the main window's
 * ChildrenCategory view.
 */
using MODManager_v3.UserControls.Categories;
using static MODManager_v3.MOD_MANAGER;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System;
using System.Threading;
using static MODManager_v3.MOD_MANAGER.MOD_DATA;

namespace MODManager_v3.UserControls
{
    /// <summary>
    /// Логика взаимодействия для UC_Category_Item.xaml
    /// </summary>
    public partial class UC_Category_Item : UserControl
    {
        /// <summary>
        /// Stays TOOL until Load copies the item's type.
        /// </summary>
        public CATEGORY.CategoryType Type { get; set; } = CATEGORY.CategoryType.TOOL;
        /// <summary>
        /// Count sums these three lists, but only ListModification decides whether the tile is
        /// shown.
        /// </summary>
        public List<MODIFICATION> ListModification = new List<MODIFICATION>();
        public List<MAP> ListMap = new List<MAP>();
        public List<SCRIPT> ListScript = new List<SCRIPT>();
        /// <summary>
        /// True while this control sits in WrapPanel_Catygory; Visibility_ checks it so the control
        /// is not added to the panel twice.
        /// </summary>
        private bool visibility;
        private string category = "";
        public UC_Category_Item()
        {
            InitializeComponent();
            // Starts collapsed and outside the panel; the first added modification places it there
            // through Visibility_.
            Visibility = Visibility.Collapsed;
            // In Dev mode the tile is added to the panel right away, even with no content.
            if (GLOBAL.DeV_Mode == GLOBAL.DevMode.Dev)
            {
                visibility = false;
                Visibility_();
            }
        }
        /// <summary>
        /// Type is assigned after Tite, and Tite is the localized text that OpenThisCategory later
        /// passes on.
        /// </summary>
        public void Load(CATEGORY.CategoryItem _CategoryItem)
        {
            Category = _CategoryItem.Name;
            Tite = _CategoryItem.Title;
            Type = _CategoryItem.Type;
            Set_Image_Resource(_CategoryItem.Image);
        }
        public ImageSource Set_Image
        {
            get { return Image_Logo.Source; }
            set
            {
                // Invoke waits until the UI thread has assigned the image, so the caller continues
                // only after the Source has changed.
                GLOBAL.MainWindow_.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(delegate
                {
                    Image_Logo.Source = value;
                }));
            }
        }

        public void Set_Image_Resource(string img)
        {
            // An empty name keeps the current image.
            if (img != "")
            {
                Set_Image = IMAGE_CONVERTER.Get_BitmapImage($"\\CategoryImages\\{img}");
            }
        }
        public void Set_Image_ModData(MOD_DATA MOD_DATA_, string nameImage)
        {
            // Takes the image out of the given mod data through the shared converter.
            Set_Image = GLOBAL.IMAGE_CONVERTER_.Get_BitmapImage(MOD_DATA_, nameImage, 255, 170);
        }
        public string Tite
        {
            get { return TextBlock_Title.Text; }
            // Strips the "$l10n_" prefix, looks up the rest as a global localization key and
            // upper-cases the result. The getter returns that display text, not the key.
            set { TextBlock_Title.Text = L10N.Get_GlobalL10N(value.Replace("$l10n_", "")).ToUpper(); }
        }
        public string Category
        {
            get { return category; }
            set { category = value; }
        }
        public string PreviousCategory { get; set; }
        public string ImageName { get; set; }
        public int Count
        {
            get { return ListModification.Count + ListMap.Count + ListScript.Count; }
        }
        public void Add(MAP map)
        {
            ListMap.Add(map);
        }
        public void Add(SCRIPT script)
        {
            ListScript.Add(script);
        }
        public void Add(MODIFICATION modification)
        {
            ListModification.Add(modification);
            // Visibility_ returns early when the tile is already shown, so every added
            // modification can call it.
            if (Type == CATEGORY.CategoryType.XNO_CATEGORY)
                NoCategoryVisible(Visibility.Visible);
            else
                Visibility_();
        }
        public void Remove(MAP map)
        {
            ListMap.Remove(map);
        }
        public void Remove(SCRIPT script)
        {
            ListScript.Remove(script);
        }
        public void Remove(MODIFICATION modification)
        {
            ListModification.Remove(modification);
            // Runs only when this category is the one open in ChildrenCategory. It removes the
            // first child item whose MOD_DATA matches the modification's parent. The break is
            // needed because changing Children and then continuing the foreach would throw
            // InvalidOperationException.
            if (ChildrenCategory.UC_Category_Item == this)
            {
                foreach (ChildItem childItem in GLOBAL.MainWindow_.ChildrenCategory.WrapPanel_Items.Children)
                {
                    if (childItem.MOD_DATA == modification.PARENT_MOD_DATA)
                    {
                        GLOBAL.MainWindow_.ChildrenCategory.WrapPanel_Items.Children.Remove(childItem);
                        break;
                    }
                }
            }

            // Maps and scripts do not keep the tile visible; only an empty modification list hides
            // it.
            if (ListModification.Count <= 0)
            {
                if (Type == CATEGORY.CategoryType.XNO_CATEGORY)
                {
                    NoCategoryVisible(Visibility.Collapsed);
                }
                else
                    VisibilityOFF();
            }
        }
        /// <summary>
        /// Empties all three lists and takes the tile out of the panel through VisibilityOFF, which
        /// does not touch the no-category button.
        /// </summary>
        public void Reload()
        {
            ListModification.Clear();
            ListMap.Clear();
            ListScript.Clear();
            VisibilityOFF();
        }
        /// <summary>
        /// The lock makes the check and add happen as one step: Invoke waits for the delegate that
        /// sets visibility to true, so the next caller to take the lock sees true and skips the
        /// add.
        /// </summary>
        private object Locker = new object();
        public void Visibility_()
        {
            try
            {
                lock (Locker)
                    if (!visibility)
                    {
                        GLOBAL.MainWindow_.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(delegate
                        {
                            GLOBAL.MainWindow_.WrapPanel_Catygory.Children.Add(this);
                            Visibility = Visibility.Visible;
                            visibility = true;
                        }));
                    }
            }
            catch (Exception er)
            {
                SHARED_FUNCTIONS.TraceMessage(er.Message, "Visibility_");
            }
        }
        /// <summary>
        /// Unlike Visibility_, this removes without a lock or a flag check.
        /// </summary>
        private void VisibilityOFF()
        {
            try
            {
                GLOBAL.MainWindow_.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(delegate
                {
                    GLOBAL.MainWindow_.WrapPanel_Catygory.Children.Remove(this);
                    Visibility = Visibility.Collapsed;
                    visibility = false;
                }));
            }
            catch (Exception er)
            {
                SHARED_FUNCTIONS.TraceMessage(er.Message, "VisibilityOFF");
            }
        }
        private void NoCategoryVisible(Visibility _visibility)
        {
            GLOBAL.MainWindow_.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(delegate
            {
                // Shows or hides the main window's no-category button instead of adding this
                // control to the panel.
                GLOBAL.MainWindow_.Button_C_NoneCategoryVisibility = _visibility;
            }));
        }
        private void Border_MouseEnter(object sender, MouseEventArgs e)
        {
            Border_ItemCategory.Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 127, 127, 127));
            StackPanel_Title.Background = FindResource("BrushYellow") as SolidColorBrush;
        }

        private void Border_ItemCategory_MouseLeave(object sender, MouseEventArgs e)
        {
            Border_ItemCategory.Background = FindResource("BrushNormal") as SolidColorBrush;
            StackPanel_Title.Background = FindResource("BrushStaskNormal") as SolidColorBrush;
        }

        private void UserControl_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            OpenThisCategory();
        }
        /// <summary>
        /// Switches the main window from the category grid to the open-category view, clears the
        /// previous items and loads this category under its display title.
        /// </summary>
        public void OpenThisCategory()
        {
            GLOBAL.MainWindow_.DockPanel_OpenCategory.Visibility = Visibility.Visible;
            GLOBAL.MainWindow_.ScrollViewer_Category.Visibility = Visibility.Collapsed;

            GLOBAL.MainWindow_.ChildrenCategory.WrapPanel_Items.Children.Clear();
            GLOBAL.MainWindow_.ChildrenCategory.Load(Tite, this);
        }
    }
}
