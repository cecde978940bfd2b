/*
 * Wraps DotNetZip (Ionic.Zip) so the rest of the program can read, list, change and unpack entries
 * of mod archives given by file path. Most methods open the archive, perform one operation and
 * dispose it before returning; the writing methods end with Save, which rewrites the archive using
 * the system temp folder for intermediate data. Failures are caught inside each method, logged
 * through GLOBAL.Logger_ or SHARED_FUNCTIONS.TraceMessage, and turned into a false, null, empty or
 * default result, so callers must check what comes back. Lookups by entry name lower both sides
 * and so ignore case; Repair compares the exact name.
 */
using Ionic.Zip;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace MODManager_v3
{
    class ZIP_WORKER
    {
        public bool File_Exists(string zip, string nameFile)
        {
            return false;
        }
        /// <summary>
        /// Looks for the image path, or the same path with its extension swapped by
        /// ReplaceExtension, takes whichever matching entry comes first in archive order, and
        /// returns its bytes with PathImage_ set to the name that matched. When nothing matches or
        /// the archive cannot be read, the result comes back with ImageByte_ unset.
        /// </summary>
        public IMAGE_CONVERTER.NEW_IMAGE_byte SearhImage(string zip, string image)
        {
            IMAGE_CONVERTER.NEW_IMAGE_byte OUT = new IMAGE_CONVERTER.NEW_IMAGE_byte();
            try
            {
                // Lowered and switched to forward slashes to match zip entry names, e.g.
                // Textures\Icon.DDS becomes textures/icon.dds; entry names below are only lowered,
                // not slash-converted, before comparing.
                image = image.ToLower().Replace("\\", "/");
                string swappedImage = IMAGE_CONVERTER.NEW_IMAGE_byte.ReplaceExtension(image).ToLower();

                using (MemoryStream Stream = new MemoryStream())
                {
                    using (Ionic.Zip.ZipFile z = ZipFile.Read(zip))
                    {
                        Ionic.Zip.ZipEntry entry = null;
                        foreach (Ionic.Zip.ZipEntry item in z)
                        {
                            string item_FileName = item.FileName.ToLower();

                            if (item_FileName == image)
                            {
                                entry = item;
                                OUT.PathImage_ = image;
                                break;
                            }

                            if (item_FileName == swappedImage)
                            {
                                entry = item;
                                OUT.PathImage_ = swappedImage;
                                break;
                            }
                        }
                        if (entry != null)
                        {
                            entry.Extract(Stream);
                            Stream.Position = 0;
                            OUT.ImageByte_ = Stream.ToArray();
                        }
                    }
                    return OUT;
                }
            }
            catch (Exception ex)
            {
                GLOBAL.Logger_.Error(SHARED_FUNCTIONS.LogerMessage(ex.Message));
                return OUT;
            }
        }

        /// <summary>
        /// Извлекает список данных со содержимым по указаному пути! </summary>
        /// <param name="zip">  Путь к архиву</param>
        /// <param name="file"> Отдельный файл</param>
        public byte[] Zip_FileExtractByte(string zip, string file)
        {
            try
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    using (Ionic.Zip.ZipFile z = ZipFile.Read(zip))
                    {
                        // First throws when no entry has this name; the catch turns that into a
                        // null result after logging the thread id and the file name.
                        z.First(x => x.FileName.ToLower() == file.ToLower()).Extract(ms);
                        ms.Position = 0;
                    }
                    return ms.ToArray();
                }
            }
            catch (Exception ex)
            {
                GLOBAL.Logger_.Error(String.Concat("(ID", Thread.CurrentThread.ManagedThreadId, ") Error extract: ", file, System.Environment.NewLine, ex.Message));
                return null;
            }
        }
        /// <summary>
        /// Same lookup as Zip_FileExtractByte, but nothing is logged: Data holds the bytes on
        /// success and Exception holds the caught exception on failure, so the caller decides how
        /// to report it.
        /// </summary>
        public TYPE.ReturnData Zip_FileExtractByte1(string zip, string file)
        {
            try
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    using (Ionic.Zip.ZipFile z = ZipFile.Read(zip))
                    {
                        z.First(x => x.FileName.ToLower() == file.ToLower()).Extract(ms);
                        ms.Position = 0;
                    }
                    return new TYPE.ReturnData() { Data = ms.ToArray() };
                }
            }
            catch (Exception ex)
            {
                return new TYPE.ReturnData() { Exception = ex };
            }
        }

        /// <summary>
        /// Lists every file entry whose lowered extension is .dds or .png, so Icon.PNG counts too;
        /// directories and other files are skipped. An entry whose MOD_IMAGE_ITEM constructor
        /// throws is traced and left out while the rest are kept, and an unreadable archive yields
        /// an empty list, never null.
        /// </summary>
        public static List<IMAGE_CONVERTER.MOD_IMAGE_ITEM> SearhImagesZip(MOD_MANAGER.MOD_DATA MOD_DATA)
        {
            try
            {
                using (ZipFile z = ZipFile.Read(MOD_DATA.ModPath))
                {
                    List<IMAGE_CONVERTER.MOD_IMAGE_ITEM> OUT = new List<IMAGE_CONVERTER.MOD_IMAGE_ITEM>();

                    foreach (ZipEntry item in z.Entries)
                    {
                        if (item.IsDirectory)
                        {
                            continue;
                        }
                        string EXTENSION = System.IO.Path.GetExtension(item.FileName).ToLower();
                        if (EXTENSION != ".dds" && EXTENSION != ".png")
                        {
                            continue;
                        }

                        try
                        {
                            OUT.Add(new IMAGE_CONVERTER.MOD_IMAGE_ITEM(MOD_DATA, item.FileName));
                        }
                        catch (Exception ex)
                        {
                            SHARED_FUNCTIONS.TraceMessage(ex.Message, "SearhImagesZip");
                        }
                    }
                    return OUT;
                }
            }
            catch (Exception ex)
            {
                SHARED_FUNCTIONS.TraceMessage(ex.Message, "SearhImagesZip");
                return new List<IMAGE_CONVERTER.MOD_IMAGE_ITEM>();
            }
        }

        /// <summary> Обновление записи в архиве по переданому Stream</summary>
        public static bool ZipUpdate(string pathZip, string updateEntry, Stream data)
        {
            try
            {
                using (Ionic.Zip.ZipFile z = ZipFile.Read(pathZip))
                {
                    // Intermediate data for the rewrite goes to the system temp folder; Save then
                    // writes the result back to pathZip.
                    z.TempFileFolder = System.IO.Path.GetTempPath();
                    // UpdateEntry replaces an existing entry of that name or adds a new one; the
                    // stream is read when Save runs, so it must stay open and positioned at its
                    // data until this method returns.
                    z.UpdateEntry(updateEntry, data);
                    z.Save();
                }
                GLOBAL.Logger_.Info(SHARED_FUNCTIONS.LogerMessage("Xml Save in Zip! " + pathZip + " >>" + updateEntry));
                return true;
            }
            catch (Exception ex)
            {
                GLOBAL.Logger_.Error(SHARED_FUNCTIONS.LogerMessage("Error Update Zip! " + ex.Message));
                return false;
            }
        }
        /// <summary> Обновление записи в архиве по переданой string</summary>
        public static bool ZipUpdate(string pathZip, string updateEntry, string _content)
        {
            try
            {
                using (Ionic.Zip.ZipFile z = ZipFile.Read(pathZip))
                {
                    z.TempFileFolder = System.IO.Path.GetTempPath();
                    // Same as the Stream overload, but the entry content is the given string; the
                    // log text says Xml whatever the content is.
                    z.UpdateEntry(updateEntry, _content);
                    z.Save();
                }
                GLOBAL.Logger_.Info(SHARED_FUNCTIONS.LogerMessage("Xml Save in Zip! " + pathZip + " >>" + updateEntry));
                return true;
            }
            catch (Exception ex)
            {
                GLOBAL.Logger_.Error(SHARED_FUNCTIONS.LogerMessage("Error Update Zip! " + ex.Message));
                return false;
            }
        }
        /// <summary> Копирование записи из архива в архив! </summary>
        public static bool ZipCopyEntry(string sourseZip, string finalZip, string dirInZip, string entryName)
        {
            try
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    using (Ionic.Zip.ZipFile z = ZipFile.Read(sourseZip))
                    {
                        // The source entry is found case-insensitively and buffered in memory,
                        // then rewound so AddEntry reads it from the start; ms stays open until
                        // zipFinal.Save has consumed it.
                        z.First(x => x.FileName.ToLower() == entryName.ToLower()).Extract(ms);
                        ms.Position = 0;
                        using (ZipFile zipFinal = ZipFile.Read(finalZip))
                        {
                            zipFinal.TempFileFolder = System.IO.Path.GetTempPath();
                            // The new name is dirInZip and entryName joined as plain text, so
                            // dirInZip needs its own trailing slash, e.g. "icons/" + "logo.dds"
                            // gives icons/logo.dds, and it keeps entryName's casing rather than
                            // the source entry's. AddEntry throws if the target already holds that
                            // name, which ends in a false return.
                            zipFinal.AddEntry(dirInZip + entryName, ms);
                            zipFinal.Save();
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                GLOBAL.Logger_.Error(SHARED_FUNCTIONS.LogerMessage("Error Copy Entry Zip! " + ex.Message));
                return false;
            }
        }

        /// <summary> Извлечение записи или замена её новой если файл существует! </summary>
        public static bool ZipFileExtract(string zip, string entryName, string SavePath)
        {
            try
            {
                using (Ionic.Zip.ZipFile z = ZipFile.Read(zip))
                {
                    // Extracts into the SavePath folder and keeps the entry's path from the
                    // archive, e.g. entry xml/a.xml lands at SavePath\xml\a.xml; OverwriteSilently
                    // replaces an existing file there instead of failing. A missing entry makes
                    // First throw, giving false.
                    z.First(x => x.FileName.ToLower() == entryName.ToLower()).Extract(SavePath, ExtractExistingFileAction.OverwriteSilently);
                }
                return true;
            }
            catch (Exception ex)
            {
                GLOBAL.Logger_.Error(SHARED_FUNCTIONS.LogerMessage(String.Concat("Error extract: ", entryName, System.Environment.NewLine, ex.Message)));
                return false;
            }
        }
        /// <summary> Полная распаковка архива! </summary>
        public bool Extract(string Zip_, string ExtractTo_)
        {
            try
            {
                //Загрузка zip файла
                using (Ionic.Zip.ZipFile z = new ZipFile(Zip_) { TempFileFolder = System.IO.Path.GetTempPath() })
                {
                    //Распаковка модификации в указанный каталог
                    z.ExtractAll(ExtractTo_, ExtractExistingFileAction.OverwriteSilently);
                }
                // true means ExtractAll ran over the whole archive, with files already in
                // ExtractTo_ overwritten; any exception gives false.
                return true;
            }
            catch (Exception ex)
            {
                GLOBAL.Logger_.Error(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// AddFile stores the file under the folder dirInZip inside the archive with the file's own
        /// name, e.g. x\a.dds with dirInZip "icons" becomes icons/a.dds. An entry already present
        /// under that name makes AddFile throw and the method return false.
        /// </summary>
        public static bool ZipAddFile(string filePath, string pathZip, string dirInZip)
        {
            try
            {
                using (ZipFile z = Ionic.Zip.ZipFile.Read(pathZip))
                {
                    z.TempFileFolder = System.IO.Path.GetTempPath();
                    z.AddFile(filePath, dirInZip);
                    z.Save();
                }
                return true;
            }
            catch (Exception ex)
            {
                GLOBAL.Logger_.Error(SHARED_FUNCTIONS.LogerMessage("Error Add File To Zip! " + ex.Message));
                return false;
            }
        }
        /// <summary>
        /// The two overloads differ only in the stream type: a MemoryStream argument binds here,
        /// any other Stream binds to the next one, and both do the same work. The entry name is
        /// dirInZip + entryName as plain text, and the stream must stay readable until Save
        /// completes.
        /// </summary>
        public static bool ZipAddStreamEntry(string Zip, MemoryStream stream, string dirInZip, string entryName)
        {
            try
            {
                using (Ionic.Zip.ZipFile Zip_ = ZipFile.Read(Zip))
                {
                    Zip_.TempFileFolder = System.IO.Path.GetTempPath();
                    Zip_.AddEntry(dirInZip + entryName, stream);
                    Zip_.Save();
                }
                return true;
            }
            catch (Exception ex)
            {
                GLOBAL.Logger_.Error(SHARED_FUNCTIONS.LogerMessage("Error Add Stream Entry Zip! " + ex.Message));
                return false;
            }
        }
        public static bool ZipAddStreamEntry(string Zip, System.IO.Stream stream, string dirInZip, string entryName)
        {
            try
            {
                using (Ionic.Zip.ZipFile Zip_ = ZipFile.Read(Zip))
                {
                    Zip_.TempFileFolder = System.IO.Path.GetTempPath();
                    Zip_.AddEntry(dirInZip + entryName, stream);
                    Zip_.Save();
                }
                return true;
            }
            catch (Exception ex)
            {
                GLOBAL.Logger_.Error(SHARED_FUNCTIONS.LogerMessage("Error Add Stream Entry Zip! " + ex.Message));
                return false;
            }
        }
        /// <summary> Извлечь запись в вызвращаемый поток данных! </summary>
        public static MemoryStream ZipExtractStream(string sourseZip, string entryName)
        {
            try
            {
                // Created outside the using blocks, so the stream is returned open and rewound to
                // position 0 while only the archive is disposed; the caller owns it and must
                // dispose it. A missing entry or unreadable archive returns null.
                MemoryStream ms = new MemoryStream();
                using (Ionic.Zip.ZipFile z = ZipFile.Read(sourseZip))
                {
                    z.First(x => x.FileName.ToLower() == entryName.ToLower()).Extract(ms);
                    ms.Position = 0;
                    return ms;
                }
            }
            catch (Exception ex)
            {
                GLOBAL.Logger_.Error(SHARED_FUNCTIONS.LogerMessage("Error Extract: " + entryName + System.Environment.NewLine + ex.Message));
                return null;
            }
        }
        /// <summary>
        /// Renames a root entry named exactly moddesc.xml, all lower case, to modDesc.xml and saves
        /// the archive back to the same path. The comparison is case-sensitive, so an archive that
        /// already has modDesc.xml, or has neither name, makes First throw and returns false. A
        /// false result therefore does not by itself mean the archive is damaged.
        /// </summary>
        public static bool Repair(string sourseZip)
        {
            try
            {
                using (Ionic.Zip.ZipFile z = ZipFile.Read(sourseZip))
                {
                    z.First(x => x.FileName == "moddesc.xml").FileName = "modDesc.xml";
                    z.Save(sourseZip);
                }
                return true;
            }
            catch (Exception ex)
            {
                SHARED_FUNCTIONS.TraceMessage(ex.Message, "Repair");
                return false;
            }
        }
    }
}
