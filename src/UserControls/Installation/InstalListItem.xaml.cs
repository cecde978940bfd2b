/*
 * Each list entry stands for one mod queued for installation. Load stores a FAST_LOAD record and
 * copies its title, version, author, logo, description and mod type into the child controls, then
 * picks a game-version logo. The embedded Panelka's buttons are passed on: install becomes the
 * InstallModification event carrying this item, and delete removes the item from its parent panel.
 * When the owner finds an installed mod that matches, it calls MatchFoundInInstall, which files
 * that mod with Triagle as a duplicate (same author) or a similar mod and sets the marker colour
 * and update switch. Assigning CompliteInstall or InctalFail writes the result text and raises
 * COMPLETEiNSTAL.
 */
using static MODManager_v3.MOD_MANAGER;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using MODManager_v3.UserControls.Installation.Interface;
using MODManager_v3.Properties;
using System.Windows.Media;

namespace MODManager_v3.UserControls.Installation
{
    /// <summary>
    /// Interaction logic for InstalListItem.xaml
    /// </summary>
    public partial class InstalListItem : UserControl
    {
        #region [ПАРАМЕТРЫ ДЛЯ ДЕЛЕГАТОВ СОБЫТИЙ]
        /// <summary>
        /// УСТАНОВКА ЗАВЕРШЕНА
        /// </summary>
        public delegate void COMPLETEiNSTAL_EventHandler(COMPLETEiNSTAL_EventArgs arg);

        /// <summary>
        /// Carries the item whose installation ended, so one handler can serve every entry in the
        /// list.
        /// </summary>
        public class COMPLETEiNSTAL_EventArgs : EventArgs
        {
            public InstalListItem InstalListItem { get; set; }
            public COMPLETEiNSTAL_EventArgs(InstalListItem instalListItem_)
            {
                InstalListItem = instalListItem_;
            }
        }

        /// <summary>
        /// ЗАПРОС НА УСТАНОВКУ МОДА
        /// </summary>
        public delegate void InstallModification_EventHandler(Install_EventArgs arg);

        /// <summary>
        /// Arguments for InstallModification; the item is fixed when the arguments are constructed
        /// and is read-only afterwards.
        /// </summary>
        public class Install_EventArgs : EventArgs
        {
            private InstalListItem InstalListItem_;
            public InstalListItem InstalListItem
            {
                get
                {
                    return InstalListItem_;
                }
            }

            public Install_EventArgs(InstalListItem instalListItem_) : base()
            {
                InstalListItem_ = instalListItem_;
            }
        }
        #endregion [ПАРАМЕТРЫ ДЛЯ ДЕЛЕГАТОВ СОБЫТИЙ]
        /// <summary>
        /// НАЗВАНИЕ МОДА
        /// </summary>
        public string Title
        {
            get { return TextBlock_Title.Text; }
            set { TextBlock_Title.Text = value; }
        }

        /// <summary>
        /// ВЕРСИЯ
        /// </summary>
        public string Version
        {
            // Label content is null until a version is assigned, so it reads as "" instead, which
            // MatchFoundInInstall checks for before comparing versions.
            get { return (Label_Version.Content ?? "").ToString(); }
            set { Label_Version.Content = value; }
        }

        /// <summary>
        /// АВТОР
        /// </summary>
        public string Avtor
        {
            get { return (Label_Avtor.Content ?? "").ToString(); }
            set { Label_Avtor.Content = value; }
        }

        /// <summary>
        /// ОПИСАНИЕ МОДА
        /// </summary>
        public string Description
        {
            get { return TextBlock_Description.Text; }
            set { TextBlock_Description.Text = value; }
        }

        /// <summary>
        /// ИЗОБРАЖЕНИЕ МОДА
        /// </summary>
        public ImageSource Logo
        {
            get { return Image_Logo.Source; }
            set { Image_Logo.Source = value; }
        }

