/*
 * Loads every mod found in the configured mods folder into MOD_DATA objects and keeps the ones
 * that yield a parsed description file. Preparation_Download subscribes to the LOAD_MOD events and
 * starts the load. Each MOD_DATA produced is added to MOD_DATA_List, and when loading completes
 * the category of each store item is read and the UI sorting is refreshed on the dispatcher. A
 * MOD_DATA reads modDesc.xml from a zip or folder, checks and can rename the mod's file name, and
 * classifies the mod as MOD, MAP or SCRIPT. It then builds the matching child objects and a
 * FAST_LOAD view model that backs its UI card and the activate toggle.
 */
using MODManager_v3.MODManager;
using MODManager_v3.UserControls;
using MODManager_v3.UserControls.MANAGER_ELEMENTS;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using static MODManager_v3.XML_WORKER;

namespace MODManager_v3
{
    public class MOD_MANAGER
    {
        /// <summary>
        /// Loader used by Preparation_Download; its SetMOD_DATA and LoadComplite events drive the
        /// rest of this class, and the thread count comes from the global setting.
        /// </summary>
        public LOAD_MOD Load_Mod = new LOAD_MOD(MOD_DATA.TYPE_Load.Standart) { ThreadCount = GLOBAL.ThreadCount_ };

        /// <summary>
        /// Filled by Load_Mod_SetMOD_DATA while loading runs and read by SortingCategory once
        /// LoadComplite fires.
        /// </summary>
        public List<MOD_DATA> MOD_DATA_List { get; set; } = new List<MOD_DATA>();

        /// <summary>
        /// Shows the progress ring, attaches both handlers before LoadManager starts so that no mod
        /// or completion event is raised without a listener, then loads from GLOBAL.ModPath_.
        /// Exceptions are logged rather than rethrown.
        /// </summary>
        public void Preparation_Download()
        {
            try
            {
                GLOBAL.MainWindow_.ProgresRingTittle = Visibility.Visible;
                GLOBAL.Logger_.Info("Starting loading... (" + GLOBAL.ModPath_ + ")");

                Load_Mod.LoadComplite += Load_Mod_LoadComplite;
                Load_Mod.SetMOD_DATA += Load_Mod_SetMOD_DATA;

                Load_Mod.LoadManager(GLOBAL.ModPath_);
            }
            catch (Exception ex) { GLOBAL.Logger_.Error(ex.Message); }
        }

        /// <summary>
        /// Logs the current thread id and then marshals the UI work through Dispatcher.Invoke,
        /// since this can run off the UI thread where WPF controls may not be touched directly.
        /// </summary>
        private void CompliteLoad()
        {
            GLOBAL.Logger_.Info("Thread ID{0} Completed Load.", System.Threading.Thread.CurrentThread.ManagedThreadId);

            GLOBAL.MainWindow_.Dispatcher.Invoke(DispatcherPriority.Normal, new System.Threading.ThreadStart(delegate
            {
                GLOBAL.MainWindow_.ProgresRingTittle = Visibility.Collapsed;
                // Sorting runs after SortingCategory has placed every store item in a category
                // item, so the refreshed order includes them.
                GLOBAL.MainWindow_.AllMod_All.Sortings_sort.UpdateSorting();
            }));
        }

        /// <summary>
        /// Calls ReadCategory on every store item of every loaded mod.
        /// </summary>
        private void SortingCategory()
        {
            GLOBAL.Logger_.Info(SHARED_FUNCTIONS.LogerMessage("Sorting Category..."));

            try
            {
                foreach (var m in MOD_DATA_List)
                {
                    // Per-mod try so that one mod whose items fail does not stop the remaining
                    // mods from being categorised.
                    try
                    {
                        foreach (var ms in m.ListModification)
                        {
                            ms.ReadCategory();
                        }
                    }

                    catch (Exception ex) { GLOBAL.Logger_.Error(SHARED_FUNCTIONS.LogerMessage("") + ex.Message); }
                }
            }
            catch (Exception ex) { GLOBAL.Logger_.Error(SHARED_FUNCTIONS.LogerMessage("") + ex.Message); }
            finally
            {
                // Runs whether or not the loop threw, so the log always ends with the current
                // category count.
                GLOBAL.Logger_.Info(SHARED_FUNCTIONS.LogerMessage("Complete Sorting Category. CategoryCount=" + CATEGORY.ListCategories.Count));
            }
        }

