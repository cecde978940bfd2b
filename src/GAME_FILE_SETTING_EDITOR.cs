/*
 * Reads and writes the mod-folder override in the game's settings XML and keeps GLOBAL.ModPath_
 * and DefaultModPath in step with it. Get_modsDirectory returns the override directory when it is
 * active and otherwise the current game version's default mods path. The two setters rewrite the
 * override element and save the file before they change the shared statics.
 */
using System;
using System.IO;
using System.Xml.Linq;

namespace MODManager_v3
{
    public static class GAME_FILE_SETTING_EDITOR
    {
        /// <summary>
        /// Starts true and is cleared by Get_modsDirectory or Set_ModDirectory; only
        /// Set_DefoultModPath sets it back to true.
        /// </summary>
        public static bool DefaultModPath { get; set; } = true;

        /// <summary>read ModFolder</summary>
        public static string Get_modsDirectory()
        {
            try
            {
                if (File.Exists(GLOBAL.GameFileSettingPath_))
                {
                    XElement modsDirectoryOverride = XML_WORKER.ReadXML(GLOBAL.GameFileSettingPath_).Root.Element("modsDirectoryOverride");
                    if (modsDirectoryOverride != null)
                    {
                        // The comparison ignores case, so "True" also counts. A missing active
                        // attribute gives null and falls through to the default path. A missing
                        // directory attribute returns an empty string, not the default path.
                        if (modsDirectoryOverride.Attribute("active")?.Value.ToLower() == "true")
                        {
                            DefaultModPath = false;
                            return modsDirectoryOverride.Attribute("directory")?.Value ?? string.Empty;
                        }
                    }
                }
                return GLOBAL.GamePathsList[GLOBAL.GAME_VERSION].ModsPath;
            }
            catch (Exception e)
            {
                GLOBAL.Logger_.Fatal(e.Message);
                return GLOBAL.GamePathsList[GLOBAL.GAME_VERSION].ModsPath;
            }
        }

        /// <summary>set ModFolder</summary>
        public static void Set_ModDirectory(string _path)
        {
            try
            {
                //update mod xml
                XDocument doc = XML_WORKER.ReadXML(GLOBAL.GameFileSettingPath_);
                // Expects the element and both attributes to exist. If any is missing, the
                // exception is logged as fatal before the save, so neither the file nor the
                // statics change.
                doc.Root.Element("modsDirectoryOverride").Attribute("active").Value = "true";
                doc.Root.Element("modsDirectoryOverride").Attribute("directory").Value = _path;
                doc.Save(GLOBAL.GameFileSettingPath_);

                //set static
                DefaultModPath = false;
                Set_NewModPath(_path);
            }
            catch (Exception e)
            {
                GLOBAL.Logger_.Fatal(e.Message);
            }
        }

        public static void Set_NewModPath(string _path)
        {
            GLOBAL.ModPath_ = _path;
            // The logging is guarded so a logger failure cannot escape after ModPath_ has already
            // changed.
            try { GLOBAL.Logger_.Info("NEW MOD PATH: " + _path); }
            catch (Exception e) { SHARED_FUNCTIONS.TraceMessage(e.Message, nameof(Set_NewModPath)); }
        }

        public static void Set_DefoultModPath()
        {
            try
            {
                //update mod xml
                XDocument doc = XML_WORKER.ReadXML(GLOBAL.GameFileSettingPath_);
                doc.Root.Element("modsDirectoryOverride").Attribute("active").Value = "false";
                // With active set to false, Get_modsDirectory never reads this directory value.
                doc.Root.Element("modsDirectoryOverride").Attribute("directory").Value = "c:/Temp";
                doc.Save(GLOBAL.GameFileSettingPath_);

                //set static
                GLOBAL.ModPath_ = GLOBAL.DefoultModPath;

                DefaultModPath = true;
                try { GLOBAL.Logger_.Info("NEW MOD PATH(Defoult): " + GLOBAL.ModPath_); }
                catch (Exception e) { SHARED_FUNCTIONS.TraceMessage(e.Message, nameof(Set_DefoultModPath)); }
            }
            catch (Exception e)
            {
                GLOBAL.Logger_.Fatal(e.Message);
            }
        }
    }
}
