/*
 * Holds start-up helpers for the program environment. The first puts assembly, system, culture and
 * game-version values into NLog's global diagnostics context and writes one entry through the
 * "headerlogger" logger. Set_GlobalCulture applies the configured UI language and stores the
 * resulting culture name back into the settings. Get_FarmingSimulator_Directory looks up the
 * game's install folder in the uninstall registry keys and accepts it only when Verification finds
 * its data\store folder.
 */
using Ionic.Zip;
using Microsoft.Win32;
using MODManager_v3.Properties;
using NLog;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;

namespace MODManager_v3
{
    class SET_PROGRAM_SETTING
    {
        #region *****Software and system settings*****
        public void Set_GlobalDiagnosticsContext()
        {
            // Values set here can be used by NLog layouts. GLOBAL.GAME_VERSION is read as it is at
            // the time of the call.
            var asm = Assembly.GetExecutingAssembly();
            GlobalDiagnosticsContext.Set("productName", asm.GetName().Name);
            GlobalDiagnosticsContext.Set("version", asm.GetName().Version);
            GlobalDiagnosticsContext.Set("CurrentDirectory", Directory.GetCurrentDirectory());
            GlobalDiagnosticsContext.Set("Culture", Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName);
            GlobalDiagnosticsContext.Set("userName", System.Environment.UserName);
            GlobalDiagnosticsContext.Set("osVersion", System.Environment.OSVersion.VersionString);
            GlobalDiagnosticsContext.Set("x64", System.Environment.Is64BitOperatingSystem);

            GlobalDiagnosticsContext.Set("GAME_VERSION", GLOBAL.GAME_VERSION.ToString());

            var logger = LogManager.GetLogger("headerlogger");
            logger.Info("It doesn't matter what this is because the header format does not include the message, although it could");
        }

        /// <summary>
        /// Changing the interface culture
        /// </summary>
        /// <param name="thread"></param>
        public static void Set_GlobalCulture(Thread thread)
        {
            // An empty setting skips the change and keeps the thread's current culture; an unknown
            // culture name is logged and also leaves the culture unchanged.
            if (GLOBAL.Language_ != "")
            {
                try
                {
                    thread.CurrentUICulture = System.Globalization.CultureInfo.GetCultureInfo(GLOBAL.Language_);
                    GLOBAL.Logger_.Info(SHARED_FUNCTIONS.LogerMessage("Set Culture = " + GLOBAL.Language_));
                }
                catch (Exception ex) { GLOBAL.Logger_.Error(SHARED_FUNCTIONS.LogerMessage("Set Culture ERROR:" + Environment.NewLine + ex.Message)); }
            }
            // Always overwritten with the culture name, e.g. "en-US", which the Settings tab's
            // language tags match. It is read from the calling thread, not from the thread argument.
            GLOBAL.Language_ = System.Threading.Thread.CurrentThread.CurrentUICulture.Name;
        }
        #endregion

        #region ***** Get Directory *****
        /// <summary>
        /// Get game install directory
        /// </summary>
        /// <param name="game"></param>
        /// <returns></returns>
        public string Get_FarmingSimulator_Directory(string game)
        {
            // The game argument is added to the key name, e.g. "19" gives a key ending in "
            // 19_is1". The WOW6432Node key is tried first, then the native one, and the first
            // location that passes Verification wins.
            try
            {
                List<string> SoftwarePath = new List<string>()
                { 
                    @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall\Farming Simulator "+game+"_is1",
                    @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\Farming Simulator "+game+"_is1"
                };

                foreach (string path in SoftwarePath)
                {
                    using (RegistryKey rk = Registry.LocalMachine.OpenSubKey(path))
                    {
                        if (rk != null)
                        {
                            // A key that lacks InstallLocation is passed over for the next one.
                            string new_path = rk.GetValue("InstallLocation") as string;
                            if (new_path != null && Verification(new_path))
                            {
                                return new_path;
                            }
                        }
                    }
                }
            }
            catch { }

            return "";
        }

        /// <summary>
        /// A folder counts as a game install only if it contains a data\store subfolder.
        /// </summary>
        public static bool Verification(string _path)
        {
            if (Directory.Exists(Path.Combine(_path, @"data\store")))
            {
                return true;
            }
            return false;
        }
        #endregion
    }
}
