/*
 * Provides the dialog that adds a culture-specific text to an existing localization element. The
 * constructor fills the culture box from the global language priority list, leaving out each
 * culture for which the element's SearhCultuture returns true, and selects the first entry. OK
 * does not change the element itself: it raises AddTextElementChanged with the chosen culture and
 * the text and then closes the dialog, so a subscriber must be attached beforehand to store the
 * value.
 */
using MODManager_v3.UserControls.l10n;
using System;
using System.Windows;
using System.Windows.Controls;

namespace MODManager_v3.UserControls.l10n
{
    /// <summary>
    /// Interaktionslogik für L10N_ADD_TEXT_DIALOG.xaml
    /// </summary>
    public partial class L10N_ADD_TEXT_DIALOG : UserControl
    {
        /// <summary>
        /// Window the dialog is shown in; it is needed to hide the dialog again.
        /// </summary>
        private WINDOW_MODIFICATION WINDOW_MODIFICATION { get; set; }
        private L10N_ELEMENT L10N_ELEMENT { get; set; }

        /// <summary>
        /// Öffnet ein Dialog um ein Text inh. zu einem L10n Element hinzuzufügen
        /// </summary>
        public L10N_ADD_TEXT_DIALOG(WINDOW_MODIFICATION WINDOW_MODIFICATION_, L10N_ELEMENT L10N_ELEMENT_)
        {
            this.WINDOW_MODIFICATION = WINDOW_MODIFICATION_;
            this.L10N_ELEMENT = L10N_ELEMENT_;
            InitializeComponent();
            // Runs after InitializeComponent because it fills ComboBox_Culture, which exists only
            // from then on.
            CreateComboBox(L10N_ELEMENT_);
        }

        /// <summary>
        /// Erstellt die Culture Auswahl
        /// </summary>
        private void CreateComboBox(L10N_ELEMENT L10N_ELEMENT_)
        {
            // With no text elements yet, every culture in the priority list is offered without
            // calling SearhCultuture.
            if(L10N_ELEMENT_.List_TextElement.Count > 0)
            {
                foreach( string _string in GLOBAL.LangPriority_)
                {
                    if (!L10N_ELEMENT_.SearhCultuture(_string))
                    {
                        ComboBox_Culture.Items.Add(new ComboBoxItem() { Content = _string });
                    }
                }
            }
            else
            {
                foreach (string _string in GLOBAL.LangPriority_)
                {
                    ComboBox_Culture.Items.Add(new ComboBoxItem() { Content = _string });
                }
            }
            // Preselects the first listed culture, so the priority order decides the default.
            ComboBox_Culture.SelectedIndex = 0;
          
        }
        /// <summary>
        /// Klick bei Abbruch.
        /// </summary>
        private void Button_CancleClick(object sender, RoutedEventArgs e)
        {
            try
            {
                SHARED_FUNCTIONS.HideMessage(this.WINDOW_MODIFICATION, this.Parent as MahApps.Metro.Controls.Dialogs.CustomDialog);
            }
            catch (Exception _ex)
            {
                SHARED_FUNCTIONS.TraceMessage(_ex.Message, "Button_CancleClick");
            }
        }

        /// <summary>
        /// Delegate für die Hinzufügung eines Text-Elementes.
        /// </summary>
        public event AddTextElement AddTextElementChanged;
        public delegate void AddTextElement(AddTextElementEventArgs arg);
        private void AddTextElementChange(string culture_, string value_)
        {
            // With no subscriber nothing is recorded, yet OK still closes the dialog.
            AddTextElementChanged?.Invoke(new AddTextElementEventArgs(culture_, value_));
        }
        public class AddTextElementEventArgs : EventArgs
        {
            public string Culture { get; set; }
            public string Value { get; set; }
            public AddTextElementEventArgs(string culture_, string value_)
            {
                Culture = culture_;
                Value = value_;
            } 
        }

        /// <summary>
        /// Klick bei OK, fügt den Text dem ausgewählte Element hinzu.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if(TextBox_Value.Text.Trim() != "")
            {
                // The culture is taken from the combo box's displayed text, and the value is
                // passed as typed, untrimmed.
                AddTextElementChange(ComboBox_Culture.Text, TextBox_Value.Text);
                Button_CancleClick(sender, e);
            }
            else
            {
                TextBox_Value.Focus();
            }
        }
    }
}
