/*
 * Extracts a zip archive into a folder, or packs a folder into a zip, on a background thread.
 * Progress is mirrored into the control's progress bars and file label through the main window's
 * dispatcher. ExtractZip and ToZip start a thread that runs Extract or Zip, and the progress
 * handlers read the shared Cancle flag to stop the library operation. Before extraction, each
 * entry path is checked against the destination folder. Success and failure are raised as
 * ZipInstallComplite and ZipErrorComplite on the UI thread, with null mod data and a ModTYPE
 * naming the resulting form.
 */
using System;
using System.Windows.Controls;
using Ionic.Zip;
using Ionic.Zlib;
using MODManager_v3.INSTALLER;
using static MODManager_v3.TYPE;
using MOD_DATA = MODManager_v3.MOD_MANAGER.MOD_DATA;
using static MODManager_v3.SHARED_FUNCTIONS;

namespace MODManager_v3.INSTALLER.Installers
{
    /// <summary>
    /// Logica di interazione per ZIP_Installer.xaml
    /// </summary>
    public partial class ZIP_Installer : UserControl
    {
        /// <summary>
        /// Zip copies this into the ZipFile it creates, so changing it while a save is running does
        /// not affect that save.
        /// </summary>
        public CompressionLevel SetCompressionLevel { get; set; } = CompressionLevel.BestSpeed;

        public ZIP_Installer()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The progress handlers check this on every progress event. Nothing here sets it back to
        /// false, so once it is true, every later run on this control is also cancelled.
        /// </summary>
        public bool Cancle { get; set; } = false;  
        #region Extract

        /// <summary>
        /// Returns at once. The paths reach ThreadRun as a two-element array, archive first and
        /// destination second, and the outcome arrives only through the events.
        /// </summary>
        public void ExtractZip(string Zip_, string ExtractTo_)
        {
            System.Threading.Thread thread = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(ThreadRun));
            thread.Start(new string[] { Zip_, ExtractTo_ });
        }

        void ThreadRun(object obj)
        {
            string[] paths = obj as string[];
            Extract(paths[0], paths[1]);
        }

        /// <summary>
        /// Runs synchronously on the calling thread and overwrites existing files without asking.
        /// Any exception, including a rejected entry path, is logged and reported through
        /// ZipErrorComplite rather than thrown.
        /// </summary>
        public void Extract(string Zip_, string ExtractTo_)
        {
            try
            {
                using (ZipFile zip = new ZipFile(Zip_) { TempFileFolder = System.IO.Path.GetTempPath() })
                {
                    // The check runs before ExtractAll, so a single bad entry fails the whole
                    // archive before any file is written.
                    EnsureEntriesInsideFolder(zip, ExtractTo_);
                    zip.ExtractProgress += Zip_ExtractProgress;
                    zip.ExtractAll(ExtractTo_, ExtractExistingFileAction.OverwriteSilently);
                }
                // Reported once the archive is closed, so the handler can delete it. Completion
                // is reported with no mod data and DIRECTORY as the new type.
                UnZipComplite_(null, ModTYPE.DIRECTORY);
            }
            catch (Exception e) { GLOBAL.Logger_.Error(e.Message); InstallZipError_(null, e, ModTYPE.DIRECTORY); }
        }

