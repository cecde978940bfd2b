/*
 * Runs mod installations one item at a time and shows their progress. A run starts from RunInstall
 * with one item or with the children of a stack panel. InstallList starts the first queued item,
 * and that item's COMPLETEiNSTAL event calls back into InstallList for the next, until the queue
 * is empty and the finished panel is shown. Each item is handled by a copy or zip installer,
 * chosen from its type and settings. That installer is placed in DockPanel_Installers and gets its
 * target path from NewName. A cancel takes effect only at the next queue step, and the Complite
 * event tells the owner the control is done.
 */
using MODManager_v3.INSTALLER.Installers;
using MODManager_v3.UserControls.Installation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;

namespace MODManager_v3.INSTALLER
{
    /// <summary>
    /// Логика взаимодействия для INSTALLER.xaml
    /// </summary>
   public partial class INSTALLER : UserControl
    {

        /// <summary>
        /// Count of items started since the control was created; it is not reset when a new run
        /// begins, so the shown number keeps growing across runs.
        /// </summary>
        private int NamberInstall;

        #region INIT
        public INSTALLER()
        {

            InitializeComponent();

        }
        
        private MODManager_v3.UserControls.Installation.InstallationWindow InstallationWindow
        {
            get; set;
        }

        
        /// <summary>
        /// Called once per item as it starts, so the displayed number is the position of the item
        /// now being installed.
        /// </summary>
        private void NamberPlus()
        {
            NamberInstall++;
            TextBlock_CountIsInstall.Text = NamberInstall.ToString();
        }
        /// <summary>
        /// Shows the total for a group run; the single-item RunInstall does not call it.
        /// </summary>
        private void SetAllCount(int count_)
        {
            TextBlock_CountIsALL.Text = count_.ToString();
        }
        public string Version
        {
            get
            {
                return TextBlock_Version.Text;
            }
            set
            {
                TextBlock_Version.Text = value;
            }
        }
        public string Avtor
        {
            get
            {
                return TextBlock_Avtor.Text;
            }
            set
            {
                TextBlock_Avtor.Text = value;
            }
        }
        public ImageSource Logo
        {
            get
            {
                return Image_Logo.Source;
            }
            set
            {
                Image_Logo.Source = value;
            }


        }
        private string NameItem
        {
            get
            {
                return TextBlock_NameItem.Text;
            }
            set
            {
                TextBlock_NameItem.Text = value;
            }

        } 
        #endregion

        /// <summary>
        /// Read by InstallList before each item starts; setting it does not stop the item that is
        /// already running.
        /// </summary>
        public bool Cancle { get; set; }
        #region SINGLE_INSTALL
        /// <summary>
        /// Queues just this one item; errors are logged rather than thrown to the caller.
        /// </summary>
        public void RunInstall(MODManager_v3.UserControls.Installation.InstalListItem InstalListItem)
        {
            try
            {
                _list = new List<InstalListItem>() { InstalListItem };
                InstallList();
            }
            catch (Exception ex)
            {
                GLOBAL.Logger_.Error(ex.Message);

            }
        }
        #endregion
        #region GROUP_INSTALL
        /// <summary>
        /// Queue of items still to start. The head is removed once its installation has been
        /// started, and each RunInstall replaces the list rather than appending to it.
        /// </summary>
        List<InstalListItem> _list { get; set; }
        public void RunInstall(StackPanel stackPanel_)
        {
            try
            {
                _list = new List<InstalListItem>();
                // Each child is cast to InstalListItem, so a child of another type throws
                // InvalidCastException and the run is abandoned after the error is logged.
                foreach (InstalListItem ListItem in stackPanel_.Children)
                {
                    _list.Add(ListItem);
                }
                // Logging is wrapped on its own so a failing logger cannot stop the run.
                try
                {
                    GLOBAL.Logger_.Info(">RUN Instalation Mod. Count= " + _list.Count.ToString());
                }
                catch { }
                SetAllCount(_list.Count);
                InstallList();
            }
            catch (Exception ex)
            {
                GLOBAL.Logger_.Error(ex.Message);

            }

        }

        #endregion

