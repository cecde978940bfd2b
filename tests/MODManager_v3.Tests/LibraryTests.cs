/*
 * Tests the mod library on a temporary folder: scanning a folder into a load queue, the load
 * manager's completion event, switching mods off and on by renaming, deleting and copying files
 * and folders, changing the mods folder in gameSettings.xml, finding an image under another
 * extension, and copying files between zip and folder mods. Several tests set GLOBAL statics
 * (ModPath_, GameFileSettingPath_, DefoultModPath) that outlive the test, so each sets the values
 * it relies on first. The Mod helper builds a MOD_DATA whose modDesc is parsed from the constant
 * rather than read from its path.
 */
using System.IO;
using System.Text;
using System.Threading;
using MODManager_v3.MODManager;
using Xunit;
using static MODManager_v3.XML_WORKER;

namespace MODManager_v3.Tests
{
    public class LibraryTests
    {
        /// <summary>
        /// A minimal modDesc with one store item, used both as file content and as parsed data.
        /// </summary>
        private const string ModDesc = "<modDesc descVersion=\"40\"><title><en>Tractor</en></title><storeItems><storeItem xmlFilename=\"tractor.xml\"/></storeItems></modDesc>";

        [Fact]
        public void PreparationDownload_QueuesFoldersThenZips()
        {
            using var folder = new TestFolder();
            folder.File(Path.Combine("FolderMod", "modDesc.xml"), ModDesc);
            folder.Zip("ZipMod.zip", ("modDesc.xml", ModDesc));
            // readme.txt is neither a folder nor a zip, so it must not reach the queue.
            folder.File("readme.txt", "not a mod");

            var queue = new LOAD_MOD(MOD_MANAGER.MOD_DATA.TYPE_Load.Standart).Preparation_Download(folder.Path);

            // Folders are queued before zips, so the folder mod comes out first.
            var first = queue.MultiDequeue();
            var second = queue.MultiDequeue();
            Assert.Equal((Path.Combine(folder.Path, "FolderMod"), TYPE.ModTYPE.DIRECTORY), (first.ModPath, first.ModTYPE));
            Assert.Equal((Path.Combine(folder.Path, "ZipMod.zip"), TYPE.ModTYPE.ZIP), (second.ModPath, second.ModTYPE));
            Assert.False(queue.HasItems);
            // An emptied queue gives null from MultiDequeue rather than throwing.
            Assert.Null(queue.MultiDequeue());
        }

        [Fact]
        public void LoadManager_RaisesLoadCompliteOnceAfterEveryWorkerOfEachRun()
        {
            using var folder = new TestFolder();
            // Four workers scan an empty folder; each run must still end in one LoadComplite once
            // all of them are done.
            var load = new LOAD_MOD(MOD_MANAGER.MOD_DATA.TYPE_Load.Installation) { ThreadCount = 4 };
            int raised = 0;
            load.LoadComplite += arg => Interlocked.Increment(ref raised);

            // The second run checks that the same LOAD_MOD raises the event once more, not twice
            // and not never.
            for (int run = 1; run <= 2; run++)
            {
                load.LoadManager(folder.Path);
                // Waits up to five seconds for this run's event; the short sleep after it gives a
                // second, unwanted event time to arrive, so the equality catches a double raise.
                SpinWait.SpinUntil(() => Volatile.Read(ref raised) >= run, 5000);
                Thread.Sleep(20);
                Assert.Equal(run, Volatile.Read(ref raised));
            }
        }

        private static MOD_MANAGER.MOD_DATA Mod(TYPE.ModTYPE type, string path)
        {
            // The path matters only to the operations that touch the disk; the modDesc comes from
            // the constant.
            var mod = new MOD_MANAGER.MOD_DATA { ModTYPE = type, ModPath = path };
            mod.XML_Document_ = new XML_Document(Encoding.UTF8.GetBytes(ModDesc));
            mod.MODDESC_ = new MODDESC(mod.XML_Document_, mod);
            return mod;
        }

