/*
 * Converts the .dds files of one folder into image files in another folder. The two folder buttons
 * fill Files and the save path, and they enable Button_Start once both text boxes hold a path.
 * Button_Click_2 then runs Converts over Files. Each file is read, decoded to a bitmap, optionally
 * resized, previewed in Image1 and saved under a name built from TextBox_NameFile, where <NAME>
 * stands for the source file name.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using System.Drawing;
using System.Windows.Media.Imaging;

namespace MODManager_v3.UserControls.TOOLS
{
    /// <summary>
    /// Логика взаимодействия для конвертора DDS
    /// </summary>
    public partial class DDS_CONVERTER : UserControl
    {
        public DDS_CONVERTER()
        {
            InitializeComponent();

            // This is the default name template; with it, a source file tex.dds is saved as
            // tex.png.
            TextBox_NameFile.Text = "<NAME>.png";
            
            
        }

        /// <summary>
        /// Holds the .dds paths from the last successful folder choice and is null until then;
        /// Button_Click_2 passes it to Converts as the list to convert.
        /// </summary>
        private string[] Files { get; set; }



        private void Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();

                System.Windows.Forms.DialogResult result = folderBrowserDialog.ShowDialog();
                // Only the chosen folder itself is searched, not its subfolders.
                SearchOption searchOption = SearchOption.TopDirectoryOnly;

                if (result == System.Windows.Forms.DialogResult.OK)
                {
                    // The folder is shown only once it could be read, so a failure keeps the old
                    // folder and its files.
                    Files = Directory.GetFiles(folderBrowserDialog.SelectedPath, "*.dds", searchOption);
                    TextBox_SelectedFolder.Text = folderBrowserDialog.SelectedPath;
                    Label_Count.Content = "Count Files: " + Files.Count().ToString();

                    

                    // Start is enabled only while both a source and a save folder are set;
                    // Button_Click_1 runs the same check because either folder may be picked
                    // first.
                    if (TextBox_SelectedFolder.Text != "" && TextBox_SelectedSaveFolder.Text != "")
                    {
                        Button_Start.IsEnabled = true;
                    }
                    else
                    {
                        Button_Start.IsEnabled = false;
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and also shown in Label_Files instead of being rethrown.
                SHARED_FUNCTIONS.TraceMessage(ex.Message, nameof(Button_Click));

                Label_Files.Content = ex.Message;
            }
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                var folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();

                if (folderBrowserDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    TextBox_SelectedSaveFolder.Text = folderBrowserDialog.SelectedPath;

                    if (TextBox_SelectedFolder.Text != "" && TextBox_SelectedSaveFolder.Text != "")
                    {
                        Button_Start.IsEnabled = true;
                    }
                    else
                    {
                        Button_Start.IsEnabled = false;
                    }
                }
            }
            catch (Exception ex)
            {
                SHARED_FUNCTIONS.TraceMessage(ex.Message, nameof(Button_Click_1));

                Label_Files.Content = ex.Message;
            }
        }

        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            // Clears any message left by an earlier error before a new run.
            Label_Files.Content = "";

            Converts(this.Files);
        }


        /// <summary>
        /// Each file has its own try block, so a failing file puts its message in Label_Files and
        /// the loop goes on with the next file.
        /// </summary>
        private async void Converts(string[] list)
        {
            foreach (var fullFile in list)
            {
                try
                {
                    IMAGE_CONVERTER.NEW_IMAGE_byte imageData = GLOBAL.FILE_WORKER_.SearhImage(Path.GetDirectoryName(fullFile), Path.GetFileName(fullFile));

                    // Files for which no bytes came back are skipped without a message.
                    if (imageData.ImageByte_ != null)
                    {
                        Bitmap bitmap;

                        // The decoded bitmap and the copy are released with each file.
                        using (Bitmap decoded = IMAGE_CONVERTER.DDSDataToBMP(imageData.ImageByte_))
                        {
                            if (CheckBox_Resol.IsChecked == true)
                            {
                                // Scales the decoded image to the width and height fields,
                                // converted to int.
                                bitmap = new Bitmap(decoded, Convert.ToInt32(numeric_width.Value), Convert.ToInt32(numeric_Height.Value));
                            }
                            else
                            {
                                // The copy outlives the using block, so the decoded bitmap can be
                                // disposed right away.
                                bitmap = new Bitmap(decoded);
                            }
                        }

                        using (bitmap)
                        {
                            if(bitmap != null)
                            {
                                BitmapImage bi = IMAGE_CONVERTER.ToBitmapImage(bitmap);
                                if (bi != null)
                                {
                                    Image1.Source = bi;
                                }

                                // Yielding here lets the UI render the preview before the file is
                                // saved.
                                await Task.Delay(1);

                            
                            

                                string file = TextBox_NameFile.Text.Replace("<NAME>", Path.GetFileNameWithoutExtension(fullFile));
                                // Only the name part is passed through ValidNameReturn and the
                                // template's extension is kept, e.g. "tex.png" becomes
                                // ValidNameReturn("tex") + ".png".
                                file = SHARED_FUNCTIONS.VALID_NAME.ValidNameReturn(Path.GetFileNameWithoutExtension(file)) + Path.GetExtension(file);

                                // The target path is the save folder and the built file name,
                                // joined with a backslash.
                                bitmap.Save(SHARED_FUNCTIONS.VALID_NAME.AuditNewFileName($"{TextBox_SelectedSaveFolder.Text}\\{file}"));
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Label_Files.Content = ex.Message;


                    SHARED_FUNCTIONS.TraceMessage(ex.Message, nameof(Converts));
                }

                
            }

            // Shown once the loop ends, even when some files failed.
            MessageBox.Show("Complite!");
        }
    }


    
}
