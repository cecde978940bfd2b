/*
 * Filters the mod cards in the main window's install panel as the user types, by showing or
 * collapsing each card according to this control's options. Every option property stores its value
 * and, if the text box is not empty, re-runs the search by calling the text-changed handler
 * directly with null event args. A run is one SearhStart object that walks the panel's children in
 * order. Each card decides its own match by calling back into Searh, which applies the current
 * case and match-mode settings.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace MODManager_v3.UserControls.PanelElements
{
    /// <summary>
    /// Логика взаимодействия для Searcher.xaml
    /// </summary>
    public partial class Searcher : UserControl
    {
        /// <summary>
        /// Chosen by SetCheked from the two child checkboxes; any value but No makes each pass try
        /// the card's children before the card itself.
        /// </summary>
        public enum ChildSearh
        {
            OnlyName,
            OnlyBrend,
            All,
            No
        }
        /// <summary>
        /// Selects the test in Searh: Exactly requires the text to be a prefix, ALL accepts it
        /// anywhere in the value.
        /// </summary>
        public enum AllMatch
        {
            ALL,
            Exactly
        }

        private bool S_Name_;
        private bool S_File_;
        private bool S_Avtor_;
        private bool S_Description_;
        /// <summary>
        /// Defaults: no child search, case-insensitive comparison, and prefix-only matching.
        /// </summary>
        private ChildSearh CHILDSearh_ = ChildSearh.No;
        private StringComparison STRINGComparison_ = StringComparison.OrdinalIgnoreCase;
        private AllMatch ALLMATCH_ = AllMatch.Exactly;

        public Searcher()
        {
            InitializeComponent();
            // Runs after InitializeComponent so the checkbox exists; name search is the option
            // that starts enabled.
            CheckBox_S_Name.IsChecked = true;
        }

        /// <summary>
        /// A single search pass, which runs to completion inside its constructor; Stop is checked
        /// before each card and before each visibility write.
        /// </summary>
        public class SearhStart
        {
            public bool Stop { get; set; }

            public SearhStart(Searcher Searcher_)
            {   
                // foreach casts every child to UC_Mod_Data_Interface, so a child of any other type
                // throws InvalidCastException.
                foreach (UC_Mod_Data_Interface interface_ in GLOBAL.MainWindow_.WrapPanel_Install.Children)
                {
                    if (Stop)
                        return;

                    if (Searcher_.CHILDSearh != ChildSearh.No)
                    {
                        // A child hit marks the card with MatchFound and shows it; only on a miss
                        // does the card's own fields decide, so a card is visible if either test
                        // passes.
                        bool result = ChildSearch(Searcher_, interface_);
                        FoundChild(interface_, result);
                        if (!result)
                            Found(interface_, Search(Searcher_, interface_));
                    }
                    else
                        Found(interface_, Search(Searcher_, interface_));
                }
            }            

            /// <summary>
            /// Writes both MatchFound and SetVisibility, so the child-match marker is cleared again
            /// on a miss.
            /// </summary>
            private void FoundChild(UC_Mod_Data_Interface Interface, bool result)
            {
                if (Stop)
                    return;

                Visibility _Visibility_ = Visibility.Collapsed;

                if (result)
                    _Visibility_ = Visibility.Visible;

                Interface.MatchFound = _Visibility_;
                Interface.SetVisibility = _Visibility_;
            }
            /// <summary>
            /// Only SetVisibility is written, so MatchFound keeps whatever FoundChild or the
            /// empty-text reset last set.
            /// </summary>
            private void Found(UC_Mod_Data_Interface Interface, bool result)
            {
                if (Stop)
                    return;

                Visibility _Visibility_ = Visibility.Collapsed;

                if (result)
                    _Visibility_ = Visibility.Visible;

                Interface.SetVisibility = _Visibility_;
            }

            private bool ChildSearch(Searcher Searcher_, UC_Mod_Data_Interface Interface)
            {
                return Interface.SearhInChildren(Searcher_);
            }
            private bool Search(Searcher Searcher_, UC_Mod_Data_Interface Interface)
            {
                return Interface.Search(Searcher_);
            }            
        }

        /// <summary>
        /// Example with text "ab": Exactly matches "abc" but not "cab"; ALL matches both. Under
        /// OrdinalIgnoreCase, "AB" also matches "abc". data_ must not be null, or StartsWith and
        /// IndexOf throw.
        /// </summary>
        public bool Searh(string data_)
        {
            if (ALLMATCH == AllMatch.Exactly)
                return data_.StartsWith( TextBox_Value.Text, STRINGComparison);

            return data_.IndexOf(TextBox_Value.Text, STRINGComparison) >= 0;
        }

        public ChildSearh CHILDSearh
        {
            get
            {
                return CHILDSearh_;
            }

            // Assigning re-runs the search even when the value is unchanged; an empty box skips it
            // because the empty case only resets the cards.
            set
            {
                CHILDSearh_ = value;
                if (TextBox_Value.Text.Length > 0)
                    TextBox_Value_TextChanged(this, null);

            }
        }
        public StringComparison STRINGComparison
        {
            get
            {
                return STRINGComparison_;
            }

            set
            {
                STRINGComparison_ = value;
                if (TextBox_Value.Text.Length > 0)
                    TextBox_Value_TextChanged(this, null);
            }
        }
        public AllMatch ALLMATCH
        {
            get
            {
                return ALLMATCH_;
            }
            set
            {
                ALLMATCH_ = value;
                if (TextBox_Value.Text.Length > 0)
                    TextBox_Value_TextChanged(this, null);

            }
        }
        public bool S_Name
        {
            get
            {
                return S_Name_;
            }

            set
            {
                S_Name_ = value;
                if (TextBox_Value.Text.Length > 0)
                    TextBox_Value_TextChanged(this, null);
            }
        }
        public bool S_File
        {
            get
            {
                return S_File_;
            }

            set
            {
                S_File_ = value;
                if (TextBox_Value.Text.Length > 0)
                    TextBox_Value_TextChanged(this, null);
            }
        }
        public bool S_Avtor
        {
            get
            {
                return S_Avtor_;
            }

            set
            {
                S_Avtor_ = value;
                if (TextBox_Value.Text.Length > 0)
                    TextBox_Value_TextChanged(this, null);
            }
        }
        public bool S_Description
        {
            get
            {
                return S_Description_;
            }

            set
            {
                S_Description_ = value;
                if (TextBox_Value.Text.Length > 0)
                    TextBox_Value_TextChanged(this, null);
            }
        }




        SearhStart SearhStart_ { get; set; }

        /// <summary>
        /// Empty text is handled without Searh: every card is shown and its child-match marker is
        /// collapsed. Any other text starts a fresh pass over all cards.
        /// </summary>
        private void TextBox_Value_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (TextBox_Value.Text == "")
            {
                foreach (UC_Mod_Data_Interface element_ in GLOBAL.MainWindow_.WrapPanel_Install.Children)
                {
                    element_.MatchFound = Visibility.Collapsed;
                    element_.SetVisibility = Visibility.Visible;
                }
            }
            else
            {
                // Flags the previous pass so it stops writing visibility before the new pass
                // replaces it.
                if(SearhStart_ != null)
                    SearhStart_.Stop = true;

                SearhStart_ = new SearhStart(this);
            }
        }

        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            // Checked means case-sensitive comparison; unchecking restores the case-insensitive
            // default.
            STRINGComparison = StringComparison.Ordinal;
        }

        private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            STRINGComparison = StringComparison.OrdinalIgnoreCase;
        }

        private void CheckBox_All_Checked(object sender, RoutedEventArgs e)
        {
            // Checked switches from prefix matching to substring matching.
            ALLMATCH = AllMatch.ALL;
        }

        private void CheckBox_All_Unchecked(object sender, RoutedEventArgs e)
        {
            ALLMATCH = AllMatch.Exactly;
        }

        private void CheckBox_S_File_Checked(object sender, RoutedEventArgs e)
        {
            S_File = true;
        }

        private void CheckBox_S_File_Unchecked(object sender, RoutedEventArgs e)
        {
            S_File = false;
        }

        private void CheckBox_S_Name_Checked(object sender, RoutedEventArgs e)
        {
            S_Name = true;
        }

        private void CheckBox_S_Name_Unchecked(object sender, RoutedEventArgs e)
        {
            S_Name = false;
        }

        private void CheckBox_S_Avtor_Checked(object sender, RoutedEventArgs e)
        {
            S_Avtor = true;
        }

        private void CheckBox_S_Avtor_Unchecked(object sender, RoutedEventArgs e)
        {
            S_Avtor = false;
        }

        private void CheckBox_S_Description_Checked(object sender, RoutedEventArgs e)
        {
            S_Description = true;
        }

        private void CheckBox_S_Description_Unchecked(object sender, RoutedEventArgs e)
        {
            S_Description = false;
        }

        private void CheckBox_modification_Checked(object sender, RoutedEventArgs e)
        {
            // SetCheked derives the mode from the child boxes' current states, then the boxes are
            // enabled.
            SetCheked();
            CheckBox_ChildName.IsEnabled = CheckBox_ChildBrend.IsEnabled = true;
        }

        private void CheckBox_modification_Unchecked(object sender, RoutedEventArgs e)
        {
            CheckBox_ChildName.IsEnabled = CheckBox_ChildBrend.IsEnabled = false;
            // Forces No regardless of the child boxes' states, which stay as they were but are
            // disabled.
            CHILDSearh = ChildSearh.No;
        }

        private void CheckBox_ChildName_Checked(object sender, RoutedEventArgs e)
        {
            SetCheked();
        }

        private void CheckBox_ChildName_Unchecked(object sender, RoutedEventArgs e)
        {
            SetCheked();
        }

        private void SetCheked()
        {
            // Both boxes give All, one gives OnlyName or OnlyBrend, and neither gives No. Each
            // branch assigns CHILDSearh and so re-runs the search.
            if (CheckBox_ChildName.IsChecked == true & CheckBox_ChildBrend.IsChecked == true)
                CHILDSearh = ChildSearh.All;
            else if (CheckBox_ChildName.IsChecked == true)
                CHILDSearh = ChildSearh.OnlyName;
            else if (CheckBox_ChildBrend.IsChecked == true)
                CHILDSearh = ChildSearh.OnlyBrend;
            else
                CHILDSearh = ChildSearh.No;
        }
    }
}
