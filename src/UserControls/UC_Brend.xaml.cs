/*
 * Shows one brand as a clickable tile with a logo and a title, built either from a BRENDS record
 * or from the values held by a UC_BrendDialog. Clicking the tile hands it to its owning
 * UC_BrendEditor as the selected brand, and the editor handles everything after that.
 */
using MahApps.Metro.Controls;
using MODManager_v3.UserControls.Brend;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using static MODManager_v3.XML_WORKER.MODDESC;

namespace MODManager_v3.UserControls
{
    /// <summary>
    /// Логика взаимодействия для UC_Brend.xaml
    /// </summary>
    public partial class UC_Brend : UserControl
    {
        /// <summary>
        /// The editor that receives this tile when it is clicked. Both constructors set it.
        /// </summary>
        UC_BrendEditor BrendEditor { get; set; }
        public UC_Brend(BRENDS BRENDS, UC_BrendEditor brendEditor)
        {
            try
            {
                NameBrend = BRENDS.Name;
                this.BrendEditor = brendEditor;
                // SetImage and Title write straight into Image_Logo and TextBlock_Title, which
                // exist only after InitializeComponent. That is why they are assigned after this
                // call, while the plain properties are set before it.
                InitializeComponent();
                SetImage = BRENDS.BitmapImage;
                Title = BRENDS.Title;
                ImageName = BRENDS.Image;
            }
            catch (Exception ex)
            {
                // A failure is only traced under the tag ".ctor", so the tile can still be created
                // with some values left unset.
                SHARED_FUNCTIONS.TraceMessage(ex.Message, ".ctor");
            }
        }
        public UC_Brend(UC_BrendDialog UC_BrendDialog, UC_BrendEditor brendEditor)
        {
            try
            {
                NameBrend = UC_BrendDialog.NameBrend;
                BrendEditor = brendEditor;
                InitializeComponent();
                SetImage = UC_BrendDialog.SetImage;
                Title = UC_BrendDialog.Title;
                ImageName = UC_BrendDialog.ImageName;
            }
            catch (Exception ex)
            {
                SHARED_FUNCTIONS.TraceMessage(ex.Message, ".ctor");
            }
        }
        #region Property
        public ImageSource SetImage
        {
            get
            { return Image_Logo.Source; }
            set
            { Image_Logo.Source = value; }
        }
        public string Title
        {
            get
            { return TextBlock_Title.Text; }
            set
            { TextBlock_Title.Text = value; }
        }
        public string NameBrend { get; set; }
        public string ImageName { get; set; }
        #endregion

        private void Button_ButtonImage_Click(object sender, RoutedEventArgs e)
        {
            // Goes through the editor's setter, which also enables the editor's buttons and
            // reloads the brand image.
            BrendEditor.CelectBrend = this;
        }

        public void BorderBrushNormal()
        {
            // FindResource searches up the element tree. The "as" cast gives null if the resource
            // found is not a SolidColorBrush.
            Border_Bord.Background = FindResource("Border_Shadow_Light") as SolidColorBrush;
        }
        public void BorderBrushSelect()
        {
            Border_Bord.Background = FindResource("Border_Shadow_Normal") as SolidColorBrush;
        }
    }
}
