/*
 * Manages a panel of quick-access mod folders, each shown as a FAST_SET_ITEM, plus one built-in
 * default entry. SetReadDocument reads title and directory pairs from GLOBAL.FastPackDirectory_
 * into PathList. Load then creates a panel item for each pair and appends the default entry.
 * Clicking an item makes it the current item and sets the Select and Delete buttons. Select
 * applies the item's folder through GAME_FILE_SETTING_EDITOR and reloads the main window, and
 * Delete removes the item and saves. New folders come from a FastPackAdd form hosted in a shared
 * dialog, and GetFastXElement rebuilds the XML list from the panel's non-default items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml.Linq;
using MahApps.Metro.Controls.Dialogs;

namespace MODManager_v3.UserControls.FastDirectory
{
    /// <summary>
    /// Interaction logic for FastPackDirectory.xaml
    /// </summary>
    public partial class FastPackDirectory : UserControl
    {
        /// <summary>
        /// The item last clicked or matched at load, which is not necessarily the applied one. Load
        /// and SetItem write this field directly, bypassing the property setter, so the Select
        /// button stays disabled for the initial match.
        /// </summary>
        private FAST_SET_ITEM CelectUC_Fast_Item_;

        /// <summary>
        /// A single default entry, created once; SetDefault adds it to the panel after the saved
        /// items.
        /// </summary>
        private readonly FAST_SET_ITEM Defout_FAST_SET_CONTROL_ = new FAST_SET_ITEM(true);
        /// <summary>
        /// One dialog host is reused for every add form; Button_Click replaces its Content each
        /// time.
        /// </summary>
        private readonly CustomDialog CustomDialog = new CustomDialog();

        /// <summary>
        /// Filled by SetReadDocument, which must run before Load. Items added later go into the
        /// panel and here, so adding the same folder again is skipped; saving reads the panel.
        /// </summary>
        private List<FastItem> PathList { get; set; } = new List<FastItem>();

        public FastPackDirectory()
        {
            InitializeComponent();
            MMCONFIG_Serialization.AddScrolls(ScrollViewer_FastSet);
            // Both buttons stay disabled until an item is clicked.
            ButtonDelete = false;
            ButtonCelect = false;
        }

        private bool ButtonDelete
        {
            get => Button_Delete.IsEnabled;
            set => Button_Delete.IsEnabled = value;
        }
        private bool ButtonCelect
        {
            get => Button_CelectPath.IsEnabled;
            set => Button_CelectPath.IsEnabled = value;
        }
        private string LabelPath
        {
            set => Label_path.Content = value;
        }

        public FAST_SET_ITEM CelectUC_Fast_Item
        {
            get => CelectUC_Fast_Item_;
            // Assigning through the property enables Select and shows the item's directory; the
            // click handler later overrides this for bad paths.
            set
            {
                CelectUC_Fast_Item_ = value;
                ButtonCelect = true;
                LabelPath = value.Directory;
            }
        }

        /// <summary>
        /// The saved items come first and the default is appended last, so the default always sits
        /// at the end of the panel. If no saved item matched the current mod path, the default
        /// becomes the current item. In that fallback it is only labelled; it is not marked
        /// Celected.
        /// </summary>
        public void Load()
        {
            try
            {
                foreach (var item in PathList)
                {
                    SetItem(item.Directory, item.Title);
                }

                SetDefault();

                if (CelectUC_Fast_Item_ == null)
                {
                    CelectUC_Fast_Item_ = Defout_FAST_SET_CONTROL_;
                    LabelPath = Defout_FAST_SET_CONTROL_.Directory;
                }
            }
            catch (Exception e)
            {
                GLOBAL.Logger_.Error(e.Message);
            }
        }
        private void SetDefault()
        {
            try
            {
                Defout_FAST_SET_CONTROL_.CllickCelect += new FAST_SET_ITEM.ClickCelect_EventHandler(FAST_SET_CONTROL__CllickCelect);
                Defout_FAST_SET_CONTROL_.Load(GLOBAL.DefoultModPath, "Default");

                // When the game settings report the default path in use, the default entry is
                // marked applied, and SetItem will not mark any saved item.
                if (GAME_FILE_SETTING_EDITOR.DefaultModPath)
                {
                    Defout_FAST_SET_CONTROL_.Celected = true;
                    LabelPath = Defout_FAST_SET_CONTROL_.Directory;
                }

                WrapPanel_FastSet_CelectPath.Children.Add(Defout_FAST_SET_CONTROL_);
            }
            catch (Exception e)
            {
                GLOBAL.Logger_.Error(e.Message);
            }
        }
        public void SetItem(string _path, string _title)
        {
            try
            {
                FAST_SET_ITEM fast_SET_CONTROL = new FAST_SET_ITEM();
                fast_SET_CONTROL.CllickCelect += new FAST_SET_ITEM.ClickCelect_EventHandler(FAST_SET_CONTROL__CllickCelect);
                fast_SET_CONTROL.Load(_path, _title);

                // A saved item is marked applied only when the default path is not in use, its
                // path loaded without error and it equals GLOBAL.ModPath_ ignoring case. For
                // example, "D:\Mods\" matches "d:\mods\" but not "D:\Mods".
                if (!GAME_FILE_SETTING_EDITOR.DefaultModPath && !fast_SET_CONTROL.BadPath && String.Compare(_path, GLOBAL.ModPath_, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    fast_SET_CONTROL.Celected = true;
                    CelectUC_Fast_Item_ = fast_SET_CONTROL;
                    LabelPath = fast_SET_CONTROL.Directory;
                }

                WrapPanel_FastSet_CelectPath.Children.Add(fast_SET_CONTROL);
            }
            catch (Exception e)
            {
                GLOBAL.Logger_.Error(e.Message);
            }
        }

        /// <summary>
        /// Unchecks the previous current item and checks the clicked one. Delete is disabled for
        /// the applied item and the default. Otherwise it is enabled only when the panel holds more
        /// than one child, which means a saved item exists beside the default.
        /// </summary>
        private void FAST_SET_CONTROL__CllickCelect(FAST_SET_ITEM.ClickCelectEventArgs arg)
        {
            try
            {
                if (CelectUC_Fast_Item != null)
                    CelectUC_Fast_Item.Cheked = false;

                arg.FAST_SET_ITEM.Cheked = true;

                if ((arg.FAST_SET_ITEM.Celected || arg.FAST_SET_ITEM.Defoult))
                    ButtonDelete = false;
                else if (WrapPanel_FastSet_CelectPath.Children.Count > 1)
                    ButtonDelete = true;

                CelectUC_Fast_Item = arg.FAST_SET_ITEM;

                // This must follow the property assignment, because that setter turns Select back
                // on. A bad path can be deleted but never applied.
                if (arg.FAST_SET_ITEM.BadPath)
                {
                    ButtonDelete = true;
                    ButtonCelect = false;
                }
            }
            catch (Exception e)
            {
                GLOBAL.Logger_.Error(e.Message);
            }
        }

        private void FastPackAdd__CllickOk(FastPackAdd.ClickOkEventArgs arg)
        {
            // Skips paths already listed and the default path. The dialog closes whether or not
            // anything was added.
            if (PathList.Find(x => x.Directory == arg.FastPackAdd.CelectPath) == null &&
                (arg.FastPackAdd.CelectPath != GLOBAL.DefoultModPath))
            {
                // The panel item is added before saving, so the saved list includes the new
                // folder.
                SetItem(arg.FastPackAdd.CelectPath, arg.FastPackAdd.Title);
                PathList.Add(new FastItem { Directory = arg.FastPackAdd.CelectPath, Title = arg.FastPackAdd.Title });
                SaveXml();
                try
                {
                    GLOBAL.Logger_.Info("FAST_PACK_ADD- " + arg.FastPackAdd.CelectPath);
                }
                catch (Exception e)
                {
                    SHARED_FUNCTIONS.TraceMessage(e.Message, "FastPackAdd__CllickOk");
                }
            }
            // The cancel handler is reused only to hide the dialog; its argument is ignored.
            FastPackAdd__CllickCancle(null);
        }

        private void SaveXml()
        {
            MMCONFIG_Serialization.SaveSerelization(false);
        }

        private void FastPackAdd__CllickCancle(FastPackAdd.ClickCancleEventArgs arg)
        {
            try
            {
                SHARED_FUNCTIONS.HideMessage(GLOBAL.MainWindow_, CustomDialog);
            }
            catch (Exception e)
            {
                SHARED_FUNCTIONS.TraceMessage(e.Message, "FastPackAdd__CllickCancle");
            }
        }
        public XElement GetFastXElement()
        {
            // An empty panel means Load has not filled it, so the XML last read is returned
            // unchanged instead of an empty list.
            if (WrapPanel_FastSet_CelectPath.Children.Count <= 0)
                return GLOBAL.FastPackDirectory_;

            XElement root = new XElement("List");
            // The cast requires every panel child to be a FAST_SET_ITEM. The default entry is
            // skipped because SetDefault recreates it on each load.
            foreach (FAST_SET_ITEM item in WrapPanel_FastSet_CelectPath.Children)
            {
                if (!item.Defoult)
                {
                    // Element names and order match what SetReadDocument reads back.
                    root.Add(new XElement("Item",
                        new XElement("Title", item.Title),
                        new XElement("Directory", item.Directory)));
                }
            }
            try
            {
                GLOBAL.Logger_.Info("GetFastXElement() Count- " + root.Elements().Count().ToString());
            }
            catch (Exception e)
            {
                SHARED_FUNCTIONS.TraceMessage(e.Message, "GetFastXElement");
            }
            return root;
        }
        /// <summary>
        /// Each child element is read whatever its name. A missing Title leaves Title null but the
        /// entry is still added. A missing Directory throws at .Value before Add, so that entry
        /// never reaches PathList.
        /// </summary>
        public void SetReadDocument()
        {

            try
            {
                var fastPackList = GLOBAL.FastPackDirectory_;
                if (fastPackList == null)
                    return;

                foreach (XElement em in fastPackList.Elements())
                {
                    FastItem FI = new FastItem();
                    try
                    {
                        FI.Title = em.Element("Title").Value;
                    }
                    catch (Exception e)
                    {
                        SHARED_FUNCTIONS.TraceMessage(e.Message, "SetReadDocument");
                    }
                    try
                    {
                        FI.Directory = em.Element("Directory").Value;
                        PathList.Add(FI);
                    }
                    catch (Exception e)
                    {
                        SHARED_FUNCTIONS.TraceMessage(e.Message, "SetReadDocument");
                    }
                }
            }
            catch (Exception e)
            {
                GLOBAL.Logger_.Error(e.Message);
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A fresh form is built for each add, so any path or title from an earlier add is
                // not shown.
                FastPackAdd fpa = new FastPackAdd();
                fpa.CllickCancle += new FastPackAdd.ClickCancle_EventHandler(FastPackAdd__CllickCancle);
                fpa.CllickOk += new FastPackAdd.ClickOk_EventHandler(FastPackAdd__CllickOk);
                CustomDialog.Content = fpa;
                SHARED_FUNCTIONS.ShowMessage(GLOBAL.MainWindow_, CustomDialog);
            }
            catch (Exception ex)
            {
                SHARED_FUNCTIONS.TraceMessage(ex.Message, "Button_Click");
            }
        }
        /// <summary>
        /// Clears the applied flag on every panel item, applies the current item's folder and marks
        /// it applied. It then disables both buttons until the next click and reloads the main
        /// window.
        /// </summary>
        private void Button_CelectPath_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (CelectUC_Fast_Item != null)
                {

                    foreach (FAST_SET_ITEM item in WrapPanel_FastSet_CelectPath.Children)
                    {
                        item.Celected = false;
                    }
                    // The default entry is applied through its own setter rather than by passing
                    // its directory.
                    if (CelectUC_Fast_Item.Defoult)
                    {
                        GAME_FILE_SETTING_EDITOR.Set_DefoultModPath();
                    }
                    else
                    {
                        GAME_FILE_SETTING_EDITOR.Set_ModDirectory(CelectUC_Fast_Item.Directory);
                    }

                    CelectUC_Fast_Item.Celected = true;
                    CelectUC_Fast_Item.Cheked = false;
                    ButtonCelect = false;
                    ButtonDelete = false;

                    GLOBAL.MainWindow_.Reload();
                }
            }
            catch (Exception ex)
            {
                GLOBAL.Logger_.Error(ex.Message);
            }
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                if (CelectUC_Fast_Item != null)
                {
                    WrapPanel_FastSet_CelectPath.Children.Remove(CelectUC_Fast_Item);
                    // The list entry is found by exact, case-sensitive directory match, and a
                    // missing entry is ignored.
                    FastItem FI = PathList.Find(x => x.Directory == CelectUC_Fast_Item.Directory);
                    if (FI != null)
                        PathList.Remove(FI);

                    // Both buttons are disabled so the removed item cannot be applied or deleted
                    // again before another click.
                    ButtonDelete = false;
                    ButtonCelect = false;
                    SaveXml();
                }
            }
            catch (Exception ex)
            {
                GLOBAL.Logger_.Error(ex.Message);
            }

        }

        private void ScrollViewer_FastSet_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // With horizontal scrolling disabled, items wrap in rows. Otherwise they stack
            // vertically and wrap into columns that scroll sideways.
            if ((sender as ScrollViewer).HorizontalScrollBarVisibility == ScrollBarVisibility.Disabled)
                WrapPanel_FastSet_CelectPath.Orientation = Orientation.Horizontal;
            else
                WrapPanel_FastSet_CelectPath.Orientation = Orientation.Vertical;
        }

        private void ScrollViewer_FastSet_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            (sender as ScrollViewer).ScrollToHorizontalOffset((sender as ScrollViewer).ContentHorizontalOffset - e.Delta);
        }

        /// <summary>
        /// Holds one saved entry; entries are matched by Directory only.
        /// </summary>
        public class FastItem
        {
            public string Title { get; set; }
            public string Directory { get; set; }
        }
    }
}
