/*
 * Edits one attribute of a tag: it shows the attribute name, an example value and an editable
 * title, and picks a value type in a combo box from the attribute name or, failing that, from the
 * example. While the Editing check box is checked, changes to the title, the type selection or the
 * appended check box all raise CheckBoxClick with this control as the argument, so one subscriber
 * can rebuild the edited attribute from the properties. Set Exemple before Type, because the Type
 * setter's fallback reads it.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace MODManager_v3.UserControls.TOOLS.ChildElements
{
    /// <summary>
    /// Логика взаимодействия для TagEditor_AttribList.xaml
    /// </summary>
    public partial class TagEditor_AttribList : UserControl
    {
        #region Bb

        List<string> DoubleBb = new List<string>() { "price", "capacity", "fillLitersPerSecond", "capacity",
            "brakeForce", "fuelCapacity", "fuelUsage", "dailyUpkeep", "minRpm", "maxRpm", "maxBackwardSpeed", "brakeForce"
        };//int or double value

        List<string> FillTypesBb = new List<string>() { "fillTypes", "fruitType" };

        List<string> FillTypeCategoriessBb = new List<string>() { "fillTypeCategories" };

        List<string> ColorBb = new List<string>() { "color", "rimColor" };

        #endregion

        public TagEditor_AttribList()
        {
            InitializeComponent();
            // Only TextChanged and SelectionChanged are attached here, and both report changes
            // only while Editing is checked.
            ComboBox.SelectionChanged += ComboBox_SelectionChanged;
            TextBox_Title.TextChanged += TextBox_Title_TextChanged;

        }

       
        public string AttributName
        {
            get
            {
                return TextBlock_Title.Text;
            }
            set
            {
                TextBlock_Title.Text = value;
            }
        }

        public string Title
        {
            get
            {
                return TextBox_Title.Text;
            }
            set
            {
                // The title is stored upper-cased, so after setting "abc" the getter returns
                // "ABC"; the assignment also passes through TextBox_Title_TextChanged.
                TextBox_Title.Text = value.ToUpper();
            }
        }

        public bool Editing
        {
            get
            {
                if (CheckBox.IsChecked == true)
                {
                    return true;
                }
                return false;
            }
            set
            {
                CheckBox.IsChecked = value;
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

        public string Type
        {
            get
            {
                // Returns the Tag string of the selected combo item, not its index or its caption.
                return (ComboBox.SelectedItem as ComboBoxItem).Tag as string;
            }
            set
            {
                // Names are tested in a fixed order: categories, fill types, colors, then icon and
                // name case-insensitively, and only an unknown name falls back to guessing from
                // Exemple. For example "rimColor" selects index 3, while an unknown name with
                // example "TRUE" selects 5 and one with example "42" selects 0.
                if (FillTypeCategoriessBb.IndexOf(value) > -1)
                {
                    SelectCombo(1);
                }
                else if (FillTypesBb.IndexOf(value) > -1)
                {
                    SelectCombo(2);
                }
                else if (ColorBb.IndexOf(value) > -1)
                {
                    SelectCombo(3);
                }
                else if (value.ToLower() == "icon")
                {
                    // The icon item is enabled only when the attribute is an icon, just before it
                    // is selected.
                    ComboBoxItem_icon.IsEnabled = true;
                    SelectCombo(7);                    
                }
                else if (value.ToLower() == "name")
                {
                    SelectCombo(6);
                }
                else
                {
                    if (Exemple.ToLower() == "true" || Exemple.ToLower() == "false")
                    {
                        SelectCombo(5);
                    }
                    else if (DoubleCoverter(Exemple))
                    {
                        SelectCombo(0);
                    }
                    else
                    {
                        SelectCombo(4);
                    }
                }
            }
        }

        /// <summary>
        /// can covert to double
        /// </summary>
        private bool DoubleCoverter(string _stroka)
        {
            // Accepts only strings that survive a parse and ToString round trip unchanged: "42"
            // passes, while "042" parses to 42, prints as "42" and is rejected.
            bool successConvert = Double.TryParse(_stroka, out var value);
            //if 0,30, it convert to 0.30 !!
            if (value.ToString() != _stroka)
            {
                return false;
            }

            return successConvert;
        }

        /// <summary>
        /// SelectCombo
        /// </summary>
        private void SelectCombo(int _index)
        {
            // Changing the index raises SelectionChanged, so a programmatic Type assignment also
            // raises CheckBoxClick while Editing is checked.
            ComboBox.SelectedIndex = _index;
        }

        public string Exemple
        {
            get
            {
                return (string)Label_Exemple.Content;
            }
            set
            {
                Label_Exemple.Content = value;

            }
        }

        //        обьявление делегата
        public delegate void CheckBoxClick_EventHandler(CheckBoxClickEventArgs arg);
        //   определение события:
        public event CheckBoxClick_EventHandler CheckBoxClick;
        // аргументы
        /// <summary>
        /// Аргс для события
        /// </summary>
        public class CheckBoxClickEventArgs : EventArgs
        {
            //Свойство аргс события
            public TagEditor_AttribList TagEditor_AttribList { get; set; }

            public CheckBoxClickEventArgs(TagEditor_AttribList _TagEditor_AttribList)
            {
                TagEditor_AttribList = _TagEditor_AttribList;
            }
        }

        //метод для запуска(вызова события)
        /// <summary>
        /// вызов события
        /// </summary>
        private void CheckBox_Click()
        {
            // Passes this control so that a handler shared by several attribute rows can tell
            // which one changed.
            CheckBoxClick?.Invoke(new CheckBoxClickEventArgs(this));
        }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            // Raises the event regardless of Editing, unlike the title, combo and appended
            // handlers.
            CheckBox_Click();
        }


        private void TextBox_Title_TextChanged(object sender, TextChangedEventArgs e)
        {
            // While Editing is unchecked, edits to the title are not reported.
            if (Editing)
            {
                CheckBox_Click();
            }
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (Editing)
            {
                CheckBox_Click();
            }
        }

        private void CheckBox_Appended_Click(object sender, RoutedEventArgs e)
        {
            if (Editing)
            {
                CheckBox_Click();
            }
        }
    }
}
