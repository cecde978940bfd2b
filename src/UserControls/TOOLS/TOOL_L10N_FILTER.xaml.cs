/*
 * Filters localisation XML files. For every .xml file in a chosen folder, each "e" entry under the
 * root's "elements" child is copied into a new l10n document unless its "k" attribute starts with
 * one of the comma-separated prefixes in the delete box. The new document is saved beside the
 * original with an EDIT_ prefix. Button_Click picks the folder and awaits Get, which works through
 * the files in order and yields briefly for each entry so the result box can show progress. A file
 * that fails to load or save is traced and skipped, and the remaining files are still processed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;

namespace MODManager_v3.UserControls.TOOLS
{
    public partial class TOOL_L10N_FILTER : UserControl
    {
        public TOOL_L10N_FILTER()
        {
            InitializeComponent();
        }
        
        private async void Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var dialog = new System.Windows.Forms.FolderBrowserDialog();
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    this.TextBox_SavePath.Text = dialog.SelectedPath;
                    // Only XML files directly in the folder are read; Get passes over the EDIT_ files
                    // an earlier run wrote here.
                    string[] files = Directory.GetFiles(dialog.SelectedPath, "*.xml", System.IO.SearchOption.TopDirectoryOnly);

                    this.Label_Count.Content = "Files: " + files.Length;

                    // The button stays off until every file is done, so runs don't overlap.
                    (sender as UIElement).IsEnabled = false;
                    await this.Get(files);
                    (sender as UIElement).IsEnabled = true;
                }
                // "Complete" is written even when the dialog is cancelled or no files were found.
                this.TextBox_Result.Text = "Complete";
            }
            catch (Exception exception)
            {
                SHARED_FUNCTIONS.TraceMessage(exception.Message, "Button_Click");
            }
            
        }

        private async Task Get(string[] list)
        {
            // Prefixes are not trimmed; an empty box or empty item gives an empty prefix, which is
            // passed over.
            string[] delList = TextBox_DelList.Text.Split(',');

            foreach (string item in list)
            {
                if (Path.GetFileName(item).StartsWith("EDIT_")) continue;
                List<XElement> listNew = new List<XElement>();
                try
                {
                    var xdoc = XDocument.Load(item);
                    // Descendants finds "e" elements at any depth under "elements", not only
                    // direct children. A file with no "elements" child throws here and is skipped.
                    IEnumerable<XElement> entries = xdoc.Root.Element("elements").Descendants("e");
                    foreach (XElement el in entries)
                    {
                        // The one-millisecond delay returns control to the UI thread so the
                        // progress text below gets redrawn.
                        await Task.Delay(1);
                        TextBox_Result.Text = item + "> " + el.FirstAttribute.Value;
                        // An entry without a "k" attribute throws here, and the whole file is
                        // skipped.
                        string key = el.Attribute("k").Value;
                        if (!IsInDelList()) 
                        {
                            listNew.Add(el);
                        }
                        
                        bool IsInDelList()
                        {
                            foreach (string d in delList)
                            {
                                // The length check keeps Substring in range. For example, prefix
                                // "ui_" matches key "ui_menu", but a key of "u" cannot match it.
                                if (d.Length > 0 && d.Length <= key.Length)
                                {
                                    if (key.Substring(0, d.Length) == d)
                                    {
                                        return true;
                                    }
                                }
                            }

                            return false;
                        }
                    }

                    // Only the kept entries are written, under a fresh l10n/elements pair, so
                    // other content of the source root is not carried over.
                    XDocument NewDoc = new XDocument(new XElement("l10n", new XElement("elements")));
                    foreach (XElement keptElement in listNew)
                    {
                        // The entry still belongs to the loaded tree, so Add inserts a copy and
                        // leaves the source document as it was.
                        NewDoc.Root.Element("elements").Add(keptElement);
                    }

                    // An existing EDIT_ file with the same name is overwritten.
                    NewDoc.Save(Path.GetDirectoryName(item) + "\\" + "EDIT_" + Path.GetFileName(item));
                }
                catch (Exception exception)
                {
                    SHARED_FUNCTIONS.TraceMessage(exception.Message, "Get");
                }
            }
        }
    }
}
