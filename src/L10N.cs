/*
 * Translates keys into text from two sources: a process-wide table of <e k=... v=...> entries,
 * read from a zip in the L10N folder chosen by game version, and per-instance lists of XML
 * elements keyed by a "name" attribute. The global table loads lazily. Get_GlobalL10N compares the
 * language of the last Preload with the first entry of GLOBAL.LangPriority_ and reloads when they
 * differ, so changing that priority swaps the table on the next lookup. Each successful load also
 * rebuilds the "function_" list. LOCAL_L10N tries its own elements first, then the global table,
 * and most lookups hand back their key when nothing matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.IO;

namespace MODManager_v3
{
    public class L10N
    {
        /// <summary>
        /// Shared by every caller. A successful load replaces it whole; a failed load leaves the
        /// previous document in place.
        /// </summary>
        public static XDocument DocumentL10N { get; set; }
        private static string Id_Document { get; set; } = "";
        /// <summary>
        /// Для случая если нет перевода выдает с языка ModDesc.xml
        /// </summary>
        public static string Get_Plus_l10n(string paramert_, string l10n_)
        {
            // Example: "a" and "b" look up "ab". When the table has no "ab", the lookup returns
            // "ab" itself, the comparison below matches, and the caller gets "b". The match
            // ignores case, so a stored value that differs from the key only in case also counts
            // as a miss.
            string key = paramert_ + l10n_;
            string translation =  Get_GlobalL10N(key);
            if (string.Compare(key, translation, StringComparison.OrdinalIgnoreCase) == 0)
            {
                return l10n_;
            }
            return translation;
        }

        public static string Get_GlobalL10N(string str)
        {
            try
            {
                // The id can match while no document is loaded, so both checks are needed; that
                // case falls through to another load attempt. After a successful Preload the id
                // matches and the document is set, so the recursive call searches and does not
                // recurse again. An empty LangPriority_ throws here and ends in the catch.
                if (string.Compare(Id_Document, GLOBAL.LangPriority_[0], StringComparison.OrdinalIgnoreCase) == 0 && DocumentL10N != null)
                {
                    return SearhL10n(str);
                }
                else if (Preload(GLOBAL.LangPriority_[0])) return Get_GlobalL10N(str);
                return str;
            }
            catch (Exception eroro)
            {
                GLOBAL.Logger_.Warn(SHARED_FUNCTIONS.LogerMessage(eroro.Message));
                return str;
            }
        }

        /// <summary>
        /// Switches the global table to a language and reports whether the archive entry was read
        /// and parsed.
        /// </summary>
        public static bool Preload(string language)
        {
            Id_Document = language;
            return LoadL10n(language);
        }
        
        /// <summary>
        /// Unknown game versions fall back to l10n2019.zip. The entry is "l10n_" + language +
        /// ".xml", so language "de" reads "l10n_de.xml". A missing archive or entry, or bad XML,
        /// returns false.
        /// </summary>
        private static bool LoadL10n(string language)
        {
            try
            {
                var l10nfilenames = new Dictionary<GLOBAL.GameVersion, string>
                {
                    { GLOBAL.GameVersion.FarmingSimulator2017, "l10n2017.zip" },
                    { GLOBAL.GameVersion.FarmingSimulator2019, "l10n2019.zip" },
                    { GLOBAL.GameVersion.FarmingSimulator2022, "l10n2022.zip" },
                    { GLOBAL.GameVersion.FarmingSimulator2025, "l10n2025.zip" }
                };
                string fileName = l10nfilenames.ContainsKey(GLOBAL.GAME_VERSION) ? l10nfilenames[GLOBAL.GAME_VERSION] : "l10n2019.zip";
                string fileXml = "l10n_" + language + ".xml";

                // The path is built from the process's current working directory, not the
                // executable's folder, so it depends on where the program was started.
                string l10nPath = Path.Combine(Directory.GetCurrentDirectory(), "L10N", fileName);

                if (File.Exists(l10nPath))
                {
                    using (var stream = ZIP_WORKER.ZipExtractStream(l10nPath, fileXml))
                    {
                        DocumentL10N = XDocument.Load(stream);
                        GLOBAL.Logger_.Info("LOADED " + fileName + " > " + fileXml + Environment.NewLine);
                        // This runs before returning, so the function list always describes the
                        // document just assigned.
                        LoadFunctions(DocumentL10N);
                        return true;
                    }
                }
                else
                {
                    GLOBAL.Logger_.Warn("NOT FOUND: '" + fileName + "'");
                    return false;
                }
            }
            catch(Exception erroe)
            {
                GLOBAL.Logger_.Warn("Error loading localization: " + erroe.Message);
                return false;
            }
        }

        /// <summary>
        /// Scans every "e" under the root in document order with a case-sensitive key match, so the
        /// first of several duplicate keys wins. An entry without "k", or a matching one without
        /// "v", throws, and the catch returns the key.
        /// </summary>
        private static string SearhL10n(string str) // Ищет $1n10....
        {
            try
            {
                foreach (var entry in DocumentL10N.Root.Descendants("e"))
                {
                    if (string.Compare(entry.Attribute("k").Value, str, StringComparison.Ordinal) == 0)
                    {
                        return entry.Attribute("v").Value;
                    }
                }
            }
            catch (Exception eroro)
            {
                SHARED_FUNCTIONS.TraceMessage(eroro.Message, "SearhL10n");
                return str;
            }
            return str;
        }

        /// <summary>
        /// Replaced on each successful load; empty until the first one.
        /// </summary>
        public static List<StandartGameFunktions> Get_StandartGameFunktionsList { get; set; } = new List<StandartGameFunktions>();
        public class StandartGameFunktions
        {
            public string TitleFun { get; set; } = "";
            public string L10nFun { get; set; } = "";
        }
        private static void LoadFunctions(XDocument doc)
        {            
            // Keeps entries whose key contains "function_" anywhere, not only at the start; for
            // example "x_function_y" is included. L10nFun gets the key and TitleFun the translated
            // text. An entry without "k" throws out of here into LoadL10n's catch, after
            // DocumentL10N has already been replaced.
            Get_StandartGameFunktionsList = doc.Descendants("e")
                .Where(t => t.Attribute("k").Value.IndexOf("function_") > -1)
                .Select
                (t => new StandartGameFunktions
                {
                    L10nFun = t.Attribute("k").Value,
                    TitleFun = t.Attribute("v").Value
                }
                ).ToList();
        }



        /// <summary>
        /// Per-owner set of localized elements that is searched before the global table; callers
        /// fill it through Add and Remove.
        /// </summary>
        public class LOCAL_L10N
        {
            public List<L10N_ITEM> LIST_L10N = new List<L10N_ITEM>();

            public string Get_LocalL10n(string str)
            {
                try
                {
                    // The prefix is stripped before both lookups, so local names and global keys
                    // are matched without "$l10n_".
                    str = ValidStr(str);
                    string val = str;
                    if (SearhName(ref val)) return val;
                    else return Get_GlobalL10N(str);
                }
                catch(Exception eroro)
                {
                    SHARED_FUNCTIONS.TraceMessage(eroro.Message, "Get_LocalL10n");
                    return str;
                }
             
            }

            /// <summary>
            /// Example: "$l10n_title" becomes "title". The length must exceed 6, so a bare "$l10n_"
            /// is kept whole. The prefix match is case-sensitive, and a null argument throws.
            /// </summary>
            public static string ValidStr(string str)
            {               
                if (str.Length > 6 && string.Compare(str.Substring(0, 6), "$l10n_", StringComparison.Ordinal) == 0)
                {
                    str = str.Remove(0, 6);
                }
                return str;
            }

            /// <summary>
            /// The first element whose "name" equals the key exactly wins, and str is overwritten
            /// only on a match. An item with a null element or no "name" throws, which
            /// Get_LocalL10n catches and answers with the stripped key.
            /// </summary>
            private bool SearhName(ref string str)
            {
                foreach (var item_ in LIST_L10N)
                {
                    if (string.Compare(item_.Xelement.Attribute("name").Value, str, StringComparison.Ordinal) == 0)// Searh $10n
                    {
                        str = Get_CultureValue(item_.Xelement);
                        return true;
                    }
                }
                return false;
            }
            
            public static string Get_CultureValue(XElement xElement)
            {
                try
                {
                    // Without child elements, the element's own text is the value.
                    if (xElement.Elements().Count() > 0)
                    {
                        var langList = new List<string>();
                        foreach (var culture in xElement.Elements())
                        {
                            string cul = culture.Name.LocalName;
                            // A child whose name equals the first priority language, ignoring
                            // case, is returned at once. Otherwise only two-letter child names are
                            // collected as candidates.
                            if (string.Compare(cul, GLOBAL.LangPriority_[0], StringComparison.OrdinalIgnoreCase) == 0)
                            {
                                return culture.Value;
                            }
                            else if (cul.Length == 2) langList.Add(cul);
                        }
                        // The chosen name is looked up case-sensitively. If no child has that
                        // name, Value on null throws, and the catch returns the parent's Value:
                        // the text of all its children joined together.
                        string readlang = SHARED_FUNCTIONS.Get_PrioritiLanguage(langList);
                        return xElement.Element(readlang).Value;
                    }
                    else return xElement.Value;
                }
                catch (Exception eroror)
                {
                    GLOBAL.Logger_.Warn(SHARED_FUNCTIONS.LogerMessage(eroror.Message));
                    return xElement.Value;
                }
            }

            public void Add(L10N_ITEM item_) { LIST_L10N.Add(item_); }
            public void Remove(L10N_ITEM item_) { LIST_L10N.Remove(item_); }
            public class L10N_ITEM
            {
                public XElement Xelement { get; set; }

                public string Get_TitleCulture() 
                {
                    if (Xelement != null) return Get_CultureValue(Xelement);
                    else return ""; 
                }

                /// <summary>
                /// Returns the element's "name" attribute, or "" after tracing when the element or
                /// attribute is missing.
                /// </summary>
                public string Get_L10n()
                {
                    try
                    {
                        return Xelement.Attribute("name").Value;
                    }
                    catch(Exception eroror)
                    {
                        SHARED_FUNCTIONS.TraceMessage(eroror.Message, "Get_L10n");
                    }
                    return "";
                }
            }
        }
    }
}
