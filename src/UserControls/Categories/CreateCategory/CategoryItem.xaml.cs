/*
 * Shows one category as an item in a CategoryManager list and lets the user edit or delete it.
 * Edit builds a fresh AddCategoryDialog from this item's fields and shows it inside one reused
 * CustomDialog. On OK the edited values are copied back and the dialog is hidden, while Cancel
 * only hides it. Delete hands the item to CategoryManager.RemoveItem. Mouse enter and leave swap
 * the background and show the action panel only while the manager is in Edit mode.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using System.Windows.Controls.Primitives;
using System.Runtime.CompilerServices;
using System.ComponentModel;

namespace MODManager_v3.UserControls.Categories.CreateCategory
{
    /// <summary>
    /// Interaction logic for CategoryItem.xaml
    /// </summary>
    public partial class CategoryItem : UserControl
    {
        private CategoryManager CategoryManager { get; set; }
        public CategoryItem(CategoryManager categoryManager_)
        {
            this.CategoryManager = categoryManager_;
            InitializeComponent();
            // The action panel starts hidden and appears only on mouse enter in Edit mode.
            DockPanel_panel.Visibility = Visibility.Hidden;
        }
        public bool New { get; set; }

        public ImageSource SetImage
        {
            get { return Image_Logo.Source; }
            set { Image_Logo.Source = value; }
        }

        public string TitleCategory
        {
            get { return TextBlock_Category.Text; }
            set { TextBlock_Category.Text = value; }
        }

        public string L10nCategory
        {
            get { return TextBlock_TitleCategory.Text; }
            // The setter stores the result of Get_TITLE rather than the value given, so the getter
            // returns that converted text, not the original input.
            set { TextBlock_TitleCategory.Text = CategoryManager.WINDOW_MODIFICATION.TITLE_SETTER.Get_TITLE(value); }
        }

        public string Category { get; set; }
        public string PreviousCategory { get; set; }
        public string ImageName { get; set; }


        public void SetImageSourse(MOD_MANAGER.MOD_DATA MOD_DATA_)
        {
            try
            {
                // An empty name skips loading and keeps the current image. Any exception from the
                // converter is traced by its message and swallowed, which leaves the image
                // unchanged.
                if (ImageName != "")
                {
                    SetImage = GLOBAL.IMAGE_CONVERTER_.Get_BitmapImage(MOD_DATA_, ImageName, 120, 100);
                }
            }
            catch (Exception ex)
            {
                SHARED_FUNCTIONS.TraceMessage(ex.Message, "SetImageSourse");
            }
        }


        //========================================================================

        CustomDialog customDialog = new CustomDialog();

        private void Button_Edit_Click(object sender, RoutedEventArgs e)
        {
            AddCategoryDialog AddCategoryDialog_ = new AddCategoryDialog(CategoryManager.WINDOW_MODIFICATION);
            AddCategoryDialog_.ClickCancle += AddCategoryDialog_ClickCancle;
            AddCategoryDialog_.ClickOK += AddCategoryDialog_ClickOK;
            customDialog.Content = AddCategoryDialog_;

            AddCategoryDialog_.SetImage = SetImage;
            AddCategoryDialog_.Category = Category;
            AddCategoryDialog_.PreviousCategory = PreviousCategory;
            AddCategoryDialog_.ImageName = ImageName;
            // Receives the displayed L10nCategory text, which has already passed through
            // Get_TITLE.
            AddCategoryDialog_.CategoryL10n = L10nCategory;
            AddCategoryDialog_.EditTitle = false;

            SHARED_FUNCTIONS.ShowMessage(CategoryManager.WINDOW_MODIFICATION, customDialog);
        }

        //CANCLE
        private void AddCategoryDialog_ClickCancle(AddCategoryDialog.ClickCancleEventArgs arg)
        {
            try
            {
                SHARED_FUNCTIONS.HideMessage(CategoryManager.WINDOW_MODIFICATION, customDialog);
            }
            catch (Exception ex)
            {
                SHARED_FUNCTIONS.TraceMessage(ex.Message, "AddCategoryDialog_ClickCancle");
            }
        }

        //VALIDATE
        private void AddCategoryDialog_ClickOK(AddCategoryDialog.ClickOKEventArgs arg)
        {
            // The dialog's name fills both the shown title and Category. CategoryL10n is not read
            // back, which matches EditTitle being false when the dialog opens.
            TitleCategory = arg.AddCategoryDialog.Category;
            Category = arg.AddCategoryDialog.Category;
            PreviousCategory = arg.AddCategoryDialog.PreviousCategory;
            ImageName = arg.AddCategoryDialog.ImageName;
            SetImage = arg.AddCategoryDialog.SetImage;

            // Closing reuses the cancel handler; its argument is unused, so null is passed.
            AddCategoryDialog_ClickCancle(null);
        }


        //DELETE
        private void Button_Delite_Click(object sender, RoutedEventArgs e)
        {
            CategoryManager.RemoveItem(this);

        }
        //=============================================================
        //MOUSE EVENT
        //===========================
        private void UserControl_MouseEnter(object sender, MouseEventArgs e)
        {
            // The background highlight happens in every mode, but the action panel shows only in
            // Edit mode.
            if (CategoryManager.EditMODE == TYPE.EditMode.Edit)
            {
                DockPanel_panel.Visibility = Visibility.Visible;
            }
            BorderBrushSelect();
        }

        private void UserControl_MouseLeave(object sender, MouseEventArgs e)
        {
            DockPanel_panel.Visibility = Visibility.Hidden;
            BorderBrushNormal();
        }

        public void BorderBrushNormal()
        {
            // FindResource throws if the key is missing. A resource that is not a SolidColorBrush
            // makes the cast yield null and clears the background.
            this.Background = this.FindResource("Border_Shadow_Light") as SolidColorBrush;
        }
        public void BorderBrushSelect()
        {
            this.Background = this.FindResource("Border_Shadow_Normal") as SolidColorBrush;
        }

    }
}
