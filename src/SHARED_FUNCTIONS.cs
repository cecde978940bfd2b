using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using MODManager_v3.UserControls.Dialogs;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;

namespace MODManager_v3
{
    public class SHARED_FUNCTIONS
    {
        private static readonly StringBuilder debLog = new StringBuilder();

        /// <summary>Everything TraceMessage has written since the start, one line a message.</summary>
        public static string DebLog
        {
            get { lock (debLog) return debLog.ToString(); }
        }

        /// <summary>Logs the message with the member it comes from and keeps it for the Debug tab.</summary>
        public static void TraceMessage(string message, string member = "")
        {
            string line = $"[{member}] {message}";
            GLOBAL.Logger_.Warn(LogerMessage(line));
            lock (debLog) debLog.AppendLine($"{DateTime.Now:HH:mm:ss} {line}");
        }

        /// <summary>The message as it goes to the log, marked with the thread that writes it.</summary>
        public static string LogerMessage(string message)
        {
            return $"(ID{Thread.CurrentThread.ManagedThreadId}) {message}";
        }

        public static void ShowMessage(MetroWindow metroWindow, CustomDialog customDialog)
        {
            metroWindow.ShowMetroDialogAsync(customDialog);
        }

        public static void ShowMessage(MetroWindow metroWindow, string title, string text)
        {
            CustomDialog customDialog = new CustomDialog();
            customDialog.Content = new UserDialog(title, text, metroWindow, customDialog);
            ShowMessage(metroWindow, customDialog);
        }

        public static void HideMessage(MetroWindow metroWindow, CustomDialog customDialog)
        {
            metroWindow.HideMetroDialogAsync(customDialog);
        }

        /// <summary>
        /// Of the language codes given, the one that stands first in the saved priority (the order
        /// GLOBAL.LangPriority_ shows); the first code of the list when none stands there.
        /// </summary>
        public static string Get_PrioritiLanguage(List<string> codes)
        {
            try
            {
                foreach (string lang in Properties.Settings.Default.LangPriority)
                {
                    string found = codes.FirstOrDefault(x => string.Equals(x, lang, StringComparison.OrdinalIgnoreCase));
                    if (found != null)
                        return found;
                }
            }
            catch (Exception ex)
            {
                GLOBAL.Logger_.Warn(LogerMessage("Get_PrioritiLanguage: " + ex.Message));
            }
            return codes.FirstOrDefault();
        }

        /// <summary>Reads one file of a mod: an entry of its zip, or a file in its folder.</summary>
        public TYPE.ReturnData GetXmlAsByte1(TYPE.ModTYPE modTYPE, string modPath, string file)
        {
            if (modTYPE == TYPE.ModTYPE.ZIP)
                return GLOBAL.ZIP_WORKER_.Zip_FileExtractByte1(modPath, file);
            return FILE_WORKER.FileReadByte1(Path.Combine(modPath, file));
        }

        /// <summary>A store category that a mod adds (storeItems/newCategories/newCategory).</summary>
        public class NewCategory
        {
            public string Name { get; set; }
            public string ImageFilename { get; set; }
            public string PreviousCategory { get; set; }

            /// <summary>The newCategory element, or null when the category has no name.</summary>
            public XElement GetXelement
            {
                get
                {
                    if (string.IsNullOrEmpty(Name))
                        return null;
                    return new XElement("newCategory",
                        new XAttribute("name", Name),
                        new XAttribute("imageFilename", ImageFilename ?? ""),
                        new XAttribute("previousCategory", PreviousCategory ?? ""));
                }
            }
        }

        /// <summary>
        /// The game's rule for the name of a mod's file or folder: letters, digits and '_', not
        /// beginning with a digit.
        /// </summary>
        public static class VALID_NAME
        {
            private static readonly Regex Valid = new Regex("^[A-Za-z_][A-Za-z0-9_]*$");
            private static readonly Regex Invalid = new Regex("[^A-Za-z0-9_]");

            public static bool StringIsValid(string name)
            {
                return name != null && Valid.IsMatch(name);
            }

            /// <summary>The name with each character the rule forbids made '_', and '_' before a leading digit.</summary>
            public static string ValidNameReturn(string name)
            {
                string valid = Invalid.Replace(name ?? "", "_");
                if (valid.Length == 0 || char.IsDigit(valid[0]))
                    valid = "_" + valid;
                return valid;
            }

            public static string Get_Validation_String(string text)
            {
                return ValidNameReturn(text);
            }

            /// <summary>The path with its name made valid; its folder and extension stay.</summary>
            public static string Get_Validation_NewNameFile(string path)
            {
                string name = ValidNameReturn(Path.GetFileNameWithoutExtension(path)) + Path.GetExtension(path);
                string folder = Path.GetDirectoryName(path);
                return string.IsNullOrEmpty(folder) ? name : Path.Combine(folder, name);
            }

            /// <summary>The path itself when nothing stands there yet, else the first free "name_N.ext".</summary>
            public static string AuditNewFileName(string path)
            {
                return FreePath(path, Path.GetFileNameWithoutExtension(path), Path.GetExtension(path));
            }

            /// <summary>The folder path itself when nothing stands there yet, else the first free "name_N".</summary>
            public static string AuditNewDirName(string path)
            {
                return FreePath(path, Path.GetFileName(path), "");
            }

            private static string FreePath(string path, string name, string extension)
            {
                string folder = Path.GetDirectoryName(path) ?? "";
                string free = path;
                for (int i = 1; File.Exists(free) || Directory.Exists(free); i++)
                    free = Path.Combine(folder, $"{name}_{i}{extension}");
                return free;
            }
        }
    }
}