        /// <summary>
        /// Adds a mod only when XML_Document_ is set. Load assigns it as soon as bytes were read,
        /// even if they did not parse, so mods shown with an error card are kept too. Mods whose
        /// description could not be read at all are dropped.
        /// </summary>
        private void Load_Mod_SetMOD_DATA(MODManager_v3.MODManager.LOAD_MOD.SetMOD_DATAEventArgs arg)
        {
            try
            {
                if (arg.MOD_DATA.XML_Document_ != null)
                {
                    MOD_DATA_List.Add(arg.MOD_DATA);
                }
            }
            catch (Exception ex)
            {
                GLOBAL.Logger_.Error(ex.Message); ;
            }
        }

        /// <summary>
        /// Completion handler: categories are read first and the UI is updated after, because
        /// CompliteLoad's sort relies on the categories being assigned.
        /// </summary>
        private void Load_Mod_LoadComplite(MODManager_v3.MODManager.LOAD_MOD.LoadCompliteEventArgs arg)
        {
            try
            {
                SortingCategory();
                CompliteLoad();
            }
            catch (Exception ex) { GLOBAL.Logger_.Error(ex.Message); }
        }

        /// <summary>
        /// One mod on disk, either a zip file or a folder according to ModTYPE, together with its
        /// parsed description and the objects built from it.
        /// </summary>
        public class MOD_DATA
        {
            public enum TYPE_Load { Standart, Installation }
            public enum StatusLoadMod { Error, Good }

            public FAST_LOAD InstallationFastLoad { get; set; }

            public TYPE.ModTYPE ModTYPE;
            public TYPE.Modification Identificator { get; set; }

            public MODDESC MODDESC_;
            /// <summary>
            /// Name of the description file read from inside the mod by Load and LoadInstalation.
            /// </summary>
            public string ModDesc { get; } = "modDesc.xml";

            public string FileName { get; set; } = "";
            private string ModPath_ = "";
            /// <summary>
            /// Setting the path also updates FileName to the last path part, e.g. a path ending in
            /// "mods\abc.zip" gives "abc.zip".
            /// </summary>
            public string ModPath
            {
                get
                {
                    return ModPath_;
                }
                set
                {
                    ModPath_ = value;
                    FileName = Path.GetFileName(value);
                }
            }

            public XML_Document XML_Document_ { get; set; }
            public bool SuccessfullySaveModDesc { get; set; }
            public bool FoundBadName { get; set; }
            public bool ValidFileNameBool { get; set; } = true;
            public bool NewCategory { get; set; }
            public int CountModification { get; set; }

            public List<MODIFICATION> ListModification = new List<MODIFICATION>();

            public MAP MAP_;
            public SCRIPT SCRIPT_;

            public MODManager_v3.UserControls.UC_Mod_Data_Interface UC_Mod_Data_Interface_ { get; set; }
            public L10N.LOCAL_L10N LOCAL_L10N_ { get; set; }
            public TITLE_SETTER TITLE_SETTER { get; set; }

            /// <summary>
            /// Deletes the mod from disk first and detaches its category and UI entries only if
            /// that succeeds. A failure while detaching is traced but still returns true, because
            /// the file is already gone.
            /// </summary>
            public bool Remove()
            {
                try
                {
                    if (FILE_WORKER.DeleteFile(ModPath, ModTYPE))
                    {
                        try
                        {
                            if (Identificator == TYPE.Modification.MAP)
                            {
                                if (MAP_ != null) MAP_.Remove();
                            }
                            else if (Identificator == TYPE.Modification.SCRIPT)
                            {
                                if (SCRIPT_ != null) SCRIPT_.Remove();
                            }
                            else if (Identificator == TYPE.Modification.MOD)
                            {
                                // Only the MOD kind owns store items; each one removes itself from
                                // its category and vehicle UI.
                                if (ListModification.Count > 0)
                                {
                                    foreach (var ms in ListModification) ms.Remove();
                                }
                            }

                            if (UC_Mod_Data_Interface_ != null) UC_Mod_Data_Interface_.Remove();
                        }

                        catch (Exception ex) { SHARED_FUNCTIONS.TraceMessage(ex.Message, "Remove"); }

                        return true;
                    }

                    return false;
                }
                catch (Exception ex) { GLOBAL.Logger_.Error(ex.Message); return false; }
            }

