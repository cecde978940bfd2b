/*
 * Turns a chosen XML file into C# source lines, one "new CategoryItem( ... )," call per child
 * element of the root, appended to the result box. Button_Click picks the file and hands its path
 * to Read. Read loads the file through XML_Document, copies the name, type, title and image
 * attributes into Item records, and pads each field to a column width based on the longest value
 * so the output lines up. The image field becomes a row of dashes when no matching .dds file is
 * found under the path typed in the game box.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;

namespace MODManager_v3.UserControls.TOOLS
{
    public partial class TOOL_GameCategorysReader : UserControl
    {
        public TOOL_GameCategorysReader()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var dialog = new OpenFileDialog();
                if (dialog.ShowDialog() == true)
                {
                    this.Label_File.Content = dialog.FileName;
                    this.Read(dialog.FileName);
                }
            }
            catch (Exception exception)
            {
                SHARED_FUNCTIONS.TraceMessage(exception.Message, "Button_Click");
            }
            
        }

        private void Read(string _file)
        {
            try
            {
                XML_WORKER.XML_Document xD = new XML_WORKER.XML_Document(FILE_WORKER.FileReadByte(_file));
                List<Item> items = new List<Item>();
                // Each element must carry all four attributes. A missing one throws on .Value, and
                // the catch shows one message box before any line for the file is written.
                foreach (System.Xml.Linq.XElement item in xD.Document.Root.Elements())
                {
                    items.Add(new Item
                    {
                        Name = item.Attribute("name").Value,
                        Typei = item.Attribute("type").Value,
                        Title = item.Attribute("title").Value,
                        Image = item.Attribute("image").Value
                    });
                }

                // Widths add the overhead of each field's wrapping: a 10-character name becomes a
                // 13-character quoted name with a comma, so nc is the longest name plus 3. The
                // type gets 14 for "CategoryType." and its comma.
                int nc = GetBigName(items) + 3;
                int tc = GetBigType(items) + 14;
                int hc = GetBigTitle(items) + 3;

                foreach (Item item in items)
                {
                    string n = "\"" + item.Name + "\",";
                    // Only shorter fields are padded, so the field for the longest value gets no
                    // trailing space.
                    if (n.Length < nc)
                    {
                        n = AddSpace(n, nc - n.Length);
                    }

                    string t = "CategoryType." + item.Typei + ",";
                    if (t.Length < tc)
                    {
                        t = AddSpace(t, tc - t.Length);
                    }

                    string h = "\"" + item.Title + "\",";
                    if (h.Length < hc)
                    {
                        h = AddSpace(h, hc - h.Length);
                    }

                    // The first character of the image path is dropped before its file name is
                    // taken; for example, "/ui/a.png" gives "a.png".
                    string i = "\"" + Path.GetFileName(item.Image.Remove(0, 1)) + "\"";
                    if (!File.Exists(TextBox_game.Text + item.Image.Remove(0, 1).Replace(Path.GetFileName(item.Image.Remove(0, 1)), "") + Path.GetFileNameWithoutExtension(item.Image.Remove(0, 1)) + ".dds"))
                    {
                        i = "\"------------------\"";
                    }

                    RichTextBox_Result.AppendText("new CategoryItem( " + n + t + h + i + " )," + Environment.NewLine);
                }
            }
            catch
            {
                MessageBox.Show("error");
            }
            
        }

        /// <summary>
        /// GetBigName, GetBigType and GetBigTitle each return the greatest length of their field,
        /// or 0 for an empty list.
        /// </summary>
        private int GetBigName(List<Item> _list)
        {
            int c = 0;
            foreach (Item i in _list)
            {
                if (i.Name.Length > c)
                {
                    c = i.Name.Length;
                }
            }

            return c;
        }

        private int GetBigType(List<Item> _list)
        {
            int c = 0;
            foreach (Item i in _list)
            {
                if (i.Typei.Length > c)
                {
                    c = i.Typei.Length;
                }
            }

            return c;
        }

        private int GetBigTitle(List<Item> _list)
        {
            int c = 0;
            foreach (Item i in _list)
            {
                if (i.Title.Length > c)
                {
                    c = i.Title.Length;
                }
            }

            return c;
        }

        /// <summary>
        /// Appends _count spaces; a count of zero or less returns the string unchanged.
        /// </summary>
        private string AddSpace(string _str, int _count)
        {
            var str = _str;
            for (var i = 0; i < _count; i++)
            {
                str = str + (" ");
            }

            return str;
        }

        /// <summary>
        /// Holds the four attribute values of one element between reading and formatting.
        /// </summary>
        private class Item
        {
            public string Name { get; set; }
            public string Typei { get; set; }
            public string Title { get; set; }
            public string Image { get; set; }
        }
    }
}
