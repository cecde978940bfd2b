/*
 * Tests the XML editing layer: each test builds an XML_Document from raw bytes, wraps it in
 * MODDESC, MODEDITOR, BINDINGS_del or TITLE_SETTER, sets values through their properties and then
 * checks the XElement tree or a file reloaded from disk. The tests cover modDesc edits surviving a
 * save, removing and restoring store items, numbers that keep a dot under any culture, encoding
 * detection, repair of a bare ampersand, and XMerge. Tests that switch CurrentCulture or
 * CurrentUICulture put the old value back in finally, because the culture is shared with every
 * later test.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Xunit;
using static MODManager_v3.XML_WORKER;
using static MODManager_v3.XML_WORKER.MODDESC;

namespace MODManager_v3.Tests
{
    public class EditorTests
    {
        /// <summary>
        /// The bytes are UTF-8 with no byte order mark, so the document's own encoding detection is
        /// what reads them.
        /// </summary>
        private static XML_Document Document(string text) => new XML_Document(Encoding.UTF8.GetBytes(text));

        [Fact]
        public void ModDesc_EditsAreSavedAndReadBack()
        {
            using var folder = new TestFolder();
            // The file sits inside an FS19_Mod subfolder, and modPath is that subfolder, which is
            // the mod folder Save_ModDesc writes into.
            string modPath = Path.GetDirectoryName(folder.File(Path.Combine("FS19_Mod", "modDesc.xml"),
                "<modDesc descVersion=\"40\"><title>Old</title>" +
                "<brands><brand name=\"OLD\" title=\"Old\" image=\"old.dds\"/></brands>" +
                "<extraSourceFiles><sourceFile filename=\"scripts/main.lua\"/></extraSourceFiles>" +
                "<storeItems><storeItem xmlFilename=\"a.xml\"/><storeItem xmlFilename=\"b.xml\"/></storeItems></modDesc>"));
            var document = new XML_Document(File.ReadAllBytes(Path.Combine(modPath, "modDesc.xml")));
            // A fresh MOD_DATA is enough here; the edits go through MODDESC into the document's
            // XElement tree.
            var modDesc = new MODDESC(document, new MOD_MANAGER.MOD_DATA());

            modDesc.SetGet_Title = "Tractor";
            modDesc.SetGet_Description = "A tractor";
            modDesc.SetGet_IconFilename = "icon.dds";
            modDesc.SetGet_Version = "1.1.0.0";
            modDesc.SetGet_Avtor = "Me";
            modDesc.SetGet_Site = new[] { "http://x.example", "Site" };
            // The old OLD brand is replaced, not merged: the reload below expects NEW as the
            // single brand.
            modDesc.SetGet_Brends = new List<BRENDS> { new BRENDS { Name = "NEW", Title = "New", Image = "new.dds" } };
            modDesc.GetSet_NewCategory = new List<SHARED_FUNCTIONS.NewCategory> { new SHARED_FUNCTIONS.NewCategory { Name = "myCat", ImageFilename = "cat.dds", PreviousCategory = "misc" } };
            var extra = modDesc.SetGet_extraSourceFiles;
            extra.Add("ScriptMM/addStoreCategory.lua");
            // The changed list is written back through the setter; the reload expects the original
            // script first and the added one after it.
            modDesc.SetGet_extraSourceFiles = extra;
            // A local text entry is a text element with a name attribute and one child per
            // language; the reload finds it by that name.
            Assert.True(modDesc.Add_LocalL10n(new L10N.LOCAL_L10N.L10N_ITEM { Xelement = new XElement("text", new XAttribute("name", "myCat"), new XElement("en", "My category")) }));
            // Removing a.xml leaves b.xml as the only store item after the save.
            Assert.True(modDesc.DeleteStoreItem("a.xml"));
            Assert.True(document.Save_ModDesc(TYPE.ModTYPE.DIRECTORY, modPath));

            // The check reads modDesc.xml again from disk, so it covers what Save_ModDesc wrote
            // and not only the in-memory tree.
            var read = new MODDESC(new XML_Document(File.ReadAllBytes(Path.Combine(modPath, "modDesc.xml"))), new MOD_MANAGER.MOD_DATA());
            Assert.Equal(("Tractor", "A tractor", "icon.dds", "1.1.0.0", "Me"), (read.SetGet_Title, read.SetGet_Description, read.SetGet_IconFilename, read.SetGet_Version, read.SetGet_Avtor));
            Assert.Equal(new[] { "http://x.example", "Site" }, read.SetGet_Site);
            Assert.Equal("NEW", Assert.Single(read.SetGet_Brends).Name);
            Assert.Equal(("myCat", "cat.dds", "misc"), read.GetSet_NewCategory.Select(c => (c.Name, c.ImageFilename, c.PreviousCategory)).Single());
            Assert.Equal(new[] { "scripts/main.lua", "ScriptMM/addStoreCategory.lua" }, read.SetGet_extraSourceFiles);
            Assert.Equal("myCat", read.SetGet_LocalL10n.LIST_L10N.Single().Xelement.Attribute("name").Value);
            Assert.Equal(new[] { "b.xml" }, read.Get_StoreItemsArrey);
        }

        [Fact]
        public void ModDesc_RemovedStoreItemIsRestoredAndTheActiveFlagIsTheRootName()
        {
            var document = Document("<modDesc descVersion=\"40\"><storeItems><storeItem xmlFilename=\"a.xml\"/></storeItems></modDesc>");
            var modDesc = new MODDESC(document, new MOD_MANAGER.MOD_DATA());

            // A file name that isn't among the store items gives false and leaves the list
            // untouched.
            Assert.False(modDesc.DeleteStoreItem("missing.xml"));
            Assert.True(modDesc.DeleteStoreItem("a.xml"));
            Assert.Empty(modDesc.Get_StoreItemsArrey);
            // The store item removed last comes back, so the list is a.xml again.
            modDesc.RestoreLastBakupStoreItem();
            Assert.Equal(new[] { "a.xml" }, modDesc.Get_StoreItemsArrey);

            modDesc.SetGet_ActiveMod = false;
            // Turning a mod off renames the root element, and the getter reads the flag back from
            // that name.
            Assert.Equal("modDesc_Deactivate", document.Document.Root.Name.LocalName);
            Assert.False(modDesc.SetGet_ActiveMod);
        }

        [Theory]
        [InlineData("en-US")]
        [InlineData("ru-RU")]
        public void ModEditor_ReadsAndWritesNumbersWithADotInAnyCulture(string culture)
        {
            var old = CultureInfo.CurrentCulture;
            // ru-RU writes decimals with a comma, so passing in both cultures shows the XML is
            // read and written with a dot whatever the current culture is.
            CultureInfo.CurrentCulture = CultureInfo.GetCultureInfo(culture);
            try
            {
                var document = Document("<vehicle><storeData><name>T5</name><price>1500.5</price><dailyUpkeep>12.25</dailyUpkeep></storeData></vehicle>");
                var editor = new MODEDITOR(document);

                Assert.Equal(1500.5, editor.SetGet_Price);
                Assert.Equal(12.25, editor.SetGet_DailyUpkeep);

                editor.SetGet_Price = 2500.75;
                editor.SetGet_DailyUpkeep = 20.5;
                var storeData = document.Document.Root.Element("storeData");
                // The stored text is "2500.75", not "2500,75", even under ru-RU.
                Assert.Equal(("2500.75", "20.5"), (storeData.Element("price").Value, storeData.Element("dailyUpkeep").Value));

                var motor = XElement.Parse("<motor rpm=\"1.5\"/>");
                // The binding reads and writes the rpm attribute of motor; it goes through the
                // same culture-independent number handling.
                var binding = new BINDINGS_del(motor, TYPE.BindingType.Attribute, "rpm");
                Assert.Equal(1.5, binding.Bind_NumericUpDown);
                binding.Bind_NumericUpDown = 2.25;
                Assert.Equal("2.25", motor.Attribute("rpm").Value);
            }
            finally
            {
                CultureInfo.CurrentCulture = old;
            }
        }

        [Fact]
        public void ModEditor_NameAndFunctions()
        {
            var document = Document("<vehicle><storeData><name>T5</name><functions><function>$l10n_function_tractor</function></functions></storeData></vehicle>");
            var editor = new MODEDITOR(document);

            // The $l10n_ prefix is dropped when the list is read, so the key function_tractor is
            // returned.
            Assert.Equal(new[] { "function_tractor" }, editor.GetSet_Functions);

            editor.SetGet_Name = "T6";
            // Entries are written back exactly as given: a prefixed key and plain text both land
            // in their own function element.
            editor.GetSet_Functions = new List<string> { "$l10n_function_baler", "Own text" };

            var storeData = document.Document.Root.Element("storeData");
            Assert.Equal("T6", storeData.Element("name").Value);
            Assert.Equal(new[] { "$l10n_function_baler", "Own text" }, storeData.Element("functions").Elements("function").Select(f => f.Value));
        }

        [Fact]
        public void TitleSetter_ReadsResourceNamesAndLetsAnEmptyTitleThrough()
        {
            // The test passes null to TITLE_SETTER and uses only Get_TITLE.
            var titles = new TITLE_SETTER(null);
            var old = CultureInfo.CurrentUICulture;
            // en-US makes the resource lookup pick the English texts the assertions expect.
            CultureInfo.CurrentUICulture = CultureInfo.GetCultureInfo("en-US");
            try
            {
                Assert.Equal("Remove", titles.Get_TITLE("%REMOVE"));
                // A key with no resource comes back unchanged, percent sign included.
                Assert.Equal("%NO_SUCH_KEY", titles.Get_TITLE("%NO_SUCH_KEY"));
                Assert.Equal("", titles.Get_TITLE(""));
            }
            finally
            {
                CultureInfo.CurrentUICulture = old;
            }
        }

        [Fact]
        public void XmlDocument_DetectsTheEncoding()
        {
            // Code page 1251 is needed both to build the test bytes and for XML_Document to decode
            // them.
            CodePages.Register();
            // EF BB BF is the UTF-8 byte order mark, placed ahead of the Cyrillic text.
            byte[] bom = new byte[] { 0xEF, 0xBB, 0xBF }.Concat(Encoding.UTF8.GetBytes("<a>Трактор</a>")).ToArray();
            byte[] cp1251 = Encoding.GetEncoding(1251).GetBytes("<a>Трактор</a>");

            var fromBom = new XML_Document(bom);
            var fromCp1251 = new XML_Document(cp1251);

            Assert.Equal(("Трактор", Encoding.UTF8), (fromBom.Document.Root.Value, fromBom.EncodingAs));
            Assert.Equal("Трактор", fromCp1251.Document.Root.Value);
            // The 1251 bytes carry no mark and aren't valid UTF-8; the text is still decoded
            // right, with ErrorEncoding set to report it.
            Assert.True(fromCp1251.ErrorEncoding);
        }

        [Fact]
        public void XmlDocument_RepairsABareAmpersand()
        {
            // A bare & makes the text invalid XML.
            var document = Document("<modDesc><title>Tom & Jerry</title></modDesc>");

            Assert.True(document.ErrorFound);
            Assert.Equal("Tom & Jerry", document.Document.Root.Element("title").Value);
            // The repaired text holds the escaped &amp; while the parsed title shows a plain &.
            Assert.Contains("&amp;", document.TxtDocument);
        }

        [Fact]
        public void XMerge_AddsOnlyTheMissingNames()
        {
            var mine = XElement.Parse("<vehicle><storeData title=\"MINE\"><price>double</price></storeData></vehicle>");
            var other = XElement.Parse("<vehicle><storeData title=\"OTHER\"><price>string</price><name>string</name></storeData><base><filename>string</filename></base></vehicle>");

            // XMerge copies from other only the elements mine lacks, compared by name, nested ones
            // included.
            mine.XMerge(other);

            // Worked result: storeData keeps title MINE and price double from mine, gains name
            // from other, and base with its filename is added whole.
            Assert.Equal("<vehicle><storeData title=\"MINE\"><price>double</price><name>string</name></storeData><base><filename>string</filename></base></vehicle>",
                mine.ToString(SaveOptions.DisableFormatting));
        }
    }
}