            /// <summary>
            /// Writes the active flag into the description and saves it; a failed save returns
            /// false with the flag still changed in memory. Renaming then follows: activating
            /// strips every "DEACTIVE_" from the name and deactivating prefixes it, e.g. "abc.zip"
            /// becomes "DEACTIVE_abc.zip".
            /// </summary>
            public bool Deactivate(bool val_)
            {
                MODDESC_.SetGet_ActiveMod = val_;
                if (XML_Document_.Save_ModDesc(ModTYPE, ModPath) == false) return false;

                string newName = Path.GetFileName(ModPath), newPath;
                if (val_)
                {
                    newName = newName.Replace("DEACTIVE_", "");
                }
                else
                {
                    newName = "DEACTIVE_" + newName;
                }

                // The new path is built in the global mods folder, not from the mod's current
                // parent directory.
                newPath = Path.Combine(GLOBAL.ModPath_, newName);

                // ModPath changes only when the rename succeeds. The method returns true once the
                // save has worked, whatever the rename result.
                if (Rename(ModPath, newPath))
                {
                    ModPath = newPath;
                }

                return true;
            }

            /// <summary>
            /// Standard load: the name audit runs before Load so that, after an automatic rename,
            /// the description is read from the new path.
            /// </summary>
            public MOD_DATA(LOAD_MOD.MyQueue.ITEM_LOAD ItemLoad_)
            {
                ModTYPE = ItemLoad_.ModTYPE;
                ModPath = ItemLoad_.ModPath;
                AuditCorectName(ModPath);
                Load();
            }

            public MOD_DATA()
            {
            }

            /// <summary>
            /// Installation load: no name audit and no UI control; LoadInstalation fills
            /// InstallationFastLoad instead.
            /// </summary>
            public MOD_DATA(LOAD_MOD.MyQueue.ITEM_LOAD ItemLoad_, TYPE_Load type_load_)
            {
                ModTYPE = ItemLoad_.ModTYPE;
                ModPath = ItemLoad_.ModPath;
                LoadInstalation();
            }

            /// <summary>
            /// Checks the file name without its extension. FoundBadName records that the original
            /// name failed the check, while ValidFileNameBool records whether the mod ended up with
            /// a valid name; FAST_LOAD turns these into its Rename and BadName flags.
            /// </summary>
            private void AuditCorectName(string modPath_)
            {
                if (SHARED_FUNCTIONS.VALID_NAME.StringIsValid(Path.GetFileNameWithoutExtension(modPath_)) == false)
                {
                    FoundBadName = true;
                    GLOBAL.Logger_.Info(SHARED_FUNCTIONS.LogerMessage("Invalid name=" + Path.GetFileName(ModPath)));
                    try
                    {
                        if (GLOBAL.AvtoRename_)
                        {
                            // Without automatic renaming, or when the rename fails or throws, the
                            // name stays invalid and ValidFileNameBool becomes false.
                            ValidFileNameBool = AvtoRename(modPath_);
                        }
                        else
                        {
                            ValidFileNameBool = false;
                        }
                    }
                    catch (Exception ex) { ValidFileNameBool = false; GLOBAL.Logger_.Error(SHARED_FUNCTIONS.LogerMessage(" ") + ex.Message); }
                }
            }

            /// <summary>
            /// The log line is written before ModPath is reassigned so that it shows the old name
            /// next to the new one. A failed rename leaves ModPath unchanged and returns false.
            /// </summary>
            private bool AvtoRename(string modPath_)
            {
                var validPath = Get_ValidFileName(modPath_);

                if (Rename(modPath_, validPath))
                {
                    try
                    {
                        GLOBAL.Logger_.Info(SHARED_FUNCTIONS.LogerMessage("Mod '" + Path.GetFileName(ModPath) + "' Avto Rename To>" + Path.GetFileName(validPath)));
                    }
                    catch { }
                    ModPath = validPath;

                    return true;
                }

                return false;
            }

            /// <summary>
            /// Keeps the original extension, places the cleaned name in the mods folder, and then
            /// passes the path to the file or directory check depending on whether the mod is a
            /// zip.
            /// </summary>
            private string Get_ValidFileName(string modPath_)
            {
                var name = Path.GetFileNameWithoutExtension(modPath_);
                var Extension_ = Path.GetExtension(modPath_);
                string modsFolder = GLOBAL.ModPath_;

                var valid_str = SHARED_FUNCTIONS.VALID_NAME.ValidNameReturn(name);
                var validPath = Path.Combine(modsFolder, valid_str + Extension_);

                if (ModTYPE == TYPE.ModTYPE.ZIP)
                {
                    return SHARED_FUNCTIONS.VALID_NAME.AuditNewFileName(validPath);
                }
                else
                {
                    return SHARED_FUNCTIONS.VALID_NAME.AuditNewDirName(validPath);
                }
            }