        /// <summary>
        /// ИЗОБРАЖЕНИЕ ВЕРСИИ ИГРЫ 
        /// </summary>
        public ImageSource LogoGameVersion
        {
            get { return Image_GameVersion.Source; }
            set { Image_GameVersion.Source = value; }
        }
        /// <summary>
        /// GLOBAL.LogoPaths is searched in order for the first pair whose key, called as a test on
        /// the parsed number, accepts it, and that pair's value is the image path. When no pair
        /// matches, the path is empty, and only a warning is logged.
        /// </summary>
        private void SetGameVersionLogo(string _descVersion)
        {
            try
            {
                // Non-numeric text throws here and is caught below, which leaves the logo
                // unchanged; a null string converts to 0 and is matched like any other number.
                int version = Convert.ToInt32(_descVersion);
                string imagePath = GLOBAL.LogoPaths
                    .FirstOrDefault(pair => pair.Key(version)).Value;

                if (!string.IsNullOrEmpty(imagePath))
                {
                    LogoGameVersion = IMAGE_CONVERTER.Get_BitmapImage(imagePath);
                }
                else
                {
                    GLOBAL.Logger_.Warn($"Unrecognized descVersion: {_descVersion}");
                }
            }
            catch (Exception ex)
            {
                // The error is only logged, so SetFastValue still goes on to set Description
                // afterwards.
                GLOBAL.Logger_.Error($"Failed to set game version logo: {ex.Message}");
            }
        }

        /// <summary>
        /// Holds the record given to Load; it stays null until Load runs.
        /// </summary>
        public MOD_DATA.FAST_LOAD FAST_LOAD { get; set; }

        /// <summary>
        /// ИМЯ ДЛЯ ХРАНЕНИЯ В ПАПКЕ
        /// </summary>
        public String InstallationName { get; set; }

        private bool CompliteInstal_ = false;

        /// <summary>
        /// Shows the installed text and raises the completion event, whose handlers read the flag.
        /// </summary>
        public bool CompliteInstall
        {
            set
            {
                {
                    CompliteInstal_ = value;
                    TextBlock_InstalResult.Text = MODManager_v3.Properties.Resources.INSTALLED + "!";
                }
                // Raised on every assignment, even when the value has not changed.
                COMPLETEiNSTAL_();
            }
            get
            {
                return CompliteInstal_;
            }
        }

        /// <summary>
        /// Write-only. The text replaces the result line and the same completion event is raised,
        /// but the CompliteInstall flag is left as it was, so handlers tell failure from success by
        /// that flag.
        /// </summary>
        public string InctalFail
        {
            set
            {
                TextBlock_InstalResult.Text = value;

                COMPLETEiNSTAL_();
            }
        }

        public string NewPath { get; set; } = ""; ////ПРИ ОБЬЕДИНЕНИИ В ОДНУ ПАПУ НОВИЙ ПАТЬ БУДЕТ УКАЗЫВАТЬ НА НОВОЕ МЕСТО ПАПКИ

        /// <summary>
        /// Set to true by MatchFoundInInstall when an installed mod by the same author is found;
        /// nothing in this class sets it back to false.
        /// </summary>
        public DublicatInstal DublicatInstall = new DublicatInstal();
        public class DublicatInstal
        {
            public bool Install { get; set; }
            public DublicatInstal()
            {
            }
        }

        public InstalListItem()
        {
            InitializeComponent();

            #region ПАПКА
            Panelka_Panelka.InstallEvent += Panelka_Panelka_InstallEvent;
            Panelka_Panelka.DeleteEvent += Panelka_Panelka_DeleteEvent;
            #endregion [ПАПКА]
        }

        /// <summary>
        /// If the item is not directly inside a StackPanel, the cast gives null and the removal
        /// throws.
        /// </summary>
        private void Panelka_Panelka_DeleteEvent(Panelka.DeleteEventArgs arg)
        {
            (this.Parent as StackPanel).Children.Remove(this);
        }

        /// <summary>
        /// The panel's arguments carry nothing, so they are replaced by arguments that name this
        /// item.
        /// </summary>
        private void Panelka_Panelka_InstallEvent(Panelka.InstallEventArgs arg)
        {
            InstallModification_();
        }

        /// <summary>
        /// Returns this item so that creating and loading can be chained. The record is stored
        /// first, so it is kept even if filling the controls fails; any exception, such as a null
        /// record, is logged and the item comes back partly filled.
        /// </summary>
        public InstalListItem Load(MOD_DATA.FAST_LOAD InstalFastLoad_)
        {
            try
            {
                FAST_LOAD = InstalFastLoad_;

                SetFastValue(InstalFastLoad_);

                Panelka_Panelka.ModTYPE = InstalFastLoad_.MOD_DATA.ModTYPE;
            }
            catch (Exception exc)
            {
                GLOBAL.Logger_.Error(exc.Message);
            }

            return this;
        }

