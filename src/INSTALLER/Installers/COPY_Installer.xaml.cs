/*
 * Copies a mod file or a whole folder tree on a background thread, shows progress in this control,
 * and then raises one of two completion events. CopyFile and InstallDir both hand their work to
 * Run, which starts a new thread. Progress, CopyComplite_ and CopyError_ call back through the
 * main window's dispatcher with a blocking Invoke, so the worker waits for each UI update. Any
 * exception from the work, including a cancel, is logged and ends in CopyErrorComplite; otherwise
 * CopyInstallComplite is raised.
 */
using System;
using System.IO;
using System.Windows.Controls;
using static MODManager_v3.SHARED_FUNCTIONS;

namespace MODManager_v3.INSTALLER.Installers
{
    /// <summary>
    /// Copies a mod as it is: one archive, or a folder with all it holds.
    /// </summary>
    public partial class COPY_Installer : UserControl
    {
        public COPY_Installer()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only InstallDir reads this, and only before each file, so a file already being copied
        /// still finishes. This class never sets it back to false, so once it is set, a later
        /// InstallDir on the same control stops at its first file.
        /// </summary>
        public bool Cancle { get; set; } = false;

        #region Copy

        /// <summary>
        /// Runs on its own thread; CopyInstallComplite or CopyErrorComplite follows on the UI
        /// thread once the copy has ended.
        /// </summary>
        public void CopyFile(string source, string target)
        {
            Run(delegate
            {
                Progress(Path.GetFileName(source), 0, 1);
                // Copies without overwrite, so an existing target throws and the copy ends in
                // CopyErrorComplite.
                File.Copy(source, target);
                Progress(Path.GetFileName(source), 1, 1);
            });
        }

        public void InstallDir(string source, string target)
        {
            Run(delegate
            {
                string[] files = Directory.GetFiles(source, "*", SearchOption.AllDirectories);
                Directory.CreateDirectory(target);
                // Every subfolder is created before any file, so empty folders are copied and each
                // File.Copy finds its folder. The relative path is the part after the source
                // prefix with leading separators removed: source C:\m and C:\m\a\b give a\b.
                foreach (string dir in Directory.GetDirectories(source, "*", SearchOption.AllDirectories))
                    Directory.CreateDirectory(Path.Combine(target, dir.Substring(source.Length).TrimStart('\\', '/')));
                for (int i = 0; i < files.Length; i++)
                {
                    if (Cancle)
                    {
                        // A cancelled copy leaves nothing behind.
                        Directory.Delete(target, true);
                        // Run catches this, so a cancel is reported through CopyErrorComplite, not
                        // CopyInstallComplite.
                        throw new OperationCanceledException();
                    }
                    string relative = files[i].Substring(source.Length).TrimStart('\\', '/');
                    // Reports the files already done, so with 3 files it shows 0, 1 and 2 of 3
                    // during the loop, and the call after the loop fills the bar.
                    Progress(relative, i, files.Length);
                    File.Copy(files[i], Path.Combine(target, relative));
                }
                Progress("", files.Length, files.Length);
            });
        }

        private void Run(Action copy)
        {
            System.Threading.Thread thread = new System.Threading.Thread(delegate ()
            {
                try
                {
                    copy();
                }
                catch (Exception e)
                {
                    GLOBAL.Logger_.Error(e.Message);
                    CopyError_(e);
                    return;
                }
                // Reached only when the work returned without throwing.
                CopyComplite_();
            });
            thread.Start();
        }

        private void Progress(string file, int done, int all)
        {
            GLOBAL.MainWindow_.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(delegate
            {
                TextBlock_File.Text = file;
                ProgressBar_General.Maximum = all;
                ProgressBar_General.Value = done;
            }));
        }
        #endregion

        #region Copy Complite
        public class CopyComplite_EventArgs : EventArgs
        {
        }
        public delegate void CopyComplite_EventHandler(CopyComplite_EventArgs arg);
        public event CopyComplite_EventHandler CopyInstallComplite;

        private void CopyComplite_()
        {
            GLOBAL.MainWindow_.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(delegate
            {
                CopyInstallComplite?.Invoke(new CopyComplite_EventArgs());
            }));
        }
        #endregion Copy Complite

        #region Copy Error
        public class CopyError_EventArgs : EventArgs
        {
            public CopyError_EventArgs(Exception exception_)
            {
                Expotion = exception_;
            }

            public Exception Expotion { get; }
        }
        public delegate void CopyError_EventHandler(CopyError_EventArgs arg);
        public event CopyError_EventHandler CopyErrorComplite;

        private void CopyError_(Exception exception_)
        {
            GLOBAL.MainWindow_.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(delegate
            {
                try
                {
                    StackPanel_Error.Visibility = System.Windows.Visibility.Visible;
                    TextBlock_ErrorMessage.Text = exception_.Message;
                }
                catch (Exception e) { TraceMessage(e.Message, "CopyError_"); }

                // Raised even when showing the error failed, because the inner try covers only the
                // UI update.
                CopyErrorComplite?.Invoke(new CopyError_EventArgs(exception_));
            }));
        }
        #endregion Copy Error
    }
}