        /// <summary>
        /// Advances the queue by one step. It is called once at the start of a run and then from
        /// each item's completion handler, so items run one after another rather than together.
        /// </summary>
        private void InstallList()
        {
            try
            {
                if (Cancle)
                {
                    InstallCancled();
                    return;
                }
                if (_list.Count > 0)
                {
                    NamberPlus();
                    // The handler is attached before the install starts, so a completion raised
                    // during InstallItem is still seen.
                    _list[0].COMPLETEiNSTAL += new InstalListItem.COMPLETEiNSTAL_EventHandler(INSTALLER_COMPLETEiNSTAL);
                    InstallItem(_list[0]);
                    // The item leaves the queue only after InstallItem has started it.
                    _list.RemoveAt(0);
                    return;
                }
                else
                {
                    // Reached when the last item's completion finds the queue empty, or at once
                    // when a run starts with no items.
                    InstallComplite();
                }
            }
            catch (Exception ex)
            {
                GLOBAL.Logger_.Error(ex.Message);

            }
        }

        /// <summary>
        /// Completion callback for the current item: it logs success and pulls the next item from
        /// the queue.
        /// </summary>
        private void INSTALLER_COMPLETEiNSTAL(InstalListItem.COMPLETEiNSTAL_EventArgs arg)
        {
            // Detached at once, so an item installed again in a later run answers only that run.
            arg.InstalListItem.COMPLETEiNSTAL -= INSTALLER_COMPLETEiNSTAL;
            try
            {
                GLOBAL.Logger_.Info(">>>>Instalation Mod>>> OK");
            }
            catch { }
            InstallList();
        }


        #region   NEW INSTALLER M
        #region INSTALLER_CLASS

        /// <summary>
        /// Zip installer bound to one list item. ToZip passes the mod path and an archive target
        /// from NewName to the base class, and UnZip passes a folder target. Its result handlers
        /// write back to the item: success sets CompliteInstall, and failure puts the exception
        /// message in InctalFail and sets the result text font size to 11.
        /// </summary>
        public class NewZipInstallation : ZIP_Installer
        {
            private MODManager_v3.UserControls.Installation.InstalListItem InstalListItem
            {
                get; set;
            }

            public NewZipInstallation(MODManager_v3.UserControls.Installation.InstalListItem InstalListItem_)
            {
                InstalListItem = InstalListItem_;
                // Handlers are hooked in the constructor, before ToZip or UnZip can be called, so
                // no result is missed.
                ZipInstallComplite += new ZIP_Installer.UnZipComplite_EventHandler(ZIP_Installer__ZipInstallComplite);
                ZipErrorComplite += new ZIP_Installer.CopyError_EventHandler(ZIP_Installer__ZipErrorComplite);
            }

            public void ToZip()
            {
                ToZip(InstalListItem.FAST_LOAD.MOD_DATA.ModPath, NewName(InstalListItem, TYPE.ModTYPE.ZIP));
            }
            public void UnZip()
            {
                ExtractZip(InstalListItem.FAST_LOAD.MOD_DATA.ModPath, NewName(InstalListItem, TYPE.ModTYPE.DIRECTORY));
            }

            private void ZIP_Installer__ZipErrorComplite(ZIP_Installer.CopyError_EventArgs arg)
            {


                InstalListItem.InctalFail = arg.Expotion.Message;
                InstalListItem.TextBlock_InstalResult.FontSize = 11;


            }


            private void ZIP_Installer__ZipInstallComplite(ZIP_Installer.UnZipComplite_EventArgs arg)
            {
                InstalListItem.CompliteInstall = true;

            }

        }

        /// <summary>
        /// Copy counterpart of NewZipInstallation. CopyFile copies to an archive-type target and
        /// InstallDir copies to a folder-type target, both named by NewName. Results are written to
        /// the item in the same way.
        /// </summary>
        public class NewCopyInstallation : COPY_Installer
        {
            private MODManager_v3.UserControls.Installation.InstalListItem InstalListItem
            {
                get; set;
            }

            public NewCopyInstallation(MODManager_v3.UserControls.Installation.InstalListItem InstalListItem_)
            {
                InstalListItem = InstalListItem_;

                CopyInstallComplite += new COPY_Installer.CopyComplite_EventHandler(NewCopyInstallation_CopyInstallComplite);
                CopyErrorComplite += new COPY_Installer.CopyError_EventHandler(NewCopyInstallation_CopyErrorComplite);
            }
            public void CopyFile()
            {
                CopyFile(InstalListItem.FAST_LOAD.MOD_DATA.ModPath, NewName(InstalListItem, TYPE.ModTYPE.ZIP));
            }
            public void InstallDir()
            {
                InstallDir(InstalListItem.FAST_LOAD.MOD_DATA.ModPath, NewName(InstalListItem, TYPE.ModTYPE.DIRECTORY));
            }

