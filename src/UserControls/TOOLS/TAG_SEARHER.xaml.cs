/*
 * Scans ZIP archives under a chosen folder and collects XML element samples from them, and
 * separately lists attribute values found in loose XML files. The browse button fills `files`. The
 * start button opens each archive and passes every XML entry except modDesc.xml through one reused
 * MemoryStream to Read. Read keeps the first root child seen for each local name, split by whether
 * it has child elements, and Save writes these under a "list" root. The second pair of buttons
 * fills `tagFiles`, then follows a slash-separated element path in each file and appends each new
 * value of the named attribute to TextBox_Result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using Ionic.Zip;
using MODManager_v3;

namespace MODManager_v3.UserControls.TOOLS
{
    /// <summary>
    /// Логика взаимодействия для TAG_SEARHER.xaml
    /// </summary>
    public partial class TAG_SEARHER : UserControl
    {
        /// <summary>
        /// Paths of .zip archives from the last confirmed browse; a cancelled dialog leaves the
        /// earlier array in place.
        /// </summary>
        private String[] files;
        private String[] tagFiles;
        /// <summary>
        /// Local names already recorded in this run; a later element with the same name in any
        /// other file or entry is ignored.
        /// </summary>
        private List<string> listFoundXElement = new List<string>();
        /// <summary>
        /// Elements that have child elements, in the order first seen; Save writes them before the
        /// leaf elements.
        /// </summary>
        private List<XElement> xelHasElement = new List<XElement>();
        private List<XElement> xelNoHasElement = new List<XElement>();
        public TAG_SEARHER()
        {
            InitializeComponent();
        }

        private void Button_Browse_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                System.Windows.Forms.FolderBrowserDialog browsefolder = new System.Windows.Forms.FolderBrowserDialog();
                if (browsefolder.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // Searches subfolders too, so a folder holding a.zip and sub/b.zip gives two
                    // paths and the label reads "Celected Files: 2".
                    files = Directory.GetFiles(browsefolder.SelectedPath, "*.zip", SearchOption.AllDirectories);
                }
                // Cancelled before any folder was chosen: nothing to show.
                if (files == null) return;
                Label_status.Content = "Celected Files: " + files.Count().ToString();

                if (files.Count() > 0)
                {
                    // Start is enabled here only once at least one archive was found.
                    Button_Start.IsEnabled = true;
                }
            }
            catch (Exception ef)
            {
                SHARED_FUNCTIONS.TraceMessage(ef.Message, "Button_Browse_Click");
                Label_Status2.Text = ef.Message;
            }
        }

        private async void Button_Start_Click(object sender, RoutedEventArgs e)
        {
            // Each run starts with empty lists, so its output holds only what it found.
            listFoundXElement = new List<string>();
            xelHasElement = new List<XElement>();
            xelNoHasElement = new List<XElement>();

            foreach (String f in files)
            {
                try
                {
                    // One buffer per archive, reused for each of its XML entries.
                    using (MemoryStream stream = new MemoryStream())
                    {
                        using (Ionic.Zip.ZipFile archiv = Ionic.Zip.ZipFile.Read(f))
                        {
                            foreach (ZipEntry entr in archiv)
                            {
                                try
                                {
                                    // Yields to the UI thread so Label_Status2 can repaint between
                                    // entries.
                                    await Task.Delay(1);
                                    // Plain string equality is case-sensitive, so an entry ending
                                    // in ".XML" is not read.
                                    if (System.IO.Path.GetExtension(entr.FileName) == ".xml")
                                    {
                                        String fileName = System.IO.Path.GetFileName(entr.FileName);
                                        // Matched on the file name alone, so a modDesc.xml in any
                                        // folder inside the archive is skipped.
                                        if (fileName != "modDesc.xml")
                                        {
                                            Label_Status2.Text = f + "> " + fileName;
                                            // Truncating also moves the position to zero, so the
                                            // new entry is written from the start rather than
                                            // after the previous entry's bytes.
                                            stream.SetLength(0);
                                            entr.Extract(stream);
                                            // Rewound so XDocument.Load reads the entry from its
                                            // first byte.
                                            stream.Position = 0;
                                            // Read is awaited, so the buffer is reused and Save
                                            // runs only after every element has been taken.
                                            await Read(stream);
                                        }
                                    }
                                }
                                catch
                                {

                                }
                            }
                        }
                    }
                }
                catch (Exception ef)
                {
                    // An archive that cannot be opened is traced and the loop moves on to the next
                    // one.
                    SHARED_FUNCTIONS.TraceMessage(ef.Message, "Button_Start_Click");
                }

            }

            // The save dialog appears only if at least one element was recorded.
            if (xelHasElement.Count > 0 || xelNoHasElement.Count > 0)
            {
                Save();
            }
        }

        /// <summary>
        /// Only direct children of the root are considered. If two files both have a root child
        /// named vehicle, only the first one's element is kept, with its whole subtree.
        /// </summary>
        private async Task Read(MemoryStream stream)
        {
            try
            {
                // The whole document is parsed before any element is added, so a malformed entry
                // adds nothing and the empty catch swallows the error.
                XDocument xdoc = XDocument.Load(stream);

                foreach (XElement el in xdoc.Root.Elements())
                {
                    await Task.Delay(1);

                    String str = el.Name.LocalName;
                    // Compares local names only, so the same name in different namespaces counts
                    // as one.
                    if (listFoundXElement.IndexOf(str) < 0)
                    {
                        listFoundXElement.Add(str);
                        if (el.HasElements == true)
                        {
                            xelHasElement.Add(el);
                        }
                        else
                        {
                            xelNoHasElement.Add(el);
                        }
                    }



                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Asks for a target file, then writes one document whose "list" root holds the elements
        /// with children followed by the leaf elements, each group in the order found.
        /// </summary>
        private void Save()
        {
            System.Windows.Forms.SaveFileDialog dialog = new System.Windows.Forms.SaveFileDialog();
            dialog.AddExtension = true;

            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                try
                {

                    XDocument mxdoc = new XDocument(new XElement("list"));

                    foreach (XElement el in xelHasElement)
                    {
                        mxdoc.Root.Add(el);
                    }
                    foreach (XElement el in xelNoHasElement)
                    {
                        mxdoc.Root.Add(el);
                    }
                    // A write failure is traced and its message shown in Label_Status2 instead of
                    // "Complete!".
                    mxdoc.Save(dialog.FileName);
                    Label_Status2.Text = "Complete!";
                }
                catch (Exception exc)
                {
                    SHARED_FUNCTIONS.TraceMessage(exc.Message, "Save");
                    Label_Status2.Text = exc.Message;
                }
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                System.Windows.Forms.FolderBrowserDialog browsefolder = new System.Windows.Forms.FolderBrowserDialog();
                if (browsefolder.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // Loose .xml files under the chosen folder and all its subfolders, used by the
                    // attribute search.
                    tagFiles = Directory.GetFiles(browsefolder.SelectedPath, "*.xml", SearchOption.AllDirectories);
                }
                // Cancelled before any folder was chosen: nothing to show.
                if (tagFiles == null) return;


                Label_BrowsePath.Content = "Count:" + tagFiles.Count().ToString() + " " + browsefolder.SelectedPath;
            }
            catch (Exception ef)
            {
                SHARED_FUNCTIONS.TraceMessage(ef.Message, "Button_Click");
                Label_Status2.Text = ef.Message;
            }
        }

        private async void Button_Click_1(object sender, RoutedEventArgs e)
        {
            List<string> foundlist = new List<string>();
            // One-based progress counter, shown as e.g. "3/10 path".
            int cel = 1;
            if (tagFiles != null)
            {
                // "a/b" names a child a of the root and then its child b; the root element itself
                // is not part of the path.
                String[] tags = TextBox_Tag.Text.Split('/');
                if (tags.Count() > 0)
                {
                    foreach (String s in tagFiles)
                    {
                        Label_cel.Content = cel.ToString() +"/"+ tagFiles.Count().ToString() +" "+ s;
                        cel++;
                        await Task.Delay(1);
                        try
                        {
                            XElement element = XDocument.Load(s).Root.Element(tags[0]);
                            if(tags.Count() == 2)
                            {
                                // A missing element yields null here, and the later call throws
                                // into the empty catch, so that file is skipped.
                                element = element.Element(tags[1]);
                            }
                            if (tags.Count() == 3)
                            {
                                element = element.Element(tags[1]).Element(tags[2]);
                            }

                            // The attribute value is split on single spaces, so "wheel tire" gives
                            // two entries.
                            String[] values = element.Attribute(TextBox_Attribute.Text).Value.Split(' ');
                            foreach(String str in values)
                            {
                                // foundlist is local, so values are de-duplicated only within this
                                // click.
                                if (foundlist.IndexOf(str.Trim()) < 0)
                                {
                                    foundlist.Add(str.Trim());
                                    TextBox_Result.Text += str + Environment.NewLine;
                                }
                            }
                           

                        }
                        catch 
                        {

                        }
                    }
                }
            }
        }
    }
}
