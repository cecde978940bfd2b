/*
 * A WPF badge control that shows a colored triangle with a count and a status message for a mod
 * that has duplicate or similar entries. AddDublicateList and AddSimilarList each record an entry,
 * add a TriagleDoubleItem row to the popup list, update the selected entry and refresh the
 * combined count. Clicking the triangle opens that popup. Choosing a row makes it the selection,
 * switches the message and color to that entry's status, and closes the popup. The control stays
 * hidden until Message is first set.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace MODManager_v3.UserControls.Installation.Interface
{
    /// <summary>
    /// Логика взаимодействия для Triagle.xaml
    /// </summary>
    public partial class Triagle : UserControl
    {
        /// <summary>
        /// The order must match StandartMessages, because the setter indexes this array with the
        /// enum's integer value.
        /// </summary>
        string[] Messages = new string[] { MODManager_v3.Properties.Resources.INSTALLED
                    , MODManager_v3.Properties.Resources.NEW_VERSION
                    , MODManager_v3.Properties.Resources.OLD_VERSION
                    , MODManager_v3.Properties.Resources.SIMILAR };

        List<DublicateClass> DublicateList = new List<DublicateClass>();
        /// <summary>
        /// Index 0 to 3 lines up with both TriagleColor and StandartMessages, so one integer picks
        /// both a color and a message. The alpha of 178 out of 255 makes every brush partly
        /// transparent.
        /// </summary>
        public static List<SolidColorBrush> ListColor = new List<SolidColorBrush> {
                                                                                new SolidColorBrush(Color.FromArgb(178,3,206,234))
                                                                                , new SolidColorBrush(Color.FromArgb(178, 5, 170, 0))
                                                                                , new SolidColorBrush(Color.FromArgb(178,161, 54, 34))
                                                                                , new SolidColorBrush(Color.FromArgb(178,240,255,0))};
        
        public enum TriagleColor
        {
            BLUE,
            GREEN,
            RED,
            YELLOW
        }

        public enum StandartMessages
        { 
            Installed,
            NewVersion,
            OldVersion,
            Similar
        }
        public Triagle()
        {
            InitializeComponent();
            // Hidden until a message is assigned, since the Message setter is what shows it.
            Visibility = Visibility.Hidden;
        }

        public int Count
        {
            // Reads back the value that the setter stored in the label's Content.
            get { return System.Convert.ToInt32(Label_Count.Content); }
            set { Label_Count.Content = value; }
        }

        public string Message
        {
            get { return TextBlock_Message.Text; }
            // Assigning any message, including through SetStandartMessage, makes the badge
            // visible.
            set { TextBlock_Message.Text = value; Visibility = Visibility.Visible; }
        }

        public TriagleColor SetColor_;

        public TriagleColor SetColor
        {
            get { return SetColor_; }
            // An enum's GetHashCode returns its underlying integer value, so RED (2) selects the
            // third brush.
            set { Polygon_Triagle.Fill = ListColor[value.GetHashCode()]; SetColor_ = value; }
        }

        public void SetStandartColorINT(int i)
        {            
            Polygon_Triagle.Fill = ListColor[i];
        }

        StandartMessages SetStandartMessage_;

        public StandartMessages SetStandartMessage
        {
            get {return SetStandartMessage_; }
            // For example, Similar (3) shows Messages[3], fills with ListColor[3] and makes the
            // control visible through Message.
            set { Message = Messages[value.GetHashCode()]; SetStandartColorINT(value.GetHashCode()); SetStandartMessage_ = value; }
        }

        public DublicateClass SetDublicate
        {
            get { return SelectDublicat; }
            // The first entry is always accepted. After that, only a NewVersion entry replaces it.
            // Adding OldVersion, then NewVersion, then Installed leaves the NewVersion entry
            // selected.
            set
            {
                if (SelectDublicat != null)
                {
                    if (value.Message == StandartMessages.NewVersion)
                    {
                        SelectDublicat = value;
                    }
                }
                else
                    SelectDublicat = value;
            }
        }
            

        public DublicateClass SelectDublicat { get; set; }

        public class DublicateClass
        {
            public UC_Mod_Data_Interface UC_Mod_Data_Interface { get; set; }
            public StandartMessages Message { get; set; }
        }

        /// <summary>
        /// Only the selection changes here; the displayed message stays unchanged until
        /// SetStandartMessage is set or a row is chosen.
        /// </summary>
        public void AddDublicateList(DublicateClass DublicateClass_)
        {
            DublicateList.Add(DublicateClass_);
            AddTriagleDoubleItem(DublicateClass_);
            SetDublicate = DublicateClass_;
            // The count spans both lists: with two similar entries and one duplicate it shows 3.
            Count = SimilarList.Count + DublicateList.Count;
        }      
        public List<DublicateClass> SimilarList = new List<DublicateClass>();
        public void AddSimilarList(DublicateClass DublicateClass_)
        {
            SimilarList.Add(DublicateClass_);
            AddTriagleDoubleItem(DublicateClass_);
            SetDublicate = DublicateClass_;
            Count = SimilarList.Count + DublicateList.Count;
        }

        /// <summary>
        /// UC_Mod_Data_Interface must be non-null, because its Version and Logo are read to build
        /// the row.
        /// </summary>
        private void AddTriagleDoubleItem(DublicateClass dublicateClass_)
        {
            TriagleDoubleItem doubleItem = new TriagleDoubleItem()
            {
                Version = dublicateClass_.UC_Mod_Data_Interface.Version,
                SetLogo = dublicateClass_.UC_Mod_Data_Interface.Logo,
                DublicateClass = dublicateClass_,
                SetStandartMessage = dublicateClass_.Message
            };
            // Routes a click on a row back to this control so that it can update the selection.
            doubleItem.Celect += TriagleDoubleItem_Celect;
            StackPanel_TriagleDoubleItems.Children.Add(doubleItem);
        }

        private void TriagleDoubleItem_Celect(TriagleDoubleItem.Select_EventArgs arg)
        {
            SelectDublicat = arg.DublicateClass;
            // Recolors the triangle and rewrites the message to the chosen entry's status.
            SetStandartMessage = arg.DublicateClass.Message;
            Popup_DublicateList.IsOpen = false;
        }

        private void Polygon_Triagle_MouseLeave(object sender, MouseEventArgs e)
        {
            // Hover swaps the text between white and black.
            TextBlock_Message.Foreground = Brushes.White;
        }

        private void Polygon_Triagle_MouseEnter(object sender, MouseEventArgs e)
        {
            TextBlock_Message.Foreground = Brushes.Black;
        }

        private void Polygon_Triagle_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Popup_DublicateList.IsOpen = true;
        }
    }
}
