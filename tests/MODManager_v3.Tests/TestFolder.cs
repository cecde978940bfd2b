/*
 * Gives each test its own folder under the temp path and writes plain files or zip archives into
 * it. Helpers return full paths for use in assertions, and disposing the folder removes it with
 * everything inside.
 */
using System;
using System.IO;
using Ionic.Zip;

namespace MODManager_v3.Tests
{
    /// <summary>A fresh folder under the temp folder, deleted at the end of the test.</summary>
    public sealed class TestFolder : IDisposable
    {
        /// <summary>
        /// The GUID in "N" form has no hyphens, so each instance gets a distinct folder name.
        /// </summary>
        public string Path { get; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "mm3test_" + Guid.NewGuid().ToString("N"));

        public TestFolder()
        {
            Directory.CreateDirectory(Path);
        }

        public string File(string relative, string text)
        {
            string file = System.IO.Path.Combine(Path, relative);
            // Creating the parent folder first lets relative names contain subfolders, such as
            // "DirMod/modDesc.xml".
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(file));
            System.IO.File.WriteAllText(file, text);
            return file;
        }

        /// <summary>A zip holding each (entry name, text) pair.</summary>
        public string Zip(string relative, params (string Name, string Text)[] entries)
        {
            string file = System.IO.Path.Combine(Path, relative);
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(file));
            using (var zip = new ZipFile())
            {
                foreach (var entry in entries)
                    zip.AddEntry(entry.Name, entry.Text);
                zip.Save(file);
            }
            return file;
        }

        public void Dispose()
        {
            // Errors while deleting are caught and dropped, so Dispose never throws.
            try { Directory.Delete(Path, true); } catch { }
        }
    }
}
