/*
 * Provides the dialog that adds a new, empty localization entry to an editor. OK builds a "text"
 * XML element carrying the typed name, wraps it in a new element control flagged as new, puts it
 * at the top of the editor's list and then closes the dialog through the cancel handler. A blank
 * or whitespace-only name only returns focus to the text box.
 */
using MODManager_v3.UserControls.l10n;
using System;
using System.Windows;
using System.Windows.Controls;

namespace MODManager_v3.UserControls.l10n
{
    /// <summary>
    /// Interaktionslogik für L10N_ADD_ELEMENT_DAILOG.xaml
    /// </summary>
    public partial class L10N_ADD_ELEMENT_DAILOG : UserControl
    {
        /// <summary>
        /// Editor supplied by the constructor; both its list panel and its window are used later,
        /// so it must not be null.
        /// </summary>
        private L10N_EDITOR L10NEDITOR { get; set; }

        /// <summary>
        /// Öffnet einen Dialog um ein L10n Element hinzuzufügen.
        /// </summary>
        public L10N_ADD_ELEMENT_DAILOG(L10N_EDITOR L10N_EDITOR_)
        {
            L10NEDITOR = L10N_EDITOR_;
            InitializeComponent();
        }

        /// <summary>
        /// Fügt ein neuen Entry hinzu
        /// </summary>
        private void Button_OkClick(object sender, RoutedEventArgs e)
        {
            if (TextBox_Name.Text.Trim() != "")
            {
                System.Xml.Linq.XElement _element = new System.Xml.Linq.XElement("text");
                // The name is stored exactly as typed; Trim is used only for the emptiness test,
                // so surrounding spaces are kept.
                _element.SetAttributeValue("name", TextBox_Name.Text);

                L10NEDITOR.StackPanel_L10n.Children.Insert(0, new L10N_ELEMENT(new L10N.LOCAL_L10N.L10N_ITEM() { Xelement = _element }, L10NEDITOR.WINDOW_MODIFICATION) { New = true });

                Button_CancleClick(sender, e);
            }
            else
            {
                TextBox_Name.Focus();
            }
        }

        /// <summary>
        /// Bricht das Hinzufügen des Textes ab
        /// </summary>
        private void Button_CancleClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // Any exception while closing is only traced, so the dialog may stay open.
                SHARED_FUNCTIONS.HideMessage(L10NEDITOR.WINDOW_MODIFICATION, this.Parent as MahApps.Metro.Controls.Dialogs.CustomDialog);
            }
            catch (Exception _ex)
            {
                SHARED_FUNCTIONS.TraceMessage(_ex.Message, "Button_CancleClick");
            }
        }
    }
}
