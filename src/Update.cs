using System;
using System.Net;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;

namespace MODManager_v3
{
    /// <summary>
    /// Checks the program's site for a newer version. The version file beside the online link
    /// files holds one line: "&lt;version&gt;|&lt;download address&gt;".
    /// </summary>
    public class Update
    {
        private const string VersionFile = "http://modsite.example/ONLINEManager/Version.txt";

        /// <summary>Download address of the newer version; "" while none is known.</summary>
        public static string Link { get; set; } = "";

        /// <summary>
        /// True when the version file names a version newer than current. Throws FormatException
        /// when the file is not "version|address".
        /// </summary>
        public static bool IsNewer(string versionFile, Version current, out Version version, out string link)
        {
            string[] parts = versionFile.Trim().Split('|');
            if (parts.Length != 2)
                throw new FormatException("Version file: " + versionFile);
            version = Version.Parse(parts[0].Trim());
            link = parts[1].Trim();
            return version > current;
        }

        /// <summary>Fetches the version file and shows the result on the About tab.</summary>
        public async Task GetSite()
        {
            MainWindow window = GLOBAL.MainWindow_;
            try
            {
                string text;
                using (WebClient request = new WebClient())
                    text = await request.DownloadStringTaskAsync(VersionFile);

                if (IsNewer(text, Assembly.GetExecutingAssembly().GetName().Version, out Version version, out string link))
                {
                    Link = link;
                    window.Label_NewVersion.Content = version.ToString();
                    window.Label_UpdateTitle.Content = "A new version can be downloaded (click here)";
                }
                else
                {
                    window.Label_NewVersion.Content = version.ToString();
                    window.Label_UpdateTitle.Content = "This is the newest version";
                }
            }
            catch (Exception ex)
            {
                GLOBAL.Logger_.Warn(SHARED_FUNCTIONS.LogerMessage("Update: " + ex.Message));
                window.Label_UpdateTitle.Content = "The update check failed";
            }
            window.ProgressRing_About.IsActive = false;
            window.ProgressRing_About.Visibility = Visibility.Collapsed;
            window.Button_SearhUpdate.Visibility = Visibility.Visible;
        }
    }
}