            /// <summary>
            /// Zip mods are single files and the other kind is a folder, so the rename call is
            /// chosen by ModTYPE.
            /// </summary>
            private bool Rename(string filePath, string newPath)
            {
                if (ModTYPE == TYPE.ModTYPE.ZIP)
                {
                    return FILE_WORKER.RenameFile(filePath, newPath);
                }
                else
                {
                    return FILE_WORKER.RenameDirectory(filePath, newPath);
                }
            }

            public TYPE.ReturnData ResultGetByteModDesc { get; set; }
            /// <summary>
            /// Returns null when there is no data or when the data is not a byte array, since the
            /// cast uses "as".
            /// </summary>
            public byte[] GetByteModDesc
            {
                get
                {
                    if (ResultGetByteModDesc.Data != null)
                    {
                        return ResultGetByteModDesc.Data as byte[];
                    }
                    return null;
                }
            }

            /// <summary>
            /// Reads modDesc.xml from the zip or folder. When it parses, the description,
            /// localisation, title setter and kind-specific children are built in order, and then
            /// the FAST_LOAD card. Unparseable bytes lead to an error card. A null result does
            /// nothing, and unread data only logs a warning, so no card is made in either case.
            /// </summary>
            public void Load()
            {
                GLOBAL.Logger_.Info(SHARED_FUNCTIONS.LogerMessage("Loading> " + Path.GetFileName(ModPath)));
                ResultGetByteModDesc = GLOBAL.SHARED_FUNCTIONS_.GetXmlAsByte1(ModTYPE, ModPath, ModDesc);

                if (ResultGetByteModDesc != null)
                {
                    if (ResultGetByteModDesc.Data != null)
                    {
                        XML_Document_ = new XML_Document(ResultGetByteModDesc.Data as byte[]);

                        if (XML_Document_.Document != null)
                        {
                            // Drops the raw bytes once the document exists; GetByteModDesc returns
                            // null from here on.
                            ResultGetByteModDesc.Data = null;

                            // Saves the repaired document only when parsing reported problems and
                            // automatic repair is on; the save result later becomes the card's
                            // Repair flag.
                            if (XML_Document_.ListXmlExceptionMessage.Count > 0 && GLOBAL.AvtoRepair_)
                            {
                                SuccessfullySaveModDesc = XML_Document_.Save_Document(ModTYPE, ModPath, ModDesc);
                            }

                            MODDESC_ = new MODDESC(XML_Document_, this);
                            if (MODDESC_ != null)
                            {
                                LOCAL_L10N_ = MODDESC_.SetGet_LocalL10n;
                                TITLE_SETTER = new TITLE_SETTER(LOCAL_L10N_);
                                // Classification must come after MODDESC_ is set, because
                                // Identification reads its store item and map markers.
                                Identificator = Identification();

                                if (Identificator == TYPE.Modification.MOD)
                                {
                                    // New categories are registered before the store items are
                                    // created, so an item can later find a category that this same
                                    // mod defines.
                                    CheckNewCategory();
                                    CreateModificationClass(MODDESC_.Get_StoreItemsArrey);
                                }
                                else if (Identificator == TYPE.Modification.MAP)
                                {
                                    MAP_ = new MAP(this);
                                }
                                else
                                {
                                    SCRIPT_ = new SCRIPT(this);
                                }

                                // FAST_LOAD is built last because its constructor reads
                                // Identificator, CountModification, the name flags and the repair
                                // result set above.
                                FAST_LOAD FAST_LOAD_ = new FAST_LOAD(this);
                                if (UC_Mod_Data_Interface_ == null)
                                {
                                    // Invoke is synchronous, so UC_Mod_Data_Interface_ is assigned
                                    // by the time Load returns. The control is created on the UI
                                    // thread because it is a WPF element.
                                    GLOBAL.MainWindow_.Dispatcher.Invoke(DispatcherPriority.Normal, new System.Threading.ThreadStart(delegate
                                   {
                                       UC_Mod_Data_Interface_ = new UC_Mod_Data_Interface(FAST_LOAD_);
                                   }));
                                }
                            }
                        }
                        else
                        {
                            ErrorLoadUC_Mod_Data_Interface();
                        }
                    }
                    else
                    {
                        GLOBAL.Logger_.Warn(SHARED_FUNCTIONS.LogerMessage(FileName + " error >> " + ResultGetByteModDesc.Exception.Message));
                    }
                }
            }

