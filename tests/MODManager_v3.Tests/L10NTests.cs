/*
 * Checks that L10N.Preload reads a language file from the zip under L10N in the working folder,
 * filling DocumentL10N and the list of game functions, and that a language the zip lacks fails.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace MODManager_v3.Tests
{
    public class L10NTests
    {
        [Fact]
        public void Preload_ReadsTheLanguageFromTheGameVersionsZipInTheWorkingFolder()
        {
            using var folder = new TestFolder();
            folder.Zip(Path.Combine("L10N", "l10n2025.zip"),
                ("l10n_de.xml", "<l10n><texts><e k=\"category_trucks\" v=\"LKW\"/><e k=\"function_baler\" v=\"Ballenpresse\"/></texts></l10n>"));
            string old = Directory.GetCurrentDirectory();
            // Preload finds the L10N folder through the working folder, so the test moves into the
            // temporary one and moves back in finally.
            Directory.SetCurrentDirectory(folder.Path);
            try
            {
                Assert.True(L10N.Preload("de"));
                Assert.Equal("LKW", L10N.DocumentL10N.Descendants("e").First().Attribute("v").Value);
                // Only the function_ key reaches the function list; category_trucks does not, so
                // the list holds a single entry.
                Assert.Equal("Ballenpresse", L10N.Get_StandartGameFunktionsList.Single().TitleFun);
                Assert.False(L10N.Preload("fr"));
            }
            finally
            {
                Directory.SetCurrentDirectory(old);
            }
        }
    }
}
