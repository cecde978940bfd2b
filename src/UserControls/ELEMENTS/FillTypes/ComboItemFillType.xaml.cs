/*
 * A WPF control showing one fill type as a combo box entry, with an icon, a localized title and a
 * checkbox. Checking the box adds a 30-wide copy of the icon to the shared stack panel passed in,
 * and unchecking removes it. The constructors must assign TITLE_SETTER and FillType before
 * TitleType, because the title setter reads both.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace MODManager_v3.UserControls.ELEMENTS.FillTypes
{
    /// <summary>
    /// Логика взаимодействия для ComboItemFillType.xaml
    /// </summary>
    public partial class ComboItemFillType : UserControl
    {
        private StackPanel Stack { get; set; }
        public TITLE_SETTER TITLE_SETTER { get; set; }
        /// <summary>
        /// A single Image instance is reused: every check adds this same object to Stack, and every
        /// uncheck removes it.
        /// </summary>
        private Image palelImage = new Image
        {
            Width = 30
        };
        public ComboItemFillType(StackPanel stack_, TYPE.FillType FillType_, TITLE_SETTER TITLE_SETTER_)
        {
            InitializeComponent();
            TITLE_SETTER = TITLE_SETTER_;
            Stack = stack_;
            FillType = FillType_.Type;
            TitleType = FillType_.Title;
            GetImage(FillType);
        }

        /// <summary>
        /// The notStandart flag is not read; this constructor differs only in always loading the
        /// "none" icon.
        /// </summary>
        public ComboItemFillType(StackPanel stack_, TYPE.FillType FillType_, bool notStandart, TITLE_SETTER TITLE_SETTER_)
        {
            InitializeComponent();
            TITLE_SETTER = TITLE_SETTER_;
            Stack = stack_;
            FillType = FillType_.Type;
            TitleType = FillType_.Title;
            GetImage("none");
        }

        private void GetImage(string imag)
        {
            // For FillType "x", the path becomes "\RESOURSE\FillTypeIcon\hud_fill_x_sml.png".
            SetImage = IMAGE_CONVERTER.Get_BitmapImage("\\RESOURSE\\FillTypeIcon\\hud_fill_" + imag + "_sml.png");
        }

        public ComboBoxItem GetComboBoxItem()
        {
            return new ComboBoxItem
            {
                Background = this.FindResource("Combo_Background") as SolidColorBrush,
                Content = this
            };
        }

        public string FillType { get; set; }

        public string TitleType
        {
            get
            {
                // The getter returns the displayed text, not the raw value: setting "A" with
                // FillType "x" reads back as the localized "A" plus " (x)".
                return this.Label_Title.Content.ToString();
            }
            set
            {
                this.Label_Title.Content = this.TITLE_SETTER.LOCAL_L10N.Get_LocalL10n(value)+" ("+FillType+")";
            }
        }

        private ImageSource SetImage
        {
            get
            {
                return this.Image_Logo.Source;
            }
            set
            {
                this.Image_Logo.Source = value;
            }
        }

        public bool Check
        {
            get
            {
                // An indeterminate (null) checkbox state counts as false.
                if(this.CheckBox_Check.IsChecked.GetValueOrDefault()) return true;
                return false;
            }
            set
            {
                this.CheckBox_Check.IsChecked = value;
            }
        }

        private void CheckBox_Check_Checked(object sender, RoutedEventArgs e)
        {
            if (palelImage != null)
            {
                if ((sender as CheckBox).IsChecked.GetValueOrDefault())
                {
                    // The panel image copies the current icon each time the box is checked.
                    palelImage.Source = SetImage;
                    Stack.Children.Add(palelImage);
                }
            }
        }

        private void CheckBox_Check_Unchecked(object sender, RoutedEventArgs e)
        {
            if (palelImage != null) Stack.Children.Remove(palelImage);
        }
    }
}