            /// <summary>
            /// Error path: the card shows the error status and gets no icon or kind flags, since
            /// the error FAST_LOAD constructor sets only the mod and the status.
            /// </summary>
            private void ErrorLoadUC_Mod_Data_Interface()
            {
                FAST_LOAD FAST_LOAD_ = new FAST_LOAD(this, StatusLoadMod.Error);
                if (UC_Mod_Data_Interface_ == null)
                {
                    GLOBAL.MainWindow_.Dispatcher.Invoke(DispatcherPriority.Normal, new System.Threading.ThreadStart(delegate
                    {
                        UC_Mod_Data_Interface_ = new UC_Mod_Data_Interface(FAST_LOAD_, StatusLoadMod.Error);
                    }));
                }
            }

            /// <summary>
            /// Same read and parse steps as Load, but with no repair save, no name audit, no
            /// children and no UI. Only the description, the classification and
            /// InstallationFastLoad are produced.
            /// </summary>
            private void LoadInstalation()
            {
                ResultGetByteModDesc = GLOBAL.SHARED_FUNCTIONS_.GetXmlAsByte1(ModTYPE, ModPath, ModDesc);

                if (ResultGetByteModDesc != null)
                {
                    if (ResultGetByteModDesc.Data != null)
                    {
                        XML_Document_ = new XML_Document(ResultGetByteModDesc.Data as byte[]);

                        if (XML_Document_.Document != null)
                        {
                            ResultGetByteModDesc.Data = null;
                            MODDESC_ = new MODDESC(XML_Document_, this);

                            if (MODDESC_ != null)
                            {
                                Identificator = Identification();
                                InstallationFastLoad = new FAST_LOAD(this);
                            }
                        }
                        else
                        {
                            InstallationFastLoad = new FAST_LOAD(this, StatusLoadMod.Error);
                        }
                    }
                }
            }

            /// <summary>
            /// Checks run in priority order: any store items make it a MOD even if maps are also
            /// listed, maps without store items make it a MAP, and anything else counts as a
            /// SCRIPT.
            /// </summary>
            private TYPE.Modification Identification()
            {
                if (MODDESC_.Exists_StoreItems)
                {
                    return TYPE.Modification.MOD;
                }
                else if (MODDESC_.Exists_Maps)
                {
                    return TYPE.Modification.MAP;
                }
                else
                {
                    return TYPE.Modification.SCRIPT;
                }
            }

            /// <summary>
            /// Registers each category the description declares. NewCategory keeps only the result
            /// of the last registration; e.g. results true then false leave it false. A failing
            /// entry is logged and the loop goes on.
            /// </summary>
            private void CheckNewCategory()
            {
                var newCategories = MODDESC_.GetSet_NewCategory;

                if (newCategories != null)
                {
                    foreach (var category in newCategories)
                    {
                        try
                        {
                            NewCategory = CATEGORY.RegistryNewCategory(this, category.Name, category.PreviousCategory, category.ImageFilename);
                        }
                        catch (Exception e) { GLOBAL.Logger_.Error(SHARED_FUNCTIONS.LogerMessage(e.Message)); }
                    }
                }
            }

            /// <summary>
            /// CountModification is set from the array length before any item is built, so items
            /// whose constructor throws are still counted. For example, three entries with one
            /// failure give a count of 3 and a list of 2.
            /// </summary>
            private void CreateModificationClass(string[] listStore)
            {
                if (listStore != null)
                {
                    CountModification = listStore.Length;

                    foreach (var storeXmlFile in listStore)
                    {
                        try
                        {
                            ListModification.Add(new MODIFICATION(storeXmlFile, this));
                        }
                        catch (Exception e) { GLOBAL.Logger_.Error(SHARED_FUNCTIONS.LogerMessage(e.Message)); }
                    }
                }
            }

            /// <summary>
            /// One store item XML inside a MOD-kind mod, read from the same zip or folder as its
            /// parent.
            /// </summary>
            public class MODIFICATION
            {
                public MOD_DATA PARENT_MOD_DATA { get; set; }
                public MODManager_v3.UserControls.MANAGER_ELEMENTS.ITEM_VEHICLE ITEM_VEHICLE { get; set; }

