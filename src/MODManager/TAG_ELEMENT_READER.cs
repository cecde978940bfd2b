/*
 * Keeps one shared, lazily loaded XML document of tag definitions for the current game version,
 * and offers edits and a save on it. GetTagDocument runs first: it picks a file in the working
 * directory by GLOBAL.GAME_VERSION and falls back to an embedded resource when that file cannot be
 * read. The editing methods each work on the first child of the document root whose local name
 * matches the given element. Every method reads or writes the static TagXml and PathTagXml. Save
 * and ReLoadXDocument use whatever path GetTagDocument last chose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Resources;
using System.Xml.Linq;

namespace MODManager_v3.MODManager
{
    public class TAG_ELEMENT_READER
    {
        /// <summary>
        /// Shared cache of the whole document, where null means nothing is loaded; once it is set,
        /// GetTagDocument returns it without reading the disk again.
        /// </summary>
        public static XDocument TagXml { get; set; }
        /// <summary>
        /// Used as it stands when GetTagDocument has not run yet or the game version has no entry
        /// in its map, so an early ReLoadXDocument or Save targets Tag2019.xml in the working
        /// directory.
        /// </summary>
        private static string PathTagXml { get; set; } = Directory.GetCurrentDirectory() + @"\Tag2019.xml";


        /// <summary>
        /// For example, with GAME_VERSION FarmingSimulator2022 the path becomes the working
        /// directory plus Tag2022.xml; if that file is missing, the embedded resource is loaded and
        /// cached, and a later Save writes it to that path.
        /// </summary>
        public static XDocument GetTagDocument()
        {
            if (TagXml == null)
            {
                Dictionary<GLOBAL.GameVersion, string> map = new Dictionary<GLOBAL.GameVersion, string>
                {
                    { GLOBAL.GameVersion.FarmingSimulator2017, Path.Combine(Directory.GetCurrentDirectory(), "Tag2017.xml") },
                    { GLOBAL.GameVersion.FarmingSimulator2019, Path.Combine(Directory.GetCurrentDirectory(), "Tag2019.xml") },
                    { GLOBAL.GameVersion.FarmingSimulator2022, Path.Combine(Directory.GetCurrentDirectory(), "Tag2022.xml") },
                    { GLOBAL.GameVersion.FarmingSimulator2025, Path.Combine(Directory.GetCurrentDirectory(), "Tag2025.xml") }
                };

                // A version without an entry keeps the previous PathTagXml, which is the
                // Tag2019.xml default unless an earlier call changed it.
                if (map.TryGetValue(GLOBAL.GAME_VERSION, out var path))
                {
                    PathTagXml = path;
                }
                else
                {
                    GLOBAL.Logger_.Warn($"No specific Tag.xml file found for game version {GLOBAL.GAME_VERSION}. Using default.");
                }
                TagXml = LoadTAGxml();
                if (TagXml == null)
                {
                    // If the fallback also yields null, TagXml stays null, so the next call
                    // repeats the whole lookup.
                    TagXml = LoadDefoultTAGxml();
                }
            }
            return TagXml;
        }
        /// <summary>
        /// Returns null rather than throwing, both for a missing file and for any read or parse
        /// failure, which it logs as a warning.
        /// </summary>
        private static XDocument LoadTAGxml()
        {
            try
            {
                GLOBAL.Logger_.Info("LOAD Tag.xml >" + PathTagXml + Environment.NewLine);

                if (File.Exists(PathTagXml))
                {
                    return XDocument.Load(PathTagXml);
                }
                else
                {
                    GLOBAL.Logger_.Warn("NOT FOUND: " + PathTagXml);
                }
            }
            catch (Exception e)
            {
                GLOBAL.Logger_.Warn(e.Message);
            }
            return null;
        }
        /// <summary>
        /// Returns false when nothing is loaded or the write fails; otherwise it overwrites the
        /// file at PathTagXml with the in-memory document.
        /// </summary>
        public static bool Save()
        {
            try
            {
                if (TagXml != null)
                {
                    TagXml.Save(PathTagXml);
                    return true;
                }
            }
            catch (Exception e)
            {
                GLOBAL.Logger_.Error(e.Message);
            }
            return false;
        }
        /// <summary>
        /// Reads only from disk, with no resource fallback; on failure it sets TagXml to null,
        /// dropping the loaded document along with any unsaved edits.
        /// </summary>
        public static bool ReLoadXDocument()
        {
            TagXml = LoadTAGxml();
            if (TagXml == null)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Only updates an element that already exists: with no same-named root child it returns
        /// false and adds nothing, so AddNewElement covers that case.
        /// </summary>
        public static bool MergeXElement(XElement _element)
        {
            try
            {
                if (TagXml != null)
                {
                    var oldElement = TagXml.Root.Element(_element.Name.LocalName);
                    if (oldElement != null)
                    {
                        // The old and new elements are each wrapped in a "marg" element and merged
                        // into a temporary root in that order; the first resulting child then
                        // takes the old element's place.
                        XElement root = new XElement("root");
                        root.XMerge(new XElement("marg", oldElement));
                        root.XMerge(new XElement("marg", _element));
                        oldElement.ReplaceWith(root.Elements().First());
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                GLOBAL.Logger_.Warn(e.Message);
            }
            return false;
        }
        /// <summary>
        /// Appends without checking for a duplicate, so the root can end up with two children of
        /// the same name, and the lookups in this class only ever see the first.
        /// </summary>
        public static bool AddNewElement(XElement _el)
        {
            if (TagXml != null)
            {
                TagXml.Root.Add(_el);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Returns the existing first same-named root child, or null when there is none or nothing
        /// is loaded.
        /// </summary>
        public static XElement SearchingDublicate(XElement _element)
        {
            if (TagXml != null)
            {
                return TagXml.Root.Element(_element.Name.LocalName);
            }
            return null;
        }
        /// <summary>
        /// Swaps the first same-named root child for the given element; returns false when no such
        /// child exists or the swap throws.
        /// </summary>
        public static bool ReplaceDublicate(XElement _element)
        {
            try
            {
                if (TagXml != null)
                {
                    var oldElement = TagXml.Root.Element(_element.Name.LocalName);
                    if (oldElement != null)
                    {
                        oldElement.ReplaceWith(_element);
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                GLOBAL.Logger_.Warn(e.Message);
            }
            return false;
        }
        /// <summary>
        /// Shows a blocking message box on every call, then reads the embedded resource for the
        /// game version; a version missing from the map falls back to the 2019 resource.
        /// </summary>
        private static XDocument LoadDefoultTAGxml()
        {
            try
            {
                GLOBAL.Logger_.Info("LOAD DEFAULT Tag.xml!!!");
                MessageBox.Show("LOAD DEFAULT Tag.xml!!!");
                Dictionary<GLOBAL.GameVersion, string> defaultMap = new Dictionary<GLOBAL.GameVersion, string>
                {
                    { GLOBAL.GameVersion.FarmingSimulator2017, @"\RESOURSE\Tag2017.xml" },
                    { GLOBAL.GameVersion.FarmingSimulator2019, @"\RESOURSE\Tag2019.xml" },
                    { GLOBAL.GameVersion.FarmingSimulator2022, @"\RESOURSE\Tag2022.xml" },
                    { GLOBAL.GameVersion.FarmingSimulator2025, @"\RESOURSE\Tag2025.xml" }
                };

                string selected = defaultMap.ContainsKey(GLOBAL.GAME_VERSION) ? defaultMap[GLOBAL.GAME_VERSION] : @"\RESOURSE\Tag2019.xml";
                StreamResourceInfo resource = Application.GetResourceStream(new Uri(selected, UriKind.RelativeOrAbsolute));
                // Turning a missing resource into an exception sends it to the same catch, so
                // every failure ends as a logged warning and a null result.
                if (resource == null || resource.Stream == null)
                {
                    throw new FileNotFoundException("Resource file not found: " + selected);
                }
                // Load the XDocument from the resource stream
                using (Stream stream = resource.Stream) return XDocument.Load(stream);
            }
            catch (Exception e)
            {
                GLOBAL.Logger_.Warn("Failed to load default TAG XML: " + e.Message);
                return null;
            }

        }
    }
}