        /// <summary>
        /// The mod type goes first, so the panel hides the archive or unarchive section before the
        /// text fields are filled.
        /// </summary>
        private void SetFastValue(MOD_DATA.FAST_LOAD InstalFastLoad_)
        {
            Panelka_Panelka.ModTYPE = InstalFastLoad_.MOD_DATA.ModTYPE;
            Title = InstalFastLoad_.Title;
            Version = InstalFastLoad_.Version;
            Avtor = InstalFastLoad_.Avtor;

            Logo = InstalFastLoad_.Image;

            SetGameVersionLogo(InstalFastLoad_.DescVersion);

            Description = InstalFastLoad_.Description;
        }
        

        
        /// <summary>
        /// The found mod is an installed one that matched this queued mod. If the authors are
        /// equal, ignoring case ("Avtor" and "avtor" count as equal), it is a duplicate: the update
        /// panel is shown and the entry is added to Triagle's duplicate list. If they differ, it
        /// goes to the similar list.
        /// </summary>
        public void MatchFoundInInstall(UC_Mod_Data_Interface found_)
        {
            var dublicateClass = new Triagle.DublicateClass()
            {
                UC_Mod_Data_Interface = found_
            };
            if (String.Compare(Avtor, found_.Avtor, StringComparison.OrdinalIgnoreCase) == 0)
            {
                DublicatInstall.Install = true;
                Panelka_Panelka.StackPanel_Update.Visibility = Visibility.Visible;
                try
                {
                    // If either version is empty, no comparison is made, and the duplicate is
                    // still added below without a message.
                    if (found_.Version != "" && Version != "")
                    {
                        // Versions are compared part by part as numbers, so an installed "1.10" is
                        // newer than a queued "1.9"; text that is no version number is compared as
                        // text. An installed "1.2" against a queued "1.3" gives a negative result,
                        // so the update message is shown and the update switch is turned on.
                        int compres = System.Version.TryParse(found_.Version, out System.Version installed) && System.Version.TryParse(Version, out System.Version queued)
                            ? installed.CompareTo(queued)
                            : String.Compare(found_.Version, Version, StringComparison.OrdinalIgnoreCase);//(Встановити старіше) 0 - однакові, 1 - перший свіжіший, -1 - другий свіжіший
                        // A result of 0 means the versions are the same. A positive result means
                        // the installed copy is newer than the queued one, which is reported as
                        // OldVersion.
                        if (compres == 0)
                        {
                            // The same message sets the marker colour and is stored in the entry
                            // handed to Triagle.
                            Triagle_Triagle.SetStandartMessage = dublicateClass.Message = Triagle.StandartMessages.Installed;
                        }
                        else if (compres > 0)
                        {
                            Triagle_Triagle.SetStandartMessage = dublicateClass.Message = Triagle.StandartMessages.OldVersion;
                        }
                        else if (compres < 0)
                        {
                            Triagle_Triagle.SetStandartMessage = dublicateClass.Message = Triagle.StandartMessages.NewVersion;
                            Panelka_Panelka.ToggleSwitchButton_Update.IsChecked = true;
                        }
                    }
                }
                catch (Exception exc)
                {
                    // The failure is only traced, and the entry is still added to the duplicate
                    // list just below.
                    SHARED_FUNCTIONS.TraceMessage(exc.Message, "MatchFoundInInstall");
                }
                Triagle_Triagle.AddDublicateList(dublicateClass);

            }
            else
            {

                // Different authors mean a related but separate mod, so it is listed as similar
                // and the update panel stays as it was.
                Triagle_Triagle.SetStandartMessage = dublicateClass.Message = Triagle.StandartMessages.Similar;
                Triagle_Triagle.AddSimilarList(dublicateClass);
            }
        }

        #region [СОБЫТИЯ]
        public event InstallModification_EventHandler InstallModification;
        /// <summary>
        /// The event is raised only when someone has subscribed, which avoids invoking a null
        /// delegate.
        /// </summary>
        private void InstallModification_()
        {
            if (InstallModification != null)
            {
                InstallModification(new Install_EventArgs(this));
            }
        }
        //=============
        public event COMPLETEiNSTAL_EventHandler COMPLETEiNSTAL;
        /// <summary>
        /// Called by both CompliteInstall and InctalFail; the arguments carry this item.
        /// </summary>
        private void COMPLETEiNSTAL_()
        {
            if (COMPLETEiNSTAL != null)
            {
                COMPLETEiNSTAL(new COMPLETEiNSTAL_EventArgs(this));
            }
        }
        #endregion [СОБЫТИЯ]
    }
}