                public string XmlFile { get; set; }
                public TYPE.ReturnData ResultGetByteModDesc { get; set; }

                /// <summary>
                /// Deletes the entry from the parent's description and saves it. Only after a
                /// successful save is the item dropped from the parent list and its category; a
                /// failed save restores the last backup so memory matches the file again.
                /// </summary>
                public bool RemoveStoreItem()
                {
                    try
                    {
                        if (PARENT_MOD_DATA.MODDESC_.DeleteStoreItem(XmlFile) == true)
                        {
                            if (PARENT_MOD_DATA.MODDESC_.XML_Document_class.Save_ModDesc(PARENT_MOD_DATA.ModTYPE, PARENT_MOD_DATA.ModPath) == true)
                            {
                                PARENT_MOD_DATA.ListModification.Remove(this);
                                if (Category_UC != null) Category_UC.Remove(this);
                                return true;
                            }
                            else
                            {
                                PARENT_MOD_DATA.MODDESC_.RestoreLastBakupStoreItem();
                                return false;
                            }
                        }
                        return false;
                    }
                    catch (Exception ex) { GLOBAL.Logger_.Error(ex.Message); return false; }
                }

                public byte[] GetByteModDesc
                {
                    get
                    {
                        // Same rule as the parent's getter: null once Load has released the bytes
                        // or when the data is not a byte array.
                        if (ResultGetByteModDesc.Data != null)
                        {
                            return ResultGetByteModDesc.Data as byte[];
                        }
                        return null;
                    }
                }

                public XML_Document XML_Document_ { get; set; }
                /// <summary>
                /// Starts as true and turns false only if a repair save is attempted and fails.
                /// </summary>
                public bool SuccessfullySaveModDesc { get; set; } = true;

                public MODEDITOR MODEDITOR_ { get; set; }

                public MODIFICATION(string storeXmlFile, MOD_DATA ParentModData)
                {
                    XmlFile = storeXmlFile;
                    PARENT_MOD_DATA = ParentModData;
                    Load();
                }

                /// <summary>
                /// Reads XmlFile through the parent's type and path. MODEDITOR_ is created only
                /// when the document parses, and ReadCategory does nothing while it is null.
                /// </summary>
                public void Load()
                {
                    GLOBAL.Logger_.Info(SHARED_FUNCTIONS.LogerMessage("             > " + Path.GetFileName(PARENT_MOD_DATA.ModPath) + " >" + XmlFile + " (" + PARENT_MOD_DATA.FileName + ")"));

                    ResultGetByteModDesc = GLOBAL.SHARED_FUNCTIONS_.GetXmlAsByte1(PARENT_MOD_DATA.ModTYPE, PARENT_MOD_DATA.ModPath, XmlFile);
                    if (ResultGetByteModDesc != null)
                    {
                        if (GetByteModDesc != null)
                        {
                            XML_Document_ = new XML_Document(GetByteModDesc);

                            if (XML_Document_.Document != null)
                            {
                                ResultGetByteModDesc.Data = null;

                                if (XML_Document_.ListXmlExceptionMessage.Count > 0 && GLOBAL.AvtoRepair_)
                                {
                                    SuccessfullySaveModDesc = XML_Document_.Save_Document(PARENT_MOD_DATA.ModTYPE, PARENT_MOD_DATA.ModPath, XmlFile);
                                }

                                MODEDITOR_ = new MODEDITOR(XML_Document_);
                            }
                        }
                        else
                        {
                            GLOBAL.Logger_.Warn(SHARED_FUNCTIONS.LogerMessage(XmlFile + " error>>" + ResultGetByteModDesc.Exception.Message));
                        }
                    }
                }

                #region ***** Commands *****

                /// <summary>
                /// Only detaches the item from its category and vehicle UI; files are left alone,
                /// since the parent's Remove has already deleted the mod. Returns true even when
                /// detaching throws.
                /// </summary>
                public bool Remove()
                {
                    try
                    {
                        if (Category_UC != null) Category_UC.Remove(this);
                        if (ITEM_VEHICLE != null) ITEM_VEHICLE.Remove();
                    }
                    catch (Exception ex) { SHARED_FUNCTIONS.TraceMessage(ex.Message, "Remove"); }

                    return true;
                }