        /// <summary>
        /// Throws IOException if any entry resolves outside ExtractTo_. GetFullPath collapses ".."
        /// segments before the comparison, which ignores case.
        /// </summary>
        private static void EnsureEntriesInsideFolder(ZipFile zip, string ExtractTo_)
        {
            string basePath = System.IO.Path.GetFullPath(ExtractTo_);
            string baseWithSep = basePath.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()) ? basePath : basePath + System.IO.Path.DirectorySeparatorChar;
            foreach (ZipEntry entry in zip)
            {
                string target = System.IO.Path.GetFullPath(System.IO.Path.Combine(basePath, entry.FileName));
                // The trailing separator matters. With base C:\mods\a, the entry "..\ab\f"
                // resolves to C:\mods\ab\f, which starts with "C:\mods\a" but not with
                // "C:\mods\a\", so it is rejected. A target equal to the base itself is accepted.
                if (!target.StartsWith(baseWithSep, StringComparison.OrdinalIgnoreCase) && !string.Equals(target, basePath, StringComparison.OrdinalIgnoreCase))
                    throw new System.IO.IOException("Archive entry points outside the destination folder: " + entry.FileName);
            }
        }

        /// <summary>
        /// Runs on the extraction thread. When Cancle is set, it asks the library to stop and
        /// recursively deletes the extraction folder, including files that were there before
        /// extraction.
        /// </summary>
        private void Zip_ExtractProgress(object sender, ExtractProgressEventArgs e)
        {
            if (Cancle)
            {
                e.Cancel = true;
                try { System.IO.Directory.Delete(e.ExtractLocation, true); }
                catch (Exception ee) { GLOBAL.Logger_.Error(ee.Message); }
            }
            // Invoke blocks the worker until the UI thread has applied the update, so extraction
            // proceeds no faster than the UI can repaint.
            GLOBAL.MainWindow_.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(delegate
            {
                if (e.EventType == ZipProgressEventType.Extracting_BeforeExtractEntry)
                {
                    TextBlock_File.Text = e.CurrentEntry.FileName;

                    ProgressBar_General.Maximum = e.EntriesTotal;
                    // The +1 counts the entry about to be extracted, so the first of 10 entries
                    // shows 1 of 10.
                    ProgressBar_General.Value = e.EntriesExtracted + 1;
                }
                else if (e.EventType == ZipProgressEventType.Extracting_EntryBytesWritten)
                {
                    // Gives the current entry's progress as a percentage: 512 of 2048 bytes yields
                    // 25.
                    ProgressBar_File.Value = (int)((e.BytesTransferred * 100) / e.TotalBytesToTransfer);
                }
            }));
        }
        #endregion

        #region To Zip

        /// <summary>
        /// Mirrors ExtractZip: the folder and the archive path travel to ThreadRunTO as a
        /// two-element array.
        /// </summary>
        public void ToZip(string filePath_, string Zip_)
        {
            System.Threading.Thread thread = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(ThreadRunTO));
            thread.Start(new string[] { filePath_, Zip_ });
        }

        void ThreadRunTO(object obj)
        {
            string[] paths = obj as string[];
            Zip(paths[0], paths[1]);
        }

        /// <summary>
        /// Unlike Extract, success is not reported after Save returns but from Zip_SaveProgress on
        /// the Saving_Completed event. Failures are reported with ZIP as the type.
        /// </summary>
        public void Zip(string filePath_, string Zip_)
        {
            try
            {
                using (ZipFile zip = new ZipFile() { CompressionLevel = this.SetCompressionLevel, TempFileFolder = System.IO.Path.GetTempPath() })
                {
                    zip.AddDirectory(filePath_);
                    zip.SaveProgress += Zip_SaveProgress;
                    zip.Save(Zip_);
                }
            }
            catch (Exception e) { GLOBAL.Logger_.Error(e.Message); InstallZipError_(null, e, ModTYPE.ZIP); }
        }

        /// <summary>
        /// Cancelling here only stops the save and deletes nothing, unlike extraction.
        /// </summary>
        private void Zip_SaveProgress(object sender, SaveProgressEventArgs e)
        {
            if (Cancle)
            {
                e.Cancel = true;
            }

            GLOBAL.MainWindow_.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(delegate
            {
                if (e.EventType == ZipProgressEventType.Saving_BeforeWriteEntry)
                {
                    TextBlock_File.Text = e.CurrentEntry.FileName;

                    ProgressBar_General.Maximum = e.EntriesTotal;
                    ProgressBar_General.Value = e.EntriesSaved + 1;
                }
                else if (e.EventType == ZipProgressEventType.Saving_EntryBytesRead)
                {
                    // Same percentage calculation as during extraction, based on the bytes read
                    // from the source file.
                    ProgressBar_File.Value = (int)((e.BytesTransferred * 100) / e.TotalBytesToTransfer);
                }
                else if (e.EventType == ZipProgressEventType.Saving_Completed)
                {
                    // This already runs on the UI thread, so the Dispatcher.Invoke inside
                    // UnZipComplite_ executes directly instead of queuing.
                    UnZipComplite_(null, ModTYPE.ZIP);
                }
            }));
        }

        #endregion

        #region Zip Installer Complite
        /// <summary>
        /// Payload of ZipInstallComplite. NewType is DIRECTORY after extraction and ZIP after
        /// packing, and MOD_DATA is read-only and null for both callers here.
        /// </summary>
        public class UnZipComplite_EventArgs : EventArgs
        {
            MOD_DATA MOD_DATA_;

            public ModTYPE NewType { get; set; }

            public MOD_DATA MOD_DATA
            {
                get { return MOD_DATA_; }
            }
            public UnZipComplite_EventArgs(MOD_DATA MOD_DATA_, ModTYPE _NewType)
            {
                this.MOD_DATA_ = MOD_DATA_;
                NewType = _NewType;
            }
        }
        public delegate void UnZipComplite_EventHandler(UnZipComplite_EventArgs arg);
        public event UnZipComplite_EventHandler ZipInstallComplite;

        /// <summary>
        /// Marshals onto the UI thread and waits for subscribers to return. If nothing is
        /// subscribed, completion goes unnoticed.
        /// </summary>
        private void UnZipComplite_(MOD_DATA MOD_DATA_, ModTYPE _NewType)
        {
            GLOBAL.MainWindow_.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(delegate
            {
                if (ZipInstallComplite != null) ZipInstallComplite(new UnZipComplite_EventArgs(MOD_DATA_, _NewType));
            }));
        }
        #endregion  Zip Installer Complite

        #region Zip Error Complite
        /// <summary>
        /// Payload of ZipErrorComplite. Expotion carries the exception caught by Extract or Zip.
        /// </summary>
        public class CopyError_EventArgs : EventArgs
        {
            MOD_DATA MOD_DATA_;

            public MOD_DATA MOD_DATA
            {
                get { return MOD_DATA_; }
            }

            public ModTYPE NewType { get; set; }

            System.Exception Exception_;

            public System.Exception Expotion
            {
                get { return Exception_; }
            }

            public CopyError_EventArgs(MOD_DATA MOD_DATA_, System.Exception exception_, ModTYPE _NewType)
            {
                this.MOD_DATA_ = MOD_DATA_;
                this.Exception_ = exception_;
                NewType = _NewType;
            }
        }
        public delegate void CopyError_EventHandler(CopyError_EventArgs arg);
        public event CopyError_EventHandler ZipErrorComplite;

        /// <summary>
        /// Shows the error panel with the message before notifying subscribers. If updating the
        /// panel fails, that failure is traced and the event is still raised.
        /// </summary>
        private void InstallZipError_(MOD_DATA MOD_DATA_, System.Exception exception_, ModTYPE _NewType)
        {
            GLOBAL.MainWindow_.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(delegate
            {
                try
                {
                    StackPanel_Error.Visibility = System.Windows.Visibility.Visible;
                    TextBlock_ErrorMessage.Text = exception_.Message;
                }
                catch (Exception e) { TraceMessage(e.Message, "InstallZipError_"); }

                if (ZipErrorComplite != null) ZipErrorComplite(new CopyError_EventArgs(MOD_DATA_, exception_, _NewType));
            }));
        }
        #endregion  Zip Error Complite
    }
}