        [Theory]
        [InlineData(TYPE.ModTYPE.ZIP)]
        [InlineData(TYPE.ModTYPE.DIRECTORY)]
        public void Deactivate_RenamesTheRootAndTheModThenActivateUndoesIt(TYPE.ModTYPE type)
        {
            using var folder = new TestFolder();
            string path = type == TYPE.ModTYPE.ZIP
                ? folder.Zip("FS19_Tractor.zip", ("modDesc.xml", ModDesc))
                : Path.GetDirectoryName(folder.File(Path.Combine("FS19_Tractor", "modDesc.xml"), ModDesc));
            // The deactivated mod is expected in this folder under the DEACTIVE_ prefix.
            GLOBAL.ModPath_ = folder.Path;
            var mod = Mod(type, path);
            var shared = new SHARED_FUNCTIONS();

            // Deactivate(false) switches the mod off and Deactivate(true) switches it back on, as
            // the assertions below show.
            Assert.True(mod.Deactivate(false));

            Assert.Equal(Path.Combine(folder.Path, "DEACTIVE_" + Path.GetFileName(path)), mod.ModPath);
            Assert.False(File.Exists(path) || Directory.Exists(path));
            // modDesc.xml is read back from the renamed mod, so the check sees the root name in
            // the saved file.
            string saved = Encoding.UTF8.GetString((byte[])shared.GetXmlAsByte1(type, mod.ModPath, "modDesc.xml").Data);
            Assert.StartsWith("<modDesc_Deactivate", saved);

            Assert.True(mod.Deactivate(true));

            Assert.Equal(path, mod.ModPath);
            saved = Encoding.UTF8.GetString((byte[])shared.GetXmlAsByte1(type, mod.ModPath, "modDesc.xml").Data);
            Assert.StartsWith("<modDesc ", saved);
        }

        [Fact]
        public void Activite_KeepsTheModActiveWhenTheSaveFails()
        {
            using var folder = new TestFolder();
            GLOBAL.ModPath_ = folder.Path;
            // Missing.zip doesn't exist, so saving the changed modDesc fails.
            var mod = Mod(TYPE.ModTYPE.ZIP, Path.Combine(folder.Path, "Missing.zip"));
            var fastLoad = new MOD_MANAGER.MOD_DATA.FAST_LOAD(mod, MOD_MANAGER.MOD_DATA.StatusLoadMod.Good);
            bool changed = false;
            fastLoad.PropertyChanged += (s, e) => changed = true;

            fastLoad.Activite = false;

            // The mod stays active and keeps its path after the failed switch.
            Assert.True(fastLoad.Activite);
            Assert.Equal(Path.Combine(folder.Path, "Missing.zip"), mod.ModPath);
            // PropertyChanged is still raised, so a bound view reads the value again and shows the
            // mod as still on.
            Assert.True(changed);
        }

        [Fact]
        public void DeleteFile_RemovesAZipModAndAFolderMod()
        {
            using var folder = new TestFolder();
            string zip = folder.Zip("ZipMod.zip", ("modDesc.xml", ModDesc));
            string dir = Path.GetDirectoryName(folder.File(Path.Combine("DirMod", "sub", "modDesc.xml"), ModDesc));

            Assert.True(FILE_WORKER.DeleteFile(zip, TYPE.ModTYPE.ZIP));
            // The parent of dir is DirMod, so the nested sub folder has to be removed along with
            // it.
            Assert.True(FILE_WORKER.DeleteFile(Path.GetDirectoryName(dir), TYPE.ModTYPE.DIRECTORY));
            Assert.Empty(Directory.GetFileSystemEntries(folder.Path));
            // A folder that doesn't exist gives false.
            Assert.False(FILE_WORKER.DeleteFile(Path.Combine(folder.Path, "gone"), TYPE.ModTYPE.DIRECTORY));
        }

        [Fact]
        public void FileCopyAndCopyDir_ReportAFailedCopySoAMoveKeepsTheMod()
        {
            using var folder = new TestFolder();
            string zip = folder.Zip("ZipMod.zip", ("modDesc.xml", ModDesc));
            string target = Path.Combine(folder.Path, "pack", "ZipMod.zip");

            Assert.True(FILE_WORKER.FileCopy(zip, target));
            File.WriteAllText(target, "other");

            // A copy onto an existing file gives false and leaves that file as it was.
            Assert.False(FILE_WORKER.FileCopy(zip, target));
            Assert.Equal("other", File.ReadAllText(target));

            // A subfolder that can't be copied (a file stands where it goes) fails the whole copy.
            string dir = Path.GetDirectoryName(Path.GetDirectoryName(folder.File(Path.Combine("DirMod", "sub", "modDesc.xml"), ModDesc)));
            string to = Path.Combine(folder.Path, "pack", "DirMod");
            // The target is joined with a backslash, as the copy code joins it, so the file sits
            // where the sub folder would go.
            folder.File(to + "\\sub", "file");
            Assert.False(FILE_WORKER.CopyDir(dir, to));
        }