            private void NewCopyInstallation_CopyErrorComplite(COPY_Installer.CopyError_EventArgs arg)
            {
                InstalListItem.InctalFail = arg.Expotion.Message;
                InstalListItem.TextBlock_InstalResult.FontSize = 11;
            }

            private void NewCopyInstallation_CopyInstallComplite(COPY_Installer.CopyComplite_EventArgs arg)
            {
                InstalListItem.CompliteInstall = true;
            }




        }


        #endregion
        #region SET


        /// <summary>
        /// Installers kept so InstallCancled can set their Cancle flag; each holds the most recent
        /// installer of its kind, which may belong to an earlier item.
        /// </summary>
        private NewCopyInstallation NewCopyInstallation_ { get; set; }
        private NewZipInstallation NewZipInstallation_ { get; set; }
        private void InstallItem(InstalListItem InstalListItem)
        {


            try
            {
                GLOBAL.Logger_.Info(">>>>Instalation Mod>>> " + InstalListItem.FAST_LOAD.MOD_DATA.ModPath + " Settings=" + InstalListItem.Panelka_Panelka.ModTYPE.ToString() + "/" + InstalListItem.Panelka_Panelka.ToZip.ToString() + "/" + InstalListItem.Panelka_Panelka.UnZip.ToString());
            }
            catch
            { }

            // Removes the previous item's installer from the panel before the new one is added.
            DockPanel_Installers.Children.Clear();
            SetData(InstalListItem);
            // A folder is zipped when ToZip is set and otherwise copied as a folder; an archive is
            // extracted when UnZip is set and otherwise copied as a file. For any other ModTYPE no
            // installer is created.
            if (InstalListItem.Panelka_Panelka.ModTYPE == TYPE.ModTYPE.DIRECTORY)
            {
                if (InstalListItem.Panelka_Panelka.ToZip)
                {
                    NewZipInstallation_ = new NewZipInstallation(InstalListItem);
                    // Only the folder-to-archive path takes a compression level, read from the
                    // static setting on InstallationWindow.
                    NewZipInstallation_.SetCompressionLevel = MODManager_v3.UserControls.Installation.InstallationWindow.Setting.CompressionLevel;
                    DockPanel_Installers.Children.Add(NewZipInstallation_);
                    NewZipInstallation_.ToZip();
                }
                else
                {
                    NewCopyInstallation_ = new NewCopyInstallation(InstalListItem);
                    DockPanel_Installers.Children.Add(NewCopyInstallation_);
                    NewCopyInstallation_.InstallDir();

                }

            }
            else if (InstalListItem.Panelka_Panelka.ModTYPE == TYPE.ModTYPE.ZIP)
            {
                if (InstalListItem.Panelka_Panelka.UnZip)
                {
                    NewZipInstallation_ = new NewZipInstallation(InstalListItem);
                    DockPanel_Installers.Children.Add(NewZipInstallation_);
                    NewZipInstallation_.UnZip();
                    return;
                }
                else
                {
                    NewCopyInstallation_ = new NewCopyInstallation(InstalListItem);
                    DockPanel_Installers.Children.Add(NewCopyInstallation_);
                    NewCopyInstallation_.CopyFile();

                }


            }


        }

        private void SetData(InstalListItem InstalListItem)
        {
            NameItem = InstalListItem.Title;
            Version = InstalListItem.Version;
            Avtor = InstalListItem.Avtor;
            Logo = InstalListItem.Logo;
        }

