/*
 * Persists application settings as XML through XmlSerializer and moves them between the main
 * window's controls and the GLOBAL static fields. MMCONFIG keeps almost no state of its own. Its
 * properties read and write GLOBAL fields, so serializing it captures the current globals and
 * deserializing writes the file's values straight into them. SaveSerelization(true) first runs
 * SetNewSettings (controls to globals), and GetSetting copies the globals back into the controls.
 * Scrolling changes also restyle every ScrollViewer registered through AddScrolls, and errors are
 * logged rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml.Linq;
using System.IO;
using System.Windows.Controls;

namespace MODManager_v3
{
    public class MMCONFIG_Serialization
    {
        /// <summary>
        /// Holds the instance from the last load. Because its properties forward to GLOBAL, any
        /// MMCONFIG instance reads the same values.
        /// </summary>
        public static MMCONFIG CONFINGS_APP { get; set; } = new MMCONFIG();
        /// <summary>
        /// Built once for the MMCONFIG type and reused by every save and load.
        /// </summary>
        private static readonly XmlSerializer formatter = new XmlSerializer(typeof(MMCONFIG));
        /// <summary>
        /// When _updat is true, the current control states are pulled into GLOBAL before writing.
        /// When false, the globals are written as they are; LoadSerelization does this to create a
        /// missing file.
        /// </summary>
        public static void SaveSerelization(bool _updat)
        {
            if (_updat) SetNewSettings();

            try
            {
                // FileMode.Create truncates an existing file before writing.
                using (FileStream write_data = new FileStream(GLOBAL.MmconfigPath_, FileMode.Create))
                {
                    formatter.Serialize(write_data, CONFINGS_APP);
                    // A logger failure is traced and stopped here, so it never reaches the outer
                    // catch as a save error.
                    try {GLOBAL.Logger_.Info("Save(MM3Config.config)...OK");}
                    catch (Exception eroror) { SHARED_FUNCTIONS.TraceMessage(eroror.Message, "SaveSerelization"); }
                }
            }
            catch (Exception erroe) { GLOBAL.Logger_.Error(erroe.Message); }
        }
        public static void LoadSerelization()
        {
            // Logging is guarded on its own so that a logger failure cannot skip the load.
            try { GLOBAL.Logger_.Info("Load(MM3Config.config)..."); }
            catch (Exception eroror) { SHARED_FUNCTIONS.TraceMessage(eroror.Message, "LoadSerelization"); }
            

            try
            {
                // Without a file, the current globals are written first, so the read below has a
                // file to open unless that write failed.
                if (!FILE_WORKER.ExistsFile(GLOBAL.MmconfigPath_)) SaveSerelization(false);               
            }
            catch (Exception erroe) {GLOBAL.Logger_.Warn(erroe.Message); }
           
            try
            {
                using (FileStream read_data = new FileStream(GLOBAL.MmconfigPath_, FileMode.Open))
                {
                    // Deserializing calls each property setter, so GLOBAL is updated here as a
                    // side effect. A setting absent from the file leaves its global unchanged. A
                    // failure partway can leave some globals already updated while CONFINGS_APP
                    // keeps the previous instance.
                    CONFINGS_APP = (MMCONFIG)formatter.Deserialize(read_data);
                    try { GLOBAL.Logger_.Info("Load(MM3Config.config)...OK"); }
                    catch (Exception eroror) { SHARED_FUNCTIONS.TraceMessage(eroror.Message, "LoadSerelization"); }
                }
            }
            catch (Exception erroe) {GLOBAL.Logger_.Error(erroe.Message); }
        }


        /// <summary>
        /// Reads each control and writes the matching global. An exception stops the rest: settings
        /// assigned before the failing control stay applied, and later ones are skipped.
        /// </summary>
        public static void SetNewSettings()
        {
            try
            {
                // ScrolWidth maps to Vertical and ScrolHeight to Horizontal. With neither checked,
                // scrolling is left unchanged. Assigning through _Scrolling also restyles the
                // registered ScrollViewers.
                if (GLOBAL.MainWindow_.RadioButton_ScrolWidth.IsChecked.GetValueOrDefault())
                {
                    _Scrolling = TYPE.Scrolling.Vertical;
                }
                else if (GLOBAL.MainWindow_.RadioButton_ScrolHeight.IsChecked.GetValueOrDefault())
                {
                    _Scrolling = TYPE.Scrolling.Horizontal;
                }
                // Indexes 0, 1 and 2 map to HIGHT, DEFOULT and LOW. Any other index, such as -1
                // for no selection, keeps the current quality.
                if (GLOBAL.MainWindow_.ComboBox_ImageQality.SelectedIndex == 0)
                {
                    GLOBAL.ImageQuality_ = TYPE.ImageQuality.HIGHT;
                }
                else if (GLOBAL.MainWindow_.ComboBox_ImageQality.SelectedIndex == 1)
                {
                    GLOBAL.ImageQuality_ = TYPE.ImageQuality.DEFOULT;
                }
                else if (GLOBAL.MainWindow_.ComboBox_ImageQality.SelectedIndex == 2)
                {
                    GLOBAL.ImageQuality_ = TYPE.ImageQuality.LOW;
                }
                // GetValueOrDefault turns an indeterminate (null) checkbox into false, here and
                // for every checkbox below.
                if (GLOBAL.MainWindow_.CheckBox_PackingToZip.IsChecked.GetValueOrDefault())
                {
                    GLOBAL.PackingToZip_ = true;
                }
                else GLOBAL.PackingToZip_ = false;

                // Compression follows the first checked button of the three; with none checked it
                // keeps its previous value.
                if (GLOBAL.MainWindow_.RadioButton_Compresion0.IsChecked.GetValueOrDefault())
                {
                    GLOBAL.Compresion_ = 0;
                }
                else if (GLOBAL.MainWindow_.RadioButton_Compresion1.IsChecked.GetValueOrDefault())
                {
                    GLOBAL.Compresion_ = 1;
                }
                else if (GLOBAL.MainWindow_.RadioButton_Compresion2.IsChecked.GetValueOrDefault())
                {
                    GLOBAL.Compresion_ = 2;
                }
                if (GLOBAL.MainWindow_.CheckBox_AvtoRename.IsChecked.GetValueOrDefault())
                {
                    GLOBAL.AvtoRename_ = true;
                }
                else GLOBAL.AvtoRename_ = false;
                if (GLOBAL.MainWindow_.CheckBox_AvtoRepair.IsChecked.GetValueOrDefault())
                {
                    GLOBAL.AvtoRepair_ = true;
                }
                else GLOBAL.AvtoRepair_ = false;


                // Checked means XML is loaded with LoadOptions.None; unchecked preserves
                // whitespace.
                if (GLOBAL.MainWindow_.CheckBox_Xml_markup.IsChecked.GetValueOrDefault())
                {
                    GLOBAL.LoadOptions_ = LoadOptions.None;
                }
                else GLOBAL.LoadOptions_ = LoadOptions.PreserveWhitespace;

                // The displayed directory text is copied as it is, without any check of the path.
                GLOBAL.FarmingSimulator_Directory_ = GLOBAL.MainWindow_.TextBlock_FarmingSimulator_Directory.Text;

                // The index is zero-based while the count starts at 1. Index 0 gives 1 thread and
                // index 3 gives 4; no selection (-1) gives 0.
                GLOBAL.ThreadCount_ = GLOBAL.MainWindow_.ComboBox_ThreadCount.SelectedIndex + 1;

                if (GLOBAL.MainWindow_.CheckBox_DeactiveModFirst.IsChecked.GetValueOrDefault())
                {
                    GLOBAL.DeactiveModFirst_ = true;
                }
                else GLOBAL.DeactiveModFirst_ = false;               
            }
            catch(Exception eroro) 
            {
                GLOBAL.Logger_.Error("Save() SettingError!" + Environment.NewLine + eroro.Message);
            }
        }
        /// <summary>
        /// The reverse of SetNewSettings, copying globals into the controls. For scrolling it only
        /// sets the radio buttons and does not restyle the ScrollViewers.
        /// </summary>
        public static void GetSetting()
        {
            try
            {
                    if (GLOBAL.Scrolling_ == TYPE.Scrolling.Vertical)
                    {
                        GLOBAL.MainWindow_.RadioButton_ScrolWidth.IsChecked = true;
                    }
                    else if (GLOBAL.Scrolling_ == TYPE.Scrolling.Horizontal)
                    {
                        GLOBAL.MainWindow_.RadioButton_ScrolHeight.IsChecked = true;
                    }

                    // An unrecognized quality or compression value leaves its control as it was.
                    if (GLOBAL.ImageQuality_ == TYPE.ImageQuality.HIGHT)
                    {
                        GLOBAL.MainWindow_.ComboBox_ImageQality.SelectedIndex = 0;
                    }
                    else if (GLOBAL.ImageQuality_ == TYPE.ImageQuality.DEFOULT)
                    {
                        GLOBAL.MainWindow_.ComboBox_ImageQality.SelectedIndex = 1;
                    }
                    else if (GLOBAL.ImageQuality_ == TYPE.ImageQuality.LOW)
                    {
                        GLOBAL.MainWindow_.ComboBox_ImageQality.SelectedIndex = 2;
                    }
                    GLOBAL.MainWindow_.CheckBox_PackingToZip.IsChecked = GLOBAL.PackingToZip_;

                    if (GLOBAL.Compresion_ == 0)
                    {
                        GLOBAL.MainWindow_.RadioButton_Compresion0.IsChecked = true;
                    }
                    else if (GLOBAL.Compresion_ == 1)
                    {
                        GLOBAL.MainWindow_.RadioButton_Compresion1.IsChecked = true;
                    }
                    else if (GLOBAL.Compresion_ == 2)
                    {
                        GLOBAL.MainWindow_.RadioButton_Compresion2.IsChecked = true;
                    }

                    GLOBAL.MainWindow_.CheckBox_AvtoRename.IsChecked = GLOBAL.AvtoRename_;
                    GLOBAL.MainWindow_.CheckBox_AvtoRepair.IsChecked = GLOBAL.AvtoRepair_;

                    // Only checks the box for LoadOptions.None. Any other value leaves the box in
                    // whatever state it already had.
                    if (GLOBAL.LoadOptions_ == LoadOptions.None)
                    {
                        GLOBAL.MainWindow_.CheckBox_Xml_markup.IsChecked = true;

                    }

                    GLOBAL.MainWindow_.TextBlock_FarmingSimulator_Directory.Text = GLOBAL.FarmingSimulator_Directory_;

                    // Example: ThreadCount_ 4 selects index 3, while 0 gives -1, which clears the
                    // selection.
                    GLOBAL.MainWindow_.ComboBox_ThreadCount.SelectedIndex = GLOBAL.ThreadCount_ - 1;

                    GLOBAL.MainWindow_.CheckBox_DeactiveModFirst.IsChecked = GLOBAL.DeactiveModFirst_;
                    
            }
            catch (Exception eroro) { GLOBAL.Logger_.Error("MMCONFIG SET() SettingError!" + Environment.NewLine + eroro.Message); }
        }

       /// <summary>
       /// Returns the trimmed text of the first direct child with that name. When there is no such
       /// child, or xElement is null, it logs the error and returns "".
       /// </summary>
       public static string ReadXElement(XElement xElement, string nameXElement)
       {
            try
            {
                return xElement.Element(nameXElement).Value.Trim();
            }
            catch(Exception eroror) { GLOBAL.Logger_.Error(eroror.Message); return ""; }
       }

        /// <summary>
        /// The shape written to the settings file. Apart from Version and the setter of
        /// FastPackDirectory, each property forwards to a GLOBAL field, so the object holds no
        /// separate copy of those settings.
        /// </summary>
        public class MMCONFIG
        {
            /// <summary>
            /// Stored in the instance, not in GLOBAL; a loaded file overwrites it with the value it
            /// contains.
            /// </summary>
            public int Version { get; set; } = 2;

            public TYPE.ImageQuality ImageQuality 
            {
                get
                {
                    return GLOBAL.ImageQuality_;
                }  
                set 
                { 
                    GLOBAL.ImageQuality_ = value; 
                } 
            }
            public TYPE.Scrolling Scrolling 
            {
                get
                {
                    return GLOBAL.Scrolling_;
                }
                set
                {
                    GLOBAL.Scrolling_ = value;
                }
            }
            public bool PackingToZip 
            {
                get
                {
                    return GLOBAL.PackingToZip_;
                }
                set
                {
                    GLOBAL.PackingToZip_ = value;
                }
            }
            public int Compresion 
            {
                get
                {
                    return GLOBAL.Compresion_;
                }
                set
                {
                    GLOBAL.Compresion_ = value;
                }
            }
            public bool AvtoRename 
            {
                get
                {
                    return GLOBAL.AvtoRename_;
                }
                set
                {
                    GLOBAL.AvtoRename_ = value;
                }
            }
            public bool AvtoRepair 
            {
                get
                {
                    return GLOBAL.AvtoRepair_;
                }
                set
                {
                    GLOBAL.AvtoRepair_ = value;
                }
            }
            public LoadOptions LoadOptions_ 
            {
                get
                {
                    return GLOBAL.LoadOptions_;
                }
                set
                {
                    GLOBAL.LoadOptions_ = value;
                }
            }
            public string FarmingSimulator_Directory 
            {
                get
                {
                    return GLOBAL.FarmingSimulator_Directory_;
                }
                set
                {
                    GLOBAL.FarmingSimulator_Directory_ = value;
                }
            }
            public int ThreadCount 
            {
                get
                {
                    return GLOBAL.ThreadCount_;
                }
                set
                {
                    GLOBAL.ThreadCount_ = value;
                }
            }
            public bool DeactiveModFirst 
            {
                get
                {
                    return GLOBAL.DeactiveModFirst_;
                }
                set
                {
                    GLOBAL.DeactiveModFirst_ = value;
                }
            }
            public string FastSetSelectDirectory
            {
                get
                {
                    return GLOBAL.FastSet_SelectDirectory_;
                }
                set
                {
                    GLOBAL.FastSet_SelectDirectory_ = value;
                }
            }

            /// <summary>
            /// The getter builds the list from the main window's FastPackDirectory control, or an
            /// empty &lt;List&gt; element when that control is null. The setter stores a loaded
            /// value in GLOBAL.FastPackDirectory_, not in the control.
            /// </summary>
            public XElement FastPackDirectory
            {
                get 
                {
                    if (GLOBAL.MainWindow_.FastPackDirectory_FastPackDirectory == null)
                    {
                        return new XElement("List");
                    }
                    else return GLOBAL.MainWindow_.FastPackDirectory_FastPackDirectory.GetFastXElement();
                } 
                set { GLOBAL.FastPackDirectory_ = value; }
            }
        }

        /// <summary>
        /// Set-only. It stores the value in GLOBAL and immediately applies it to every registered
        /// ScrollViewer.
        /// </summary>
        public static TYPE.Scrolling _Scrolling
        {
            set { GLOBAL.Scrolling_ = value; SetScroll(value); }
        }

        /// <summary>
        /// Viewers added through AddScrolls. The same viewer can be added twice, and this class
        /// only adds entries, never removes them.
        /// </summary>
        static private List<ScrollViewer> ScrollList = new List<ScrollViewer>();
        public static void AddScrolls(ScrollViewer _scroll) { ScrollList.Add(_scroll); }

        /// <summary>
        /// Horizontal disables the vertical bar and sets the horizontal one to Auto; any other
        /// value does the reverse. Each viewer is disabled and re-enabled, so it ends up enabled
        /// whatever its earlier state. An exception stops the loop, leaving later viewers
        /// unchanged.
        /// </summary>
        static void SetScroll(TYPE.Scrolling _scrolling)
        {
            try
            {
                foreach (var sw in ScrollList)
                {
                    if (_scrolling == TYPE.Scrolling.Horizontal)
                    {
                        sw.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
                        sw.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
                    }
                    else
                    {
                        sw.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
                        sw.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
                    }
                    sw.IsEnabled = false;
                    sw.IsEnabled = true;
                }
            }
            catch (Exception eroror)
            {
                GLOBAL.Logger_.Error(eroror);
            }
        }
    }
}
