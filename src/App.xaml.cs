/*
 * When the application object is created, an existing logs.log in the working directory is renamed
 * to OLDlogs.log, so one previous run's log is kept.
 */
using System.Windows;
using System.Windows.Threading;
using System.IO;

namespace MODManager_v3
{
    /// <summary>
    /// Logika interakcji dla klasy App.xaml
    /// </summary>
    public partial class App : Application
    {
        private App()
        {
            // Any file error is swallowed, so startup continues without rotating.
            try
            {
                string oldLogPath = Path.Combine(Directory.GetCurrentDirectory(),"OLDlogs.log");
                string logPath = Path.Combine(Directory.GetCurrentDirectory(), "logs.log");

                if (File.Exists(logPath))
                {
                    // File.Move throws if the target exists, so the older copy is deleted first.
                    if (File.Exists(oldLogPath))
                        File.Delete(oldLogPath);

                    File.Move(logPath, oldLogPath);
                }


            }
            catch { }
        }
    }
}
