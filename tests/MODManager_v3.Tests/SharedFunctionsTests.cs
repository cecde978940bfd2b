/*
 * Checks name validation, reading XML from zip and folder mods, and language choice in
 * SHARED_FUNCTIONS against fixed inputs. The name-numbering and XML tests build real files in a
 * TestFolder, so their expected paths depend on which names already exist there. The language test
 * stores a priority order in the saved settings first, because Get_PrioritiLanguage is given only
 * the candidate list.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using Xunit;
using static MODManager_v3.SHARED_FUNCTIONS;

namespace MODManager_v3.Tests
{
    public class SharedFunctionsTests
    {
        [Fact]
        public void ValidName_FollowsTheGameRule()
        {
            Assert.True(VALID_NAME.StringIsValid("FS19_Tractor_2"));
            Assert.False(VALID_NAME.StringIsValid("FS19 Tractor (1)"));
            Assert.False(VALID_NAME.StringIsValid("19Tractor"));
            // The space and both parentheses each become one underscore, so "(1)" turns into
            // "__1_".
            Assert.Equal("FS19_Tractor__1_", VALID_NAME.ValidNameReturn("FS19 Tractor (1)"));
            // A leading digit is not replaced; an underscore is put in front of it instead.
            Assert.Equal("_19Tractor", VALID_NAME.ValidNameReturn("19Tractor"));
            // Only the file name is changed; the folder part of the path is kept.
            Assert.Equal(Path.Combine("mods", "My_Mod.zip"), VALID_NAME.Get_Validation_NewNameFile(Path.Combine("mods", "My Mod.zip")));
        }

        [Fact]
        public void ValidName_TakenPathGetsTheFirstFreeNumber()
        {
            using var folder = new TestFolder();
            string zip = folder.File("Mod.zip", "x");
            folder.File("Mod_1.zip", "x");
            Directory.CreateDirectory(Path.Combine(folder.Path, "Dir"));

            // Mod.zip and Mod_1.zip both exist, so numbering moves on to 2.
            Assert.Equal(Path.Combine(folder.Path, "Mod_2.zip"), VALID_NAME.AuditNewFileName(zip));
            Assert.Equal(Path.Combine(folder.Path, "Dir_1"), VALID_NAME.AuditNewDirName(Path.Combine(folder.Path, "Dir")));
            // A name that is not taken comes back unchanged, with no number added.
            Assert.Equal(Path.Combine(folder.Path, "Free"), VALID_NAME.AuditNewDirName(Path.Combine(folder.Path, "Free")));
        }

        [Fact]
        public void GetXmlAsByte1_ReadsFromZipAndFolder()
        {
            using var folder = new TestFolder();
            string zip = folder.Zip("ZipMod.zip", ("modDesc.xml", "<modDesc/>"));
            folder.File(Path.Combine("DirMod", "modDesc.xml"), "<modDesc dir=\"1\"/>");
            var shared = new SHARED_FUNCTIONS();

            var fromZip = shared.GetXmlAsByte1(TYPE.ModTYPE.ZIP, zip, "modDesc.xml");
            var fromDir = shared.GetXmlAsByte1(TYPE.ModTYPE.DIRECTORY, Path.Combine(folder.Path, "DirMod"), "modDesc.xml");
            // A missing entry does not throw: the result carries a null Data and the caught
            // exception.
            var missing = shared.GetXmlAsByte1(TYPE.ModTYPE.ZIP, zip, "other.xml");

            Assert.Equal("<modDesc/>", Encoding.UTF8.GetString((byte[])fromZip.Data));
            Assert.Equal("<modDesc dir=\"1\"/>", Encoding.UTF8.GetString((byte[])fromDir.Data));
            Assert.Null(missing.Data);
            Assert.NotNull(missing.Exception);
        }

        [Fact]
        public void PrioritiLanguage_TakesTheFirstByPriorityElseTheFirstOfTheList()
        {
            Settings.Priority("ru", "en", "de");

            // en ranks above de in the saved order, and the match ignores case but returns the
            // list's own spelling "EN".
            Assert.Equal("EN", Get_PrioritiLanguage(new List<string> { "de", "EN" }));
            // Neither code is in the saved order, so the first item of the list is used.
            Assert.Equal("fr", Get_PrioritiLanguage(new List<string> { "fr", "it" }));
        }
    }
}
