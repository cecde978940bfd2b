/*
 * A WPF control that shows one named mod image, loaded through IMAGE_CONVERTER with the mod data
 * given at construction, and lets the user replace it. The change button opens a modal picker
 * pre-filled with the current image and name. The picker's choice arrives in a shared
 * ReturnDataImage, which is copied back only when it holds a name. An edit panel appears on hover
 * only in Edit mode.
 */
#region

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using static MODManager_v3.MOD_MANAGER;

#endregion

namespace MODManager_v3.UserControls.MANAGER_ELEMENTS {
    /// <summary>
    ///     Interaction logic for ImageElement.xaml
    /// </summary>
    public partial class ImageElement : UserControl {
        public ImageElement(MOD_DATA MOD_DATA_, string nameImage) {
            MOD_DATA = MOD_DATA_;

            InitializeComponent();
            // Must follow InitializeComponent, since setting ImageLogo writes to Image_Logo, which
            // that call creates.
            LoadImage(nameImage);
        }

        /// <summary>
        /// Shows no image; NameImage stays null until LoadImage runs.
        /// </summary>
        public ImageElement(MOD_DATA MOD_DATA_) {
            MOD_DATA = MOD_DATA_;

            InitializeComponent();
        }


        private MOD_DATA MOD_DATA { get; set; }
        public GET_MOD_IMAGE__WINDOW GET_MOD_IMAGE__WINDOW { get; set; }

        public string NameImage { get; set; }

        public ImageSource ImageLogo {
            get => Image_Logo.Source;
            set => Image_Logo.Source = value;
        }

        public TYPE.EditMode EDITMode { get; set; }


        public void LoadImage(string image) {
            NameImage = image;
            ImageLogo = IMAGE_CONVERTER.Get_BitmapImage(MOD_DATA, image);
        }

        private void Button_ChangeImage_Click(object sender, RoutedEventArgs e) {
            var ReturnImage = new GET_MOD_IMAGE__WINDOW.ReturnDataImage();
            GET_MOD_IMAGE__WINDOW = new GET_MOD_IMAGE__WINDOW(MOD_DATA, ReturnImage) {
                ImageLogo = ImageLogo,
                ImageName = NameImage
            };
            // ShowDialog blocks until the window closes, so ReturnImage is read only afterwards.
            GET_MOD_IMAGE__WINDOW.ShowDialog();

            if (ReturnImage != null && ReturnImage.ImageName != null) {
                NameImage = ReturnImage.ImageName;
                ImageLogo = ReturnImage.ImageLogo;
            }
        }

        #region Editmode

        private void Grid_MouseEnter(object sender, MouseEventArgs e) {
            if (EDITMode == TYPE.EditMode.Edit) DockPanel_EditPanel.Visibility = Visibility.Visible;
        }

        private void Grid_MouseLeave(object sender, MouseEventArgs e) {
            // Collapses in every mode, so leaving always hides the panel.
            DockPanel_EditPanel.Visibility = Visibility.Collapsed;
        }

        #endregion
    }
}
