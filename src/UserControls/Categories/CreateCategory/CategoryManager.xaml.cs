/*
 * Keeps the mod's user-defined store categories as CategoryItem children of a wrap panel.
 * LoadNewCategory fills the panel from saved NewCategory records, the add dialog appends new
 * items, and SaveNewCategories turns the panel back into records. Items added through the dialog
 * carry New = true; on save, each such item has its localisation entry written and calls
 * SearchAddStoreCategory, which copies the bundled addStoreCategory.lua script into the mod and
 * lists it in the mod description's extra source files. RegistryAll registers every panel item
 * with CATEGORY, and EditMODE switches the add panel and expander header between edit and read
 * modes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Resources;
using System.Xml.Linq;
using static MODManager_v3.SHARED_FUNCTIONS;

namespace MODManager_v3.UserControls.Categories.CreateCategory
{
    /// <summary>
    /// Interaction logic for CategoryManager.xaml
    /// </summary>
    public partial class CategoryManager : UserControl
    {
        /// <summary>
        /// Главное окно
        /// </summary>
        public WINDOW_MODIFICATION WINDOW_MODIFICATION { get; set; }
        /// <summary>
        /// Окно добавление новой категории
        /// </summary>
        MahApps.Metro.Controls.Dialogs.CustomDialog customDialog = new MahApps.Metro.Controls.Dialogs.CustomDialog();

        /// <summary>
        /// Конструктор с блокировкой
        /// </summary>
        /// <param name="WINDOW_MODIFICATION_">Главное окно</param>
        public CategoryManager(WINDOW_MODIFICATION WINDOW_MODIFICATION_)
        {
            WINDOW_MODIFICATION = WINDOW_MODIFICATION_;

            InitializeComponent();

            // The add panel starts hidden; EditMODE's setter shows it again for edit mode.
            DockPanel_Panel.Visibility = Visibility.Collapsed;
        }
        #region CRUDcategories
        /// <summary>
        /// Загрузка пользовательских категорий
        /// </summary>
        /// <param name="newCategories">Категории</param>
        public void LoadNewCategory(List<NewCategory> newCategories)
        {
            // Each record's Name fills the key, the displayed title and the localisation text. New
            // and SetImage are not set here, unlike AddCategory, so logos appear only when the
            // expander opens.
            foreach (var newCategory in newCategories)
            {
                try
                {
                    WrapPanel_Category.Children.Add(new CategoryItem(this)
                    {
                        TitleCategory = newCategory.Name,
                        Category = newCategory.Name,
                        PreviousCategory = newCategory.PreviousCategory,
                        ImageName = newCategory.ImageFilename,
                        L10nCategory = newCategory.Name
                    });             
                }
                catch (Exception ex)
                {
                    // A failing record is logged as a warning and skipped, so the rest still load.
                    GLOBAL.Logger_.Warn(ex.Message);
                }
            }
        }
        /// <summary>
        /// Загрузка пользовательских категорий для дальнейшего сохранения
        /// </summary>
        /// <returns></returns>
        public List<NewCategory> SaveNewCategories()
        {
            List<NewCategory> newCategories = new List<NewCategory>();
            // The returned list follows the panel's order, so items added through the dialog come
            // after the loaded ones.
            foreach (CategoryItem item in WrapPanel_Category.Children)
            {
                try
                {
                    NewCategory newCategory = new NewCategory
                    {
                        Name = item.Category,
                        PreviousCategory = item.PreviousCategory,
                        ImageFilename = item.ImageName
                    };
                    // The record is added before the localisation step, so a failure there still
                    // keeps the category in the result but leaves New set, and the next save tries
                    // the l10n write again.
                    newCategories.Add(newCategory);

                    if(item.New)
                    {
                        // The localisation element is named after GLOBAL.LangPriority_[0], the
                        // first-priority language, and holds the text typed in the dialog.
                        this.WINDOW_MODIFICATION.L10N_EDITOR_.AddCategoryL10n(item.Category, new XElement(GLOBAL.LangPriority_[0], item.L10nCategory));

                        // Runs for every new item, but after the first successful copy the script
                        // name is found in the list and the call returns early.
                        SearchAddStoreCategory();
                        // Its l10n entry is written now, so a later save doesn't add it again.
                        item.New = false;
                    }
                }
                catch (Exception ex)
                {
                    GLOBAL.Logger_.Warn(ex.Message);
                }
            }
            return newCategories;
        }
        public void SearchAddStoreCategory()
        {
            List<string> extraSourceFiles = WINDOW_MODIFICATION.FAST_LOAD_.MOD_DATA.MODDESC_.SetGet_extraSourceFiles;
            // With no extra source file list in the mod description, nothing is copied or added.
            if(extraSourceFiles != null)
            {
                foreach(string script in extraSourceFiles)
                {
                    // Any entry containing the script name counts, whatever its folder; for
                    // example, "other/addStoreCategory.lua" also stops the copy.
                    if(script.IndexOf("addStoreCategory.lua") >= 0)
                    {
                        return;
                    }
                }
                // The path is listed only when the copy reports success, so a failed write leaves
                // the mod description unchanged and a later save tries again.
                if (CopyAddStoreCategory())
                {
                    extraSourceFiles.Add("ScriptMM/addStoreCategory.lua");
                    // The list is assigned back through the property after Add, so its setter
                    // receives the updated list.
                    WINDOW_MODIFICATION.FAST_LOAD_.MOD_DATA.MODDESC_.SetGet_extraSourceFiles = extraSourceFiles;
                }
            }
        }
        private bool CopyAddStoreCategory()
        {
            try
            {
                // The script comes from the application's resources, not from the mod folder.
                StreamResourceInfo strmReader = Application.GetResourceStream(new Uri(@"\RESOURSE\GameScripts\AddStoreCategory.lua", UriKind.RelativeOrAbsolute));
                // Zipped mods get the script as an archive entry under ScriptMM/; folder mods get
                // the ScriptMM directory created first and the file written inside it. Either way
                // the helper's success flag is returned.
                if(WINDOW_MODIFICATION.FAST_LOAD_.MOD_DATA.ModTYPE == TYPE.ModTYPE.ZIP)
                {
                    return ZIP_WORKER.ZipAddStreamEntry(WINDOW_MODIFICATION.FAST_LOAD_.MOD_DATA.ModPath, strmReader.Stream, @"ScriptMM/", "addStoreCategory.lua");
                }
                else
                {
                    FILE_WORKER.CreateDirectory(Path.Combine(WINDOW_MODIFICATION.FAST_LOAD_.MOD_DATA.ModPath, @"ScriptMM/"));
                    return FILE_WORKER.SaveStreamToFile(strmReader.Stream, Path.Combine(WINDOW_MODIFICATION.FAST_LOAD_.MOD_DATA.ModPath, @"ScriptMM/addStoreCategory.lua"));
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged and reported as false, so SearchAddStoreCategory doesn't
                // list the script.
                GLOBAL.Logger_.Error(ex.Message);
                return false;
            }
        }
        /// <summary>
        /// Регистрация пользовательских категорий
        /// </summary>
        public void RegistryAll()
        {
            foreach (CategoryItem item in WrapPanel_Category.Children)
            {
                try
                {
                    // Registration passes the mod data, key, parent category and image file name;
                    // one failing item is logged and the loop goes on.
                    CATEGORY.RegistryNewCategory(WINDOW_MODIFICATION.FAST_LOAD_.MOD_DATA, item.Category, item.PreviousCategory, item.ImageName);
                }
                catch (Exception ex)
                {
                    GLOBAL.Logger_.Warn(ex.Message);
                }
            }
        }
        /// <summary>
        /// Событие нажатия кнопки "Добавить категорию"
        /// </summary>
        /// <param name="sender">Объект вызвавший событие</param>
        /// <param name="e">Данные обработки события</param>
        private void Button_AddClick(object sender, RoutedEventArgs e)
        {
            // A new dialog is built on each click, but it is shown inside the single shared
            // customDialog, which the cancel handler hides.
            AddCategoryDialog addCategoryDialog = new AddCategoryDialog(WINDOW_MODIFICATION);
            addCategoryDialog.ClickCancle += new AddCategoryDialog.ClickCancle_EventHandler(AddCategoryDialog_ClickCancle);
            addCategoryDialog.ClickOK += new AddCategoryDialog.ClickOK_EventHandler(AddCategoryDialog_ClickOK);
            // The dialog's previous-category choice starts at "tractors".
            addCategoryDialog.PreviousCategory = "tractors";
            customDialog.Content = addCategoryDialog;

            ShowMessage(WINDOW_MODIFICATION, customDialog);
        }
        /// <summary>
        /// Событие обработки кнопки "Ок" на окне добавления новой категории
        /// </summary>
        /// <param name="arg">Данные обработки события</param>
        private void AddCategoryDialog_ClickOK(AddCategoryDialog.ClickOKEventArgs arg)
        {
            AddCategory(arg);
            // Null is passed because the cancel handler only hides the shared dialog and never
            // reads its argument.
            AddCategoryDialog_ClickCancle(null);
        }
        /// <summary>
        /// Метод добавления новой категории
        /// </summary>
        /// <param name="arg">Данные обработки события</param>
        private void AddCategory(AddCategoryDialog.ClickOKEventArgs arg)
        {
            // The image is set straight from the dialog, and New = true marks the item for the
            // l10n write and script copy on the next SaveNewCategories.
            WrapPanel_Category.Children.Add(new CategoryItem(this)
            {
                TitleCategory = arg.AddCategoryDialog.Category,
                Category = arg.AddCategoryDialog.Category,
                PreviousCategory = arg.AddCategoryDialog.PreviousCategory,
                ImageName = arg.AddCategoryDialog.ImageName,
                SetImage = arg.AddCategoryDialog.SetImage,
                L10nCategory = arg.AddCategoryDialog.CategoryL10n,
                New = true
            });
        }
        /// <summary>
        /// Удаление выбраной категории
        /// </summary>
        /// <param name="categoryItem_">Категоря</param>
        public void RemoveItem(CategoryItem categoryItem_)
        {
            // Detaching the item from the panel drops it from later saves and registrations, since
            // both read the panel's children.
            WrapPanel_Category.Children.Remove(categoryItem_);
        }
        #endregion
        /// <summary>
        /// Событие обработки кнопки "Отмена" на окне добавления новой категории
        /// </summary>
        /// <param name="arg">Данные обработки события</param>
        private void AddCategoryDialog_ClickCancle(AddCategoryDialog.ClickCancleEventArgs arg)
        {
            try
            {
                // Errors while hiding the dialog are only traced, so the handler doesn't throw.
                HideMessage(WINDOW_MODIFICATION, customDialog);       
            }
            catch (Exception ex)
            {
                TraceMessage(ex.Message, "AddCategoryDialog_ClickCancle");
            }
        }
        /// <summary>
        /// Загрузка иконок категорий при разворачивании
        /// </summary>
        /// <param name="sender">Объект вызвавший событие</param>
        /// <param name="e">Данные обработки события</param>
        private void Expander_Expanded(object sender, RoutedEventArgs e)
        {
            foreach (CategoryItem item in WrapPanel_Category.Children)
            {
                // Every item's image is reloaded from the mod data each time the expander opens.
                item.SetImageSourse(WINDOW_MODIFICATION.FAST_LOAD_.MOD_DATA);
            }
        }

        /// <summary>
        /// Режим редактирования или просмотра
        /// </summary>
        public TYPE.EditMode EditMODE
        {
            get
            {
                // The mode comes from the header's enabled state alone, not from the panel's
                // visibility.
                if (DockPanel_ExpanderHeader.IsEnabled)
                {
                    return TYPE.EditMode.Edit;
                }
                else
                {
                    return TYPE.EditMode.Read;
                }
            }
            set
            {
                // Edit shows the add panel and enables the header; any other value hides and
                // disables both.
                if (value == TYPE.EditMode.Edit)
                {
                    DockPanel_Panel.Visibility = Visibility.Visible;
                    DockPanel_ExpanderHeader.IsEnabled = true;
                }
                else
                {
                    DockPanel_Panel.Visibility = Visibility.Collapsed;
                    DockPanel_ExpanderHeader.IsEnabled = false;
                }
            }
        }
    }
}
