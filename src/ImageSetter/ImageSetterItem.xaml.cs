/*
 * Shows one selectable image. The constructor copies the logo and name from a MOD_IMAGE_ITEM and
 * keeps the ImageIdentification and the owning GET_MOD_IMAGE__WINDOW. A click hands this item to
 * that window's CelectItem.
 */
using System.Windows.Controls;
using static MODManager_v3.IMAGE_CONVERTER;
using static MODManager_v3.TYPE;

namespace MODManager_v3.ImageSetter
{
    /// <summary>
    /// Logica di interazione per ImageSetterItem.xaml
    /// </summary>
    public partial class ImageSetterItem : UserControl
    {
        public ImageSetterItem(MOD_IMAGE_ITEM MOD_IMAGE_ITEM,ImageIdentification ImageIdentification,GET_MOD_IMAGE__WINDOW GET_MOD_IMAGE__WINDOW_)
        {
            InitializeComponent();
            ImageLogo = MOD_IMAGE_ITEM.ImageLogo;
            ImageName = MOD_IMAGE_ITEM.ImageName;
            this.ImageIdentific = ImageIdentification;
            this.GET_MOD_IMAGE__WINDOW = GET_MOD_IMAGE__WINDOW_;
        }

        /// <summary>
        /// Holds no value of its own: it reads and writes the Source of Image_img, so it only works
        /// after InitializeComponent, which the constructor calls before assigning it.
        /// </summary>
        public System.Windows.Media.ImageSource ImageLogo
        {
            get { return Image_img.Source; }
            set { Image_img.Source = value; }
        }

        public string ImageName { get; set; }

        public ImageIdentification ImageIdentific { get; set; }

        GET_MOD_IMAGE__WINDOW GET_MOD_IMAGE__WINDOW { get; set; }

        private void Button_Item_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.GET_MOD_IMAGE__WINDOW.CelectItem(this);
        }
    }
}
