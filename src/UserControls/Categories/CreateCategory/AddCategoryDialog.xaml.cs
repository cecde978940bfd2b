/*
 * Edits one category in a dialog hosted by another control; its properties read and write the XAML
 * fields directly, so the controls themselves hold the values and nothing is cached. The host
 * fills the properties, subscribes to ClickOK and ClickCancle, and shows the dialog. The OK and
 * Cancel buttons only raise those events with the dialog as argument, so reading the edited values
 * and closing are left to the subscribers. Browse opens a modal image picker and copies its choice
 * back.
 */
using System;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

using System.IO;
using System.Web;




using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Controls.Primitives;


namespace MODManager_v3.UserControls.Categories.CreateCategory
{
    /// <summary>
    /// Interaction logic for AddCategoryDialog.xaml
    /// </summary>
    public partial class AddCategoryDialog : UserControl
    {
        WINDOW_MODIFICATION WINDOW_MODIFICATION { get; set; }
        /// <summary>
        /// The window reference is kept because Browse later passes its FAST_LOAD_.MOD_DATA to the
        /// image picker.
        /// </summary>
        public AddCategoryDialog(WINDOW_MODIFICATION _WINDOW_MODIFICATIOW)
        {
            WINDOW_MODIFICATION = _WINDOW_MODIFICATIOW;
            InitializeComponent();
            // The parent category is picked here, so its combo box is editable.
            UC_CategoryComboBox1.EDITmode = TYPE.EditMode.Edit;
        }

        /// <summary>
        /// When false, the localization field is disabled and cannot be typed into, though code can
        /// still set its text.
        /// </summary>
        public bool EditTitle
        {
            get { return TextBox_L10N.IsEnabled; }
            set { TextBox_L10N.IsEnabled = value; }
        }

        public string Category
        {
            get { return TextBox_NameCategory.Text; }
            set { TextBox_NameCategory.Text = value; }
        }

        public string CategoryL10n
        {
            get { return TextBox_L10N.Text; }
            set { TextBox_L10N.Text = value; }
        }

        /// <summary>
        /// Reads the selection from the category combo box; setting it calls Create on that box
        /// with the value rather than storing a string.
        /// </summary>
        public string PreviousCategory
        {
            get { return UC_CategoryComboBox1.GetCategory(); }
            set { UC_CategoryComboBox1.Create(value);  }
        }

        public string ImageName
        {
            get { return TextBlock_ImageName.Text; }
            set { TextBlock_ImageName.Text = value;  }
        }

        public ImageSource SetImage 
        {
            get { return Image_Logo.Source; }
            set { Image_Logo.Source = value; }
        }

        private void Button_CancleClick(object sender, RoutedEventArgs e)
        {
            ClickCancle_();
        }

        private void Button_OkClick(object sender, RoutedEventArgs e)
        {
            ClickOK_();
        }

        private void Button_Browse_Click(object sender, RoutedEventArgs e)
        {
            // The picker writes its result into this object, which is read after the modal call
            // returns.
            GET_MOD_IMAGE__WINDOW.ReturnDataImage RDI = new GET_MOD_IMAGE__WINDOW.ReturnDataImage();

            GET_MOD_IMAGE__WINDOW getModImage = new GET_MOD_IMAGE__WINDOW(WINDOW_MODIFICATION.FAST_LOAD_.MOD_DATA, RDI);
            getModImage.ImageLogo = SetImage;
            getModImage.ImageName = ImageName;

            getModImage.ShowDialog();

            if(RDI != null) 
            {
                // A null ImageName means nothing was chosen, so the current name and image are
                // kept.
                if (RDI.ImageName != null)
                {
                    ImageName = RDI.ImageName;
                    SetImage = RDI.ImageLogo;
                }
            }
        }


        //EVENT CLICK OK
        public class ClickOKEventArgs : EventArgs
        {
            public AddCategoryDialog AddCategoryDialog { get; set; }
            public ClickOKEventArgs(AddCategoryDialog AddCategoryDialog_)
            {
                AddCategoryDialog = AddCategoryDialog_;
            }
        }
        public event ClickOK_EventHandler ClickOK;
        private void ClickOK_()
        {
            // With no subscriber the click does nothing and the dialog stays open.
            ClickOK?.Invoke(new ClickOKEventArgs(this));
        }
        public delegate void ClickOK_EventHandler(ClickOKEventArgs arg);


        //EVENT CLICK CANCLE
        public class ClickCancleEventArgs : EventArgs
        {
            public AddCategoryDialog AddCategoryDialog { get; set; }
            public ClickCancleEventArgs(AddCategoryDialog AddCategoryDialog_)
            {
                AddCategoryDialog = AddCategoryDialog_;
            }
        }
        public event ClickCancle_EventHandler ClickCancle;
        private void ClickCancle_()
        {
            ClickCancle?.Invoke(new ClickCancleEventArgs(this));
        }
        public delegate void ClickCancle_EventHandler(ClickCancleEventArgs arg);
    }
}
