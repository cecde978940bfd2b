/*
 * Tests the tag library in TAG_ELEMENT_READER and the update-version check in Update. The tag test
 * changes the process-wide current folder and clears the static TagXml cache, then puts both back
 * in finally, so later tests see neither the temp folder nor a loaded document. It performs load,
 * find, merge, add, replace and save in order on a single shared document, and checks the saved
 * file against one expected string.
 */
using System;
using System.IO;
using System.Xml.Linq;
using MODManager_v3.MODManager;
using Xunit;

namespace MODManager_v3.Tests
{
    public class ToolsTests
    {
        [Fact]
        public void TagLibrary_LoadsFromTheWorkingFolderAddsMergesReplacesAndSaves()
        {
            using var folder = new TestFolder();
            string file = folder.File("Tag2025.xml", "<root><storeData title=\"STOREDATA\"><Children><price title=\"PRICE\">double</price></Children></storeData></root>");
            string old = Directory.GetCurrentDirectory();
            // The tag library is loaded from Tag2025.xml in the current folder, so the test
            // switches into its temp folder.
            Directory.SetCurrentDirectory(folder.Path);
            try
            {
                // Clearing the cached document makes GetTagDocument read the file instead of
                // reusing an earlier load.
                TAG_ELEMENT_READER.TagXml = null;
                Assert.NotNull(TAG_ELEMENT_READER.GetTagDocument());

                var merged = XElement.Parse("<storeData title=\"OTHER\"><Children><price title=\"X\">string</price><name title=\"NAME\">string</name></Children></storeData>");
                Assert.NotNull(TAG_ELEMENT_READER.SearchingDublicate(merged));
                // Merging keeps the existing title and price, and only appends the new name child,
                // as the final string shows.
                Assert.True(TAG_ELEMENT_READER.MergeXElement(merged));
                Assert.True(TAG_ELEMENT_READER.AddNewElement(XElement.Parse("<base title=\"BASE\">string</base>")));
                Assert.Null(TAG_ELEMENT_READER.SearchingDublicate(new XElement("motorized")));
                // motorized is not in the document, so there is nothing to replace and false is
                // returned.
                Assert.False(TAG_ELEMENT_READER.ReplaceDublicate(new XElement("motorized")));
                // The base element added above is swapped whole, giving the new title BASE2 and
                // the value double.
                Assert.True(TAG_ELEMENT_READER.ReplaceDublicate(XElement.Parse("<base title=\"BASE2\">double</base>")));
                Assert.True(TAG_ELEMENT_READER.Save());

                Assert.Equal("<root><storeData title=\"STOREDATA\"><Children><price title=\"PRICE\">double</price><name title=\"NAME\">string</name></Children></storeData><base title=\"BASE2\">double</base></root>",
                    XDocument.Load(file).Root.ToString(SaveOptions.DisableFormatting));
            }
            finally
            {
                TAG_ELEMENT_READER.TagXml = null;
                Directory.SetCurrentDirectory(old);
            }
        }

        [Fact]
        public void UpdateCheck_ComparesTheVersionFileWithTheProgramsVersion()
        {
            var current = new Version(3, 0, 0, 0);

            // The text is "version|link"; the trailing newline does not end up in the link.
            Assert.True(Update.IsNewer("3.1.0.0|http://site.example/MM3.zip\n", current, out Version version, out string link));
            Assert.Equal((new Version(3, 1, 0, 0), "http://site.example/MM3.zip"), (version, link));
            // An equal version is not newer, so the result is false.
            Assert.False(Update.IsNewer("3.0.0.0|http://site.example/MM3.zip", current, out _, out _));
            // Text that is not a version throws a FormatException or a type derived from it.
            Assert.ThrowsAny<FormatException>(() => Update.IsNewer("<html>not found</html>", current, out _, out _));
        }
    }
}