                /// <summary>
                /// No-op when the target is already the current category. Otherwise the item is
                /// removed from the old category before Category_UC is reassigned, because the
                /// removal goes through the old reference.
                /// </summary>
                public void ChangeCategory(UC_Category_Item _newCategory)
                {
                    if (Category_UC == _newCategory) return;

                    CategoryString = _newCategory.Category;
                    if (Category_UC != null)
                    {
                        Category_UC.Remove(this);
                    }
                    _newCategory.Add(this);

                    Category_UC = _newCategory;
                }
                #endregion

                #region ***** Category *****

                public string CategoryString { get; set; }
                public UC_Category_Item Category_UC { get; set; }

                /// <summary>
                /// Takes the category name from the item's XML. An item already in the same
                /// category, or in the no-category item, is left where it is. An item with no
                /// category name goes to "noneX" unless it is already there; all other cases ask
                /// GLOBAL.CATEGORY_ for the category item.
                /// </summary>
                public void ReadCategory()
                {
                    try
                    {
                        if (MODEDITOR_ != null)
                        {
                            CategoryString = MODEDITOR_.GetSet_Category;
                            if (CategoryString != null)
                            {
                                if (Category_UC != null)
                                {
                                    if (Category_UC.Category == CategoryString) return;
                                    else if (Category_UC.Category == MODManager_v3.Properties.Resources.С_NO_CATEGORY) return;
                                }

                                Category_UC = GLOBAL.CATEGORY_.Get_Category(this, CategoryString);
                            }
                            else
                            {
                                if (Category_UC != null)
                                    if (Category_UC.Category == "noneX") return;

                                Category_UC = GLOBAL.CATEGORY_.Get_Category(this, "noneX");
                            }
                        }
                    }
                    catch (Exception ex) { GLOBAL.Logger_.Error(SHARED_FUNCTIONS.LogerMessage("") + ex.Message); }
                }

                #endregion
            }

            /// <summary>
            /// Category link for a MAP-kind mod, placed in a category as soon as it is constructed.
            /// </summary>
            public class MAP
            {
                public MOD_DATA PARENT_MOD_DATA { get; set; }
                public UC_Category_Item Category_UC { get; set; }

                public MAP(MOD_DATA ParentModData)
                {
                    PARENT_MOD_DATA = ParentModData;
                    Category_UC = GLOBAL.CATEGORY_.Get_Category(this);
                }

                public bool Remove()
                {
                    if (Category_UC != null) Category_UC.Remove(this);
                    return true;
                }
            }

            /// <summary>
            /// Category link for a SCRIPT-kind mod, placed in a category as soon as it is
            /// constructed.
            /// </summary>
            public class SCRIPT
            {
                public MOD_DATA PARENT_MOD_DATA { get; set; }
                public UC_Category_Item Category_UC { get; set; }

                public SCRIPT(MOD_DATA ParentModData)
                {
                    PARENT_MOD_DATA = ParentModData;
                    Category_UC = GLOBAL.CATEGORY_.Get_Category(this);
                }

                public bool Remove()
                {
                    if (Category_UC != null) Category_UC.Remove(this);
                    return true;
                }
            }

            /// <summary>
            /// View model for a mod's UI card. Its data properties read and write the in-memory
            /// description directly and save nothing themselves; only Activite goes through
            /// Deactivate, which saves and renames.
            /// </summary>
            public class FAST_LOAD : System.ComponentModel.INotifyPropertyChanged
            {
                /// <summary>
                /// Good unless the error constructor sets it otherwise.
                /// </summary>
                public StatusLoadMod StatusLoad { get; set; } = StatusLoadMod.Good;

                public MOD_DATA MOD_DATA { get; set; }

                #region ***** Data *****

                public bool Activite
                {
                    get { return MOD_DATA.MODDESC_.SetGet_ActiveMod; }
                    set
                    {
                        try
                        {
                            // When Deactivate reports failure, the flag it changed in memory is set
                            // back. PropertyChanged is raised afterwards in either case, so the
                            // toggle re-reads the getter.
                            if (MOD_DATA.Deactivate(value) == false) //изменяем 
                            {
                                MOD_DATA.MODDESC_.SetGet_ActiveMod = !value;
                            }
                            OnPropetryChanged(new System.ComponentModel.PropertyChangedEventArgs("Activite"));
                        }
                        catch (Exception ex) { GLOBAL.Logger_.Error(ex.Message); }
                    }
                }

