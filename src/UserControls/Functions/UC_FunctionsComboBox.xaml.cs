/*
 * Shows function names as checkable items in a combo box, with a read-only text line listing the
 * checked ones. The constructor puts a free-text Edit item at index 0. CreateList then appends the
 * standard functions, the supplied L10n entries and any leftover requested names, and checks the
 * requested ones. Save reads the checked items back into a list of names and rebuilds the summary
 * text. Switching EDITmode out of Edit calls Save before showing the read panel.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using static MODManager_v3.TYPE;
using static MODManager_v3.L10N.LOCAL_L10N;
using static MODManager_v3.L10N;

namespace MODManager_v3.UserControls.Functions
{
    /// <summary>
    /// Interaktionslogik für UC_FunctionsComboBox.xaml
    /// </summary>
    public partial class UC_FunctionsComboBox : UserControl
    {
        public UC_FunctionsComboBox()
        {
            this.InitializeComponent();
            // Must run before CreateList so the Edit item sits at index 0, which Save relies on
            // when it leaves that item's name without the $l10n_ prefix.
            this.CreateEditItems();
        }

        //Neue Item in der Combobox Mit der Überschrift: Edit
        private void CreateEditItems()
        {
            this.ComboBox_Funktions.Items.Add(new ComboBoxItem { Content = new UC_FunctionsComboBoxItem { Edit = UC_FunctionsComboBoxItem.Editable.Edit, TitleText = "Edit" } });
        }

        /// <summary>
        /// Erstell eine neue Combobox Anzeige. Diese enthält alle neue Funktionsnamen (L10n) für das Standartspiel, so wie nicht unterstützte Funktionsnamen
        /// </summary>
        /// <param name="list">Funktionsname (L10n) die gesetzt wurden</param>
        /// <param name="LIST_L10N">Alle L10n-Werte die zur verfügung stehen</param>
        public void CreateList(List<string> list, List<L10N_ITEM> LIST_L10N)
        {
            // Copies the standard functions into a new list so the L10n entries can be appended
            // without adding to the list the loop reads from.
            List<StandartGameFunktions> listFunctions = new List<StandartGameFunktions>();
            foreach (StandartGameFunktions id in L10N.Get_StandartGameFunktionsList)
            { listFunctions.Add(id); }

            foreach (L10N_ITEM culture in LIST_L10N)
            {
                // A failing entry is traced and skipped, and the remaining entries are still
                // added.
                try
                {
                    listFunctions.Add(new StandartGameFunktions { L10nFun = culture.Get_L10n(), TitleFun = culture.Get_TitleCulture() });
                }
                catch (Exception ex)
                { SHARED_FUNCTIONS.TraceMessage(ex.Message, "CreateList"); }
            }

            foreach (StandartGameFunktions function in listFunctions)
            {
                try
                {
                    UC_FunctionsComboBoxItem functionItem = new UC_FunctionsComboBoxItem { TitleText = function.TitleFun, L10n = function.L10nFun };
                    ComboBoxItem NewItemInCombobox = new ComboBoxItem { Content = functionItem };

                    // A match is removed from the caller's list, so after this loop the list holds
                    // only names that matched no known function. If a name is given twice, the
                    // second copy survives and is added below as its own item.
                    if (list.IndexOf(function.L10nFun) > -1)
                    {
                        functionItem.Checked = true;
                        list.Remove(function.L10nFun);
                        // Each match appends its title and a space to the summary, so matches A
                        // and B give "A B ".
                        this.SetText = functionItem.TitleText;
                    }

                    this.ComboBox_Funktions.Items.Add(NewItemInCombobox);
                }
                catch (Exception ex)
                {
                    SHARED_FUNCTIONS.TraceMessage(ex.Message, "CreateList");
                }
            }
            //Neue Einträge für die Anzeige erstellen
            if (list.Count > 0)
            {
                // Names with no known function still get a checked item, with the raw name as both
                // title and L10n, so they come back out on the next Save.
                foreach (string id in list)
                {
                    UC_FunctionsComboBoxItem functionItem = new UC_FunctionsComboBoxItem { TitleText = id, L10n = id, Checked = true };
                    this.ComboBox_Funktions.Items.Add(new ComboBoxItem { Content = functionItem });

                    this.SetText = functionItem.TitleText;
                }
            }
        }

        /// <summary>
        /// Die Auswahl (Reiter: Options) speichern
        /// </summary>
        /// <returns>Die Funktionsnamen, die gesetzt wurden</returns>
        public List<string> Save()
        {
            // The summary is cleared first because SetText only appends, and each checked item
            // below adds its title again.
            this.TextBox_Functions.Text = "";
            List<string> list_L10nFunction = new List<string>();

            foreach (ComboBoxItem item in this.ComboBox_Funktions.Items)
            {
                UC_FunctionsComboBoxItem functionItem = item.Content as UC_FunctionsComboBoxItem;
                if (functionItem.Checked)
                {//eingeben
                    // Index 0 is the Edit item, whose L10n is the typed text, so it is returned as
                    // is. Every other checked item gets the $l10n_ prefix, so L10n "jump" becomes
                    // "$l10n_jump".
                    if (this.ComboBox_Funktions.Items.IndexOf(item) != 0)
                        list_L10nFunction.Add("$l10n_" + functionItem.L10n);
                    else
                        list_L10nFunction.Add(functionItem.L10n);

                    this.SetText = functionItem.TitleText;
                }
            }
            return list_L10nFunction;
        }

        /// <summary>
        /// Setter-only: it appends the value and a space to the summary instead of replacing the
        /// text.
        /// </summary>
        string SetText
        {
            set
            {
                this.TextBox_Functions.Text += value + " ";
            }
        }

        public EditMode EDITmode
        {
            set
            {
                if (value == EditMode.Edit)
                {
                    this.DockPanel_Read.Visibility = System.Windows.Visibility.Collapsed;
                    this.ComboBox_Funktions.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    // The returned list is discarded here. Save is called only to rebuild the
                    // summary text before the read panel becomes visible.
                    this.Save();
                    this.DockPanel_Read.Visibility = System.Windows.Visibility.Visible;
                    this.ComboBox_Funktions.Visibility = System.Windows.Visibility.Collapsed;
                }
            }
        }
    }


}