        /// <summary>
        /// Builds the destination path under GLOBAL.ModPath_ for an item, stores it in the item's
        /// NewPath and returns it. Example: a folder source named MyMod with a ZIP target gives the
        /// mod folder joined with the validated name plus ".zip", checked by AuditNewFileName. An
        /// archive source MyMod.zip with a folder target drops the last four characters, then the
        /// path is checked by AuditNewDirName.
        /// </summary>
        public static string NewName(InstalListItem InstalListItem, TYPE.ModTYPE _type)
        {


            string _r;

            try
            {
                // When the item is a duplicate installed with the update switch on, Remove is
                // called on the selected existing copy's mod data before the new name is worked
                // out.
                if (InstalListItem.DublicatInstall.Install)
                {
                    if (InstalListItem.Panelka_Panelka.ToggleSwitchButton_Update.IsChecked.GetValueOrDefault())
                    {
                        if (InstalListItem.Triagle_Triagle.SelectDublicat != null)
                            InstalListItem.Triagle_Triagle.SelectDublicat.UC_Mod_Data_Interface.FAST_LOAD.MOD_DATA.Remove();
                    }
                }

                // Only the file or folder name of the source is kept; it is validated and placed
                // under the mod folder.
                string path = System.IO.Path.Combine(GLOBAL.ModPath_, SHARED_FUNCTIONS.VALID_NAME.Get_Validation_NewNameFile(System.IO.Path.GetFileName(InstalListItem.FAST_LOAD.MOD_DATA.ModPath)));

                if (_type == TYPE.ModTYPE.ZIP)
                {
                    if (InstalListItem.FAST_LOAD.MOD_DATA.ModTYPE == TYPE.ModTYPE.DIRECTORY)
                    {
                        // A folder being zipped gains the archive extension, while an archive
                        // copied as a file keeps its own name.
                        path += ".zip";
                    }
                    _r = SHARED_FUNCTIONS.VALID_NAME.AuditNewFileName(path);
                }
                else
                {
                    if (InstalListItem.FAST_LOAD.MOD_DATA.ModTYPE == TYPE.ModTYPE.ZIP)
                    {
                        // Strips four characters, the length of ".zip", when an archive becomes a
                        // folder.
                        path = path.Remove(path.Length - 4, 4);
                    }
                    _r = SHARED_FUNCTIONS.VALID_NAME.AuditNewDirName(path);
                }
            }
            catch (Exception ex)
            {
                SHARED_FUNCTIONS.TraceMessage(ex.Message, "NewName");
                // On any failure the result is the validated name in the mod folder, with no
                // search for a free name; an archive target keeps its extension.
                _r = System.IO.Path.Combine(GLOBAL.ModPath_, SHARED_FUNCTIONS.VALID_NAME.Get_Validation_NewNameFile(System.IO.Path.GetFileNameWithoutExtension(InstalListItem.FAST_LOAD.MOD_DATA.ModPath)) + (_type == TYPE.ModTYPE.ZIP ? ".zip" : ""));
            }

            InstalListItem.NewPath = _r;
            // Logged only when the destination differs from the source path.
            if (InstalListItem.NewPath != InstalListItem.FAST_LOAD.MOD_DATA.ModPath)
            {
                try
                {
                    GLOBAL.Logger_.Info(">>>>Instalation Mod>>> NEW PATH>>>>>" + InstalListItem.FAST_LOAD.MOD_DATA.FileName + " >>>> " + _r);
                }
                catch { }
            }
            return _r;
        }

        #endregion
        #region INSTALL_COMPLITE
        /// <summary>
        /// Shows the finished panel and stops the progress ring; the owner is told only when the
        /// user presses the button handled by Button_Click.
        /// </summary>
        private void InstallComplite()
        {
            DockPanel_Complite.Visibility = Visibility.Visible;

            ProgressRing_.IsActive = false;


        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Complite_();
        }

        /// <summary>
        /// Raised from the finish button or on cancel, carrying this control so the handler can
        /// tell which installer ended.
        /// </summary>
        public event Complite_EventHandler Complite;
        public delegate void Complite_EventHandler(Complite_EventArgs arg);
        /// <summary>
        /// The null check skips raising the event when nobody is subscribed.
        /// </summary>
        private void Complite_()
        {
            if (Complite != null)
            {
                Complite(new Complite_EventArgs(this));
            }
        }

        public class Complite_EventArgs : System.EventArgs
        {
            private INSTALLER Instaler_;

            public INSTALLER Instaler
            {
                get
                {
                    return Instaler_;
                }
            }
            public Complite_EventArgs(INSTALLER instaler_)
            {
                Instaler_ = instaler_;
            }
        } 
        #endregion
        #endregion

        /// <summary>
        /// Cancel button: it only sets the flag, and the queue acts on it when the current item
        /// completes.
        /// </summary>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            Cancle = true;
        }

        /// <summary>
        /// Passes the cancel to the stored installers of both kinds, then raises Complite directly
        /// without showing the finished panel.
        /// </summary>
        private void InstallCancled()
        {
            if (NewCopyInstallation_ != null) NewCopyInstallation_.Cancle = true;
            if (NewZipInstallation_ != null) NewZipInstallation_.Cancle = true;
            Complite_();
        }
    }
}