        [Fact]
        public void FastPack_WritesTheModsFolderIntoGameSettingsAndBack()
        {
            using var folder = new TestFolder();
            GLOBAL.GameFileSettingPath_ = folder.File("gameSettings.xml",
                "<gameSettings><modsDirectoryOverride active=\"false\" directory=\"\"/></gameSettings>");
            // Set_DefoultModPath below is expected to make this the mods folder again.
            GLOBAL.DefoultModPath = Path.Combine(folder.Path, "mods");
            string pack = Path.Combine(folder.Path, "pack1");

            // One call both writes the new folder into gameSettings.xml and updates
            // GLOBAL.ModPath_.
            GAME_FILE_SETTING_EDITOR.Set_ModDirectory(pack);

            Assert.Equal(pack, GLOBAL.ModPath_);
            Assert.Equal(pack, GAME_FILE_SETTING_EDITOR.Get_modsDirectory());

            GAME_FILE_SETTING_EDITOR.Set_DefoultModPath();

            Assert.Equal(GLOBAL.DefoultModPath, GLOBAL.ModPath_);
            Assert.True(GAME_FILE_SETTING_EDITOR.DefaultModPath);
            // Going back to the default folder sets the override's active attribute to false in
            // the file.
            Assert.Equal("false", XML_WORKER.ReadXML(GLOBAL.GameFileSettingPath_).Root.Element("modsDirectoryOverride").Attribute("active").Value);
        }

        [Fact]
        public void SearhImage_FindsTheOtherExtensionInZipAndFolder()
        {
            using var folder = new TestFolder();
            string zip = folder.Zip("Mod.zip", ("store/icon.dds", "dds"));
            string dir = Path.GetDirectoryName(folder.File(Path.Combine("DirMod", "icon.png"), "png"));

            // Asked for the .png, the zip search returns the .dds entry with its path and bytes.
            var fromZip = new ZIP_WORKER().SearhImage(zip, "store/icon.png");
            // Asked for the .dds, the folder search returns the .png with its name relative to the
            // folder.
            var fromDir = new FILE_WORKER().SearhImage(dir, "icon.dds");

            Assert.Equal(("store/icon.dds", "dds"), (fromZip.PathImage_, Encoding.UTF8.GetString(fromZip.ImageByte_)));
            Assert.Equal(("icon.png", "png"), (fromDir.PathImage_, Encoding.UTF8.GetString(fromDir.ImageByte_)));
            // With no file under either extension, ImageByte_ is null.
            Assert.Null(new FILE_WORKER().SearhImage(dir, "other.dds").ImageByte_);
        }

        [Fact]
        public void CopyFileMod_KeepsTheImageSubfolderForEveryPair()
        {
            using var folder = new TestFolder();
            // Folder paths are joined with "\" as on Windows; on this machine it is part of a name.
            var zip = Mod(TYPE.ModTYPE.ZIP, folder.Zip("Src.zip", ("store/icon.dds", "dds")));
            folder.File("Src\\store/icon.dds", "dds");
            var dir = Mod(TYPE.ModTYPE.DIRECTORY, Path.Combine(folder.Path, "Src"));

            foreach (var from in new[] { zip, dir })
            {
                // Target names carry the source type, so each pass of the loop copies into new
                // targets.
                var toZip = Mod(TYPE.ModTYPE.ZIP, folder.Zip(from.ModTYPE + "To.zip", ("modDesc.xml", ModDesc)));
                var toDir = Mod(TYPE.ModTYPE.DIRECTORY, Path.Combine(folder.Path, from.ModTYPE + "To"));
                // The prefix and the file's own path are joined, so the copy lands at
                // ImageManager/Src/store/icon.dds in both targets.
                Assert.True(FILE_WORKER.CopyFileMod(from, toZip, "ImageManager/Src/", "store/icon.dds"));
                Assert.True(FILE_WORKER.CopyFileMod(from, toDir, "ImageManager/Src/", "store/icon.dds"));
                using (var z = Ionic.Zip.ZipFile.Read(toZip.ModPath))
                    Assert.True(z.ContainsEntry("ImageManager/Src/store/icon.dds"), from.ModTYPE + " to zip");
                // The folder target is checked with the same backslash join the copy code uses.
                Assert.True(File.Exists(toDir.ModPath + "\\ImageManager/Src/store/icon.dds"), from.ModTYPE + " to folder");
            }
        }
    }
}
