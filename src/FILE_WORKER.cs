/*
 * Wraps System.IO, WinForms file dialogs and ZIP helpers for the mod manager. Most failures become
 * a logged error plus a false, null, zero or empty return instead of an exception, so callers
 * check return values rather than catch. A mod is either a ZIP archive or a folder, as chosen by
 * TYPE.ModTYPE. DeleteFile, GetSizeMod and CopyFileMod branch on that type: CopyFileMod hands
 * archive cases to ZIP_WORKER, and folder-to-folder copies go through FileCopy, which calls
 * CreateDirectory first. Paths are joined with backslashes, so the code assumes Windows-style
 * paths.
 */
using Ionic.Zip;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace MODManager_v3
{
    internal class FILE_WORKER
    {
        #region [DELETE]
        /// <summary>
        /// Chooses the call by what is on disk: an existing directory is removed with everything
        /// under it, and anything else goes to File.Delete. File.Delete does not throw for a
        /// missing file, so a path that exists as neither still returns true.
        /// </summary>
        public static bool DeleteFile(string path_)
        {
            try
            {
                if (Directory.Exists(path_))
                {
                    Directory.Delete(path_, true);
                }
                else File.Delete(path_);
            }
            catch (Exception e)
            {
                GLOBAL.Logger_.Error(e.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// The caller's type decides the call. A folder passed as ZIP, or a file passed as
        /// DIRECTORY, throws and returns false.
        /// </summary>
        public static bool DeleteFile(string path_, TYPE.ModTYPE type_)
        {
            try
            {
                // Every type other than DIRECTORY, ZIP included, takes the File.Delete branch.
                if (type_ == TYPE.ModTYPE.DIRECTORY)
                {
                    Directory.Delete(path_, true);
                }
                else File.Delete(path_);
            }
            catch (Exception e)
            {
                GLOBAL.Logger_.Error(e.Message);
                return false;
            }
            return true;
        }
        #endregion

        #region [READ]
        /// <summary>
        /// Returns null on any read error, after logging it with the calling thread's id, so
        /// callers must check for null before use.
        /// </summary>
        public static byte[] FileReadByte(string file)
        {
            try
            {
                return File.ReadAllBytes(file);
            }
            catch (Exception e)
            {
                GLOBAL.Logger_.Error("(ID" + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString() + ")Error read: " + e.Message);
                return null;
            }
        }

        /// <summary>
        /// Unlike FileReadByte, this logs nothing. The result carries either Data or the caught
        /// Exception, and the caller decides by checking which one is set.
        /// </summary>
        public static TYPE.ReturnData FileReadByte1(string file)
        {
            try
            {
                return new TYPE.ReturnData() { Data = File.ReadAllBytes(file) };
            }
            catch (Exception e)
            {
                return new TYPE.ReturnData() { Exception = e };
            }
        }

        /// <summary> Read file in to memory</summary>
        public static MemoryStream GetFileMemoryStream(string file)
        {
            try
            {
                // When FileReadByte fails it returns null, and the MemoryStream constructor throws
                // ArgumentNullException on null. A failed read is therefore logged twice and ends
                // here as a null return.
                return new MemoryStream(FileReadByte(file));
            }
            catch (Exception e)
            {
                GLOBAL.Logger_.Error(SHARED_FUNCTIONS.LogerMessage("Error MemoryStream Read: " + e.Message));
                return null;
            }
        }
        #endregion

        #region [SEARH FILES/DIRECTORY]
        /// <summary>
        /// Directory.Exists already returns false for bad or inaccessible paths; the catch only
        /// adds logging.
        /// </summary>
        public static bool ExistsDirectory(string path)
        {
            try { return Directory.Exists(path); }
            catch (Exception e)
            {
                GLOBAL.Logger_.Error(e.Message);
                return false;
            }
        }

        public static bool ExistsFile(string path)
        {
            try { return File.Exists(path); }
            catch (Exception e)
            {
                GLOBAL.Logger_.Error(e.Message);
                return false;
            }
        }

        /// <summary>
        /// On any error, such as a missing folder or denied access, the result is an empty array.
        /// An empty result therefore does not tell a failure apart from a folder with no matches.
        /// </summary>
        public static string[] Get_AllFiles(string path, string searchPattern, SearchOption searchOption)
        {
            try
            {
                return Directory.GetFiles(path, searchPattern, searchOption);
            }
            catch (Exception e)
            {
                GLOBAL.Logger_.Error(e.Message);
                return new string[] { };
            }
        }

        /// <summary>
        /// There is no try block, so errors are not logged here and reach the caller. The Where
        /// keeps exact matches only, because a three-letter pattern like "*.dds" can also match
        /// longer extensions such as ".ddsx". The extension should include its dot, e.g. ".png".
        /// </summary>
        public static IEnumerable<string> GetFilesByExtension(string directoryPath, string extension, SearchOption searchOption)
        {
            return
                Directory.EnumerateFiles(directoryPath, "*" + extension, searchOption)
                    .Where(x => string.Equals(Path.GetExtension(x), extension,
                                              StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// Lists only the immediate subfolders, not deeper ones; on failure it logs and returns an
        /// empty array.
        /// </summary>
        public static string[] Get_AllDirectory(string path)
        {
            try
            {
                return Directory.GetDirectories(path);
            }
            catch (Exception e)
            {
                GLOBAL.Logger_.Error(e.Message);
                return new string[] { };
            }
        }
        #endregion

        #region [RENAMING]

        /// <summary>
        /// File.Move in this form does not overwrite, so an existing newPath makes the call fail
        /// and return false. It can also move the file to another folder, not only rename it.
        /// </summary>
        public static bool RenameFile(string FilePath, string newPath)
        {
            try
            {
                File.Move(FilePath, newPath);
                return true;
            }
            catch (Exception e)
            {
                GLOBAL.Logger_.Error("(ID" + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString() + ") File Rename Filed! " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Directory.Move fails when newPath already exists; the failure is logged with the thread
        /// id and gives false.
        /// </summary>
        public static bool RenameDirectory(string FilePath, string newPath)
        {
            try
            {
                Directory.Move(FilePath, newPath);
                return true;
            }
            catch (Exception e)
            {
                GLOBAL.Logger_.Error("(ID" + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString() + ") Directory Rename Filed! " + e.Message);
                return false;
            }
        }
        #endregion

        #region [XML]
        /// <summary>
        /// Unlike most members here this is an instance method, so it needs a FILE_WORKER object.
        /// File.WriteAllText replaces any existing file at path.
        /// </summary>
        public bool SaveXDocument(XDocument Document, string path)
        {
            try
            {
                // XDocument.ToString escapes '>' in text as "&gt;", and this writes it back as a
                // literal '>'. ToString also leaves out any XML declaration.
                string xml = Document.ToString().Replace("&gt;", ">");
                File.WriteAllText(path, xml);
                GLOBAL.Logger_.Info(SHARED_FUNCTIONS.LogerMessage("Xml Save! " + path));
                return true;
            }
            catch (Exception e)
            {
                GLOBAL.Logger_.Error("(ID" + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString() + ") Save xml Filed! " + e.Message);
                return false;
            }
        }
        #endregion

        #region [Search ALL IMAGE]

        /// <summary>
        /// Looks for image under modPath as given, then for the name produced by ReplaceExtension,
        /// and the first that exists wins. PathImage_ stores the relative name, not the combined
        /// path. If neither file exists, the new result comes back with its fields unset.
        /// </summary>
        public IMAGE_CONVERTER.NEW_IMAGE_byte SearhImage(string modPath, string image)
        {
            IMAGE_CONVERTER.NEW_IMAGE_byte result = new IMAGE_CONVERTER.NEW_IMAGE_byte();
            try
            {
                var swappedImage = IMAGE_CONVERTER.NEW_IMAGE_byte.ReplaceExtension(image);
                if (File.Exists(Path.Combine(modPath, image)))
                {
                    // The path is set before the read, so if ReadAllBytes throws, the caught
                    // result carries a path but no bytes.
                    result.PathImage_ = image;
                    result.ImageByte_ = File.ReadAllBytes(Path.Combine(modPath, image));
                }
                else if (File.Exists(Path.Combine(modPath, swappedImage)))
                {
                    result.PathImage_ = swappedImage;
                    result.ImageByte_ = File.ReadAllBytes(Path.Combine(modPath, swappedImage));
                }
                return result;
            }
            catch (Exception e)
            {
                GLOBAL.Logger_.Error(SHARED_FUNCTIONS.LogerMessage(e.Message));
                return result;
            }

        }

        /// <summary>
        /// A failure of any kind gives 0, which looks the same as a mod under one mebibyte.
        /// </summary>
        public static long GetSizeMod(TYPE.ModTYPE ModTYPE, string path)
        {
            try
            {
                long totalsize = 0;
                // A ZIP mod is a single archive, so its length is the size. A folder mod sums
                // every file under it.
                if (ModTYPE is TYPE.ModTYPE.ZIP)
                {
                    System.IO.FileInfo info = new System.IO.FileInfo(path);
                    totalsize = info.Length;
                }
                else
                {
                    foreach (string file in Directory.GetFiles(path, "*.*", SearchOption.AllDirectories))
                    {
                        System.IO.FileInfo fileInfo = new System.IO.FileInfo(file);
                        totalsize += fileInfo.Length;
                    }
                }
                // Whole mebibytes, truncated by integer division. For example, 5,000,000 bytes
                // gives 5,000,000/1024 = 4882, then 4882/1024 = 4, and anything under 1,048,576
                // bytes gives 0.
                return totalsize / 1024 / 1024;
            }
            catch (Exception e)
            {
                GLOBAL.Logger_.Error(e.Message);
                return 0;
            }
        }

        /// <summary>
        /// Collects every .dds file and then every .png file anywhere under the mod folder, and
        /// builds one item per file. A file whose item constructor throws is traced and skipped; a
        /// failure while listing gives an empty list.
        /// </summary>
        public static List<IMAGE_CONVERTER.MOD_IMAGE_ITEM> SearhImagesDirectory(MOD_MANAGER.MOD_DATA MOD_DATA)
        {
            try
            {
                List<string> extracted = new List<string>();
                extracted.AddRange(Directory.GetFiles(MOD_DATA.ModPath, "*.dds", SearchOption.AllDirectories));
                extracted.AddRange(Directory.GetFiles(MOD_DATA.ModPath, "*.png", SearchOption.AllDirectories));

                List<IMAGE_CONVERTER.MOD_IMAGE_ITEM> FileImage = new List<IMAGE_CONVERTER.MOD_IMAGE_ITEM>();

                foreach (var file in extracted)
                {
                    try
                    {
                        // Makes the path relative by text replacement. With ModPath "C:\m\A", the
                        // file "C:\m\A\tex\b.png" becomes "tex\b.png". This works only while
                        // ModPath has no trailing backslash and matches the listed paths exactly.
                        FileImage.Add(new IMAGE_CONVERTER.MOD_IMAGE_ITEM(MOD_DATA, file.Replace(MOD_DATA.ModPath + "\\", "")));
                    }
                    catch (Exception e)
                    {
                        SHARED_FUNCTIONS.TraceMessage(e.Message, "SearhImagesDirectory");
                    }
                }
                return FileImage;
            }
            catch (Exception e)
            {
                SHARED_FUNCTIONS.TraceMessage(e.Message, "SearhImagesDirectory");
                return new List<IMAGE_CONVERTER.MOD_IMAGE_ITEM>();
            }
        }
        #endregion

        #region [FILE ACTIONS]

        /// <summary>
        /// Creates the target's folder first so nested targets can be written. Its result is
        /// ignored because File.Copy fails anyway without the folder. This File.Copy overload does
        /// not overwrite, so an existing newFile gives false.
        /// </summary>
        public static bool FileCopy(string file, string newFile)
        {
            try
            {
                CreateDirectory(Path.GetDirectoryName(newFile));
                File.Copy(file, newFile);
                return true;
            }
            catch (Exception e)
            {
                GLOBAL.Logger_.Error(SHARED_FUNCTIONS.LogerMessage(e.Message));
                return false;
            }
        }

        public static bool CopyDir(string FromDir, string ToDir)
        {
            try
            {
                // Merges into an existing target, and existing files are overwritten. Files are
                // copied before recursing into subfolders. The first failure, here or in a
                // subfolder, stops everything, leaves a partial copy and gives false.
                Directory.CreateDirectory(ToDir);
                foreach (string file in Directory.GetFiles(FromDir))
                {
                    string target = ToDir + "\\" + Path.GetFileName(file);
                    File.Copy(file, target, true);
                }
                foreach (string dir in Directory.GetDirectories(FromDir))
                {
                    if (!CopyDir(dir, ToDir + "\\" + Path.GetFileName(dir))) return false;
                }
                return true;
            }
            catch (Exception e)
            {
                GLOBAL.Logger_.Error(e.Message);
                return false;
            }
        }

        /// <summary>
        /// Directory.CreateDirectory builds every missing parent and does nothing for a folder that
        /// already exists, so that case also returns true.
        /// </summary>
        public static bool CreateDirectory(string path)
        {
            try
            {
                Directory.CreateDirectory(path);
                return true;
            }
            catch (Exception e)
            {
                GLOBAL.Logger_.Error(SHARED_FUNCTIONS.LogerMessage(e.Message));
                return false;
            }
        }

        /// <summary>
        /// Handles all four pairs of archive (ZIP) and folder. dirInMod is joined to fileInMod
        /// with no separator, so it must be empty or end in a backslash. E.g. "textures\" + "a.dds"
        /// gives "textures\a.dds" in the target.
        /// </summary>
        public static bool CopyFileMod(MOD_MANAGER.MOD_DATA SourseMOD_DATA, MOD_MANAGER.MOD_DATA to_MOD_DATA, string dirInMod, string fileInMod)
        {
            // An archive source always goes to ZIP_WORKER. ZIP to folder extracts fileInMod into
            // the target folder joined with dirInMod: target "D:\B" with dirInMod "sub\" extracts
            // into "D:\B\sub\".
            if (SourseMOD_DATA.ModTYPE is TYPE.ModTYPE.ZIP)
            {
                if (to_MOD_DATA.ModTYPE is TYPE.ModTYPE.ZIP)
                    return ZIP_WORKER.ZipCopyEntry(SourseMOD_DATA.ModPath, to_MOD_DATA.ModPath, dirInMod, fileInMod);
                else
                    return ZIP_WORKER.ZipFileExtract(SourseMOD_DATA.ModPath, fileInMod, to_MOD_DATA.ModPath + @"\" + dirInMod);
            }
            else
            {
                // Folder to ZIP places the file in an archive folder built from dirInMod plus
                // fileInMod's own folder. For example, "sub\" with "tex\a.dds" gives "sub\tex".
                // Folder to folder copies into ModPath\dirInMod plus fileInMod.
                if (to_MOD_DATA.ModTYPE is TYPE.ModTYPE.ZIP)
                    return ZIP_WORKER.ZipAddFile(SourseMOD_DATA.ModPath + @"\" + fileInMod, to_MOD_DATA.ModPath, dirInMod + Path.GetDirectoryName(fileInMod));
                else
                    return FileCopy(SourseMOD_DATA.ModPath + @"\" + fileInMod, to_MOD_DATA.ModPath + @"\" + dirInMod + fileInMod);
            }
        }

        #endregion

        #region [FILE DIALOG]

        /// <summary>
        /// Returns the dialog itself on OK, so the caller reads FileName from it, and returns null
        /// on cancel or error. _file pre-fills the suggested name.
        /// </summary>
        public static System.Windows.Forms.SaveFileDialog GetSaveFile(string _file)
        {
            try
            {
                var fileSaveDialog = new System.Windows.Forms.SaveFileDialog { FileName = _file };
                if (fileSaveDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK) return fileSaveDialog;
                return null;
            }
            catch (Exception e)
            {
                GLOBAL.Logger_.Error(e.Message);
                return null;
            }
        }

        /// <summary>
        /// Returns the dialog on OK for the caller to read SelectedPath, and returns null on cancel
        /// or error.
        /// </summary>
        public static System.Windows.Forms.FolderBrowserDialog GetDirectory()
        {
            try
            {
                var folderDialog = new System.Windows.Forms.FolderBrowserDialog();
                if (folderDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK) return folderDialog;
                return null;
            }
            catch (Exception e)
            {
                GLOBAL.Logger_.Error(e.Message);
                return null;
            }
        }

        /// <summary>
        /// Multiselect is on, so the caller reads FileNames from the returned dialog. filter_
        /// follows the WinForms "Description|*.ext" form, and an invalid filter throws, is logged
        /// and gives null.
        /// </summary>
        public static System.Windows.Forms.OpenFileDialog GetFiles(string filter_)
        {
            try
            {
                var openFileDialog = new System.Windows.Forms.OpenFileDialog { Filter = filter_, Multiselect = true };
                if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK) return openFileDialog;
                return null;
            }
            catch (Exception e)
            {
                GLOBAL.Logger_.Error(e.Message);
                return null;
            }
        }

        /// <summary>
        /// CopyTo reads from the stream's current position, so a stream that was just written must
        /// be rewound first or the file comes out short or empty. FileMode.Create overwrites an
        /// existing file, and the source stream is left open.
        /// </summary>
        public static bool SaveStreamToFile(Stream _file, string _savePath)
        {
            try
            {
                using (FileStream fileOut = new FileStream(_savePath, FileMode.Create))
                {
                    _file.CopyTo(fileOut);
                    return true;
                }
            }
            catch (Exception e)
            {
                GLOBAL.Logger_.Error(e.Message);
                return false;
            }
        }

        #endregion
    }
}