                public string Title
                {
                    get { return MOD_DATA.MODDESC_.SetGet_Title; }
                    set { MOD_DATA.MODDESC_.SetGet_Title = value; }
                }

                public string DescVersion
                {
                    get { return MOD_DATA.MODDESC_.SetGet_descVersion; }
                    set { MOD_DATA.MODDESC_.SetGet_descVersion = value; }
                }

                public string Version
                {
                    get { return MOD_DATA.MODDESC_.SetGet_Version; }
                    set { MOD_DATA.MODDESC_.SetGet_Version = value; }
                }

                public string Avtor
                {
                    get { return MOD_DATA.MODDESC_.SetGet_Avtor; }
                    set { MOD_DATA.MODDESC_.SetGet_Avtor = value; }
                }

                public string Description
                {
                    get { return MOD_DATA.MODDESC_.SetGet_Description; }
                    set { MOD_DATA.MODDESC_.SetGet_Description = value; }
                }

                public string[] Site
                {
                    get { return MOD_DATA.MODDESC_.SetGet_Site; }
                    set { MOD_DATA.MODDESC_.SetGet_Site = value; }
                }
                public string IconName
                {
                    get { return MOD_DATA.MODDESC_.SetGet_IconFilename; }
                    set { MOD_DATA.MODDESC_.SetGet_IconFilename = value; }
                }

                #endregion

                #region ***** Pack *****

                /// <summary>
                /// Display flags set once by the constructor from the mod's state after loading.
                /// </summary>
                public bool Pack { get; set; }
                public bool Map { get; set; }
                public bool Script { get; set; }
                public bool Repair { get; set; }
                public bool Rename { get; set; } //переименование
                public bool BadName { get; set; } //не правильное имя

                public bool BadDocument { get; set; } //плохой архив
                public bool NewCategory { get; set; }


                public ImageSource Image { get; set; }

                #endregion

                /// <summary>
                /// Sets exactly one kind flag for MAP and SCRIPT. For MOD, Pack is set only with
                /// more than one store item, e.g. a count of 1 leaves it false and 2 sets it.
                /// Rename means a bad name was fixed, and BadName means the name is still invalid.
                /// </summary>
                public FAST_LOAD(MOD_DATA MOD_DATA_)
                {
                    MOD_DATA = MOD_DATA_;

                    if (MOD_DATA_.Identificator == TYPE.Modification.MOD)
                    {
                        if (MOD_DATA_.CountModification > 1) Pack = true;
                    }
                    else if (MOD_DATA_.Identificator == TYPE.Modification.MAP)
                    {
                        Map = true;
                    }
                    else Script = true;

                    Repair = MOD_DATA_.SuccessfullySaveModDesc;
                    if (MOD_DATA_.FoundBadName == true && MOD_DATA_.ValidFileNameBool == true) Rename = true;
                    if (MOD_DATA_.ValidFileNameBool == false) BadName = true;
                    NewCategory = MOD_DATA_.NewCategory;
                    IconName = MOD_DATA_.MODDESC_.SetGet_IconFilename;

                    // Loads the icon named in the description through the shared image converter,
                    // passing the mod and the two size arguments as given.
                    Image = GLOBAL.IMAGE_CONVERTER_.Get_BitmapImage(MOD_DATA_, IconName, 137, 128);
                }

                /// <summary>
                /// Used for mods whose description did not parse; no flags, icon or description
                /// values are read here.
                /// </summary>
                public FAST_LOAD(MOD_DATA MOD_DATA_, StatusLoadMod status_)
                {
                    MOD_DATA = MOD_DATA_;
                    StatusLoad = status_;
                }

                /// <summary>
                /// Two-way binding, so flipping the toggle calls the Activite setter and the
                /// PropertyChanged event it raises pushes the resulting value back to the control.
                /// </summary>
                public void Binding(MahApps.Metro.Controls.ToggleSwitchButton togleButton_)
                {
                    var bnd = new System.Windows.Data.Binding()
                    {
                        Source = this,
                        Path = new PropertyPath("Activite"),
                        Mode = System.Windows.Data.BindingMode.TwoWay
                    };
                    togleButton_.SetBinding(System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty, bnd);
                }

                public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

                public void OnPropetryChanged(System.ComponentModel.PropertyChangedEventArgs e)
                {
                    // The null-conditional call means raising the event with no subscriber does
                    // nothing.
                    PropertyChanged?.Invoke(this, e);
                }
            }
        }
    }
}
