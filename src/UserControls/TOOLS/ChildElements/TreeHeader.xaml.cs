/*
 * Shows a tag name with an editable upper-cased title and an appended check box. It raises
 * TitleChance whenever the title text changes or the appended check box is clicked. The event
 * carries no data, so a subscriber reads Title, TagName and Apended back from the control.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace MODManager_v3.UserControls.TOOLS.ChildElements
{
    /// <summary>
    /// Логика взаимодействия для TreeHeader.xaml
    /// </summary>
    public partial class TreeHeader : UserControl
    {
        public TreeHeader()
        {
            InitializeComponent();
            // Attached after InitializeComponent, so every later title change, including those
            // made through Title and TagName, raises TitleChance.
            TextBox_Title.TextChanged += TextBox_Title_TextChanged;
     

        }

        private void TextBox_Title_TextChanged(object sender, TextChangedEventArgs e)
        {
            CheckBox_Click();
        }

        public string Title
        {
            get
            {
                return TextBox_Title.Text;
            }
            set
            {
                TextBox_Title.Text = value.ToUpper();
            }
        }

        public string TagName
        {
            get
            {
                return TextBlock_Tag.Text;
            }
            set
            {
                // Sets the tag text and also resets the title to its upper-cased form. For example
                // "vehicle" shows tag "vehicle" and title "VEHICLE", and raises TitleChance when
                // the title text differs.
                Title = TextBlock_Tag.Text = value;
            }
        }

        public bool Apended
        {
            get
            {
                if (CheckBox_Appended.IsChecked == true)
                {
                    return true;
                }
                return false;
            }
            set
            {
                CheckBox_Appended.IsChecked = value;
            }
        }

        #region Событие     

        public delegate void CheckBoxClick_EventHandler(CheckBoxClickEventArgs arg);        
        public event CheckBoxClick_EventHandler TitleChance;       
        public class CheckBoxClickEventArgs : EventArgs
        {                                   
            public CheckBoxClickEventArgs()
            {               
            }
        }

        /// <summary>
        /// вызов события
        /// </summary>
        private void CheckBox_Click()
        {           
            TitleChance?.Invoke(new CheckBoxClickEventArgs());
        }

        #endregion
    

        private void CheckBox_Appended_Click(object sender, RoutedEventArgs e)
        {
            CheckBox_Click();
        }
    }
}
