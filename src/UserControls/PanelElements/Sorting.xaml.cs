/*
 * The control keeps a sort field and a sort direction in Properties.Settings.Default, shows them
 * as checkboxes, and saves each later checkbox change and announces it through SortingChanged.
 * Read must run first: it restores the checkboxes from settings and only then attaches the Checked
 * handlers. Field changes go through the Sort setter and direction changes go straight to
 * OnSortingChange. Both paths save the settings and raise the event with the current field and
 * direction.
 */
using System;
using System.Windows.Controls;

namespace MODManager_v3.UserControls.PanelElements
{
    public partial class Sorting : UserControl
    {
        public Sorting()
        {
            InitializeComponent();
        }

        public void Read()
        {

            // Any stored value other than 0, 1 or 2 falls through to the date checkbox, so 3 or an
            // out-of-range 7 both select it.
            if(Properties.Settings.Default.Sorting == (int)Sortings.Name) GLOBAL.MainWindow_.AllMod_All.Sortings_sort.CheckBox_Name.IsChecked = true;
            else if (Properties.Settings.Default.Sorting == (int)Sortings.Avtor) GLOBAL.MainWindow_.AllMod_All.Sortings_sort.CheckBox_Avtor.IsChecked = true;
            else if (Properties.Settings.Default.Sorting == (int)Sortings.Type) GLOBAL.MainWindow_.AllMod_All.Sortings_sort.CheckBox_Type.IsChecked = true;
            else GLOBAL.MainWindow_.AllMod_All.Sortings_sort.CheckBox_DateCreate.IsChecked = true;

            // Only a stored 1 selects descending order, and every other value selects ascending.
            if(Properties.Settings.Default.AZzA == (int)Az_Za.Z_A) GLOBAL.MainWindow_.AllMod_All.Sortings_sort.CheckBox_ZA.IsChecked = true;
            else GLOBAL.MainWindow_.AllMod_All.Sortings_sort.CheckBox_AZ.IsChecked = true;

            // The handlers are attached only after the restore above, so those IsChecked
            // assignments reach no handler added here.
            CheckBox_Name.Checked += new System.Windows.RoutedEventHandler(CheckBox_Name_Checked);
            CheckBox_Avtor.Checked += new System.Windows.RoutedEventHandler(CheckBox_Avtor_Checked);
            CheckBox_Type.Checked += new System.Windows.RoutedEventHandler(CheckBox_Type_Checked);
            CheckBox_DateCreate.Checked += new System.Windows.RoutedEventHandler(CheckBox_DateCreate_Checked);
            CheckBox_AZ.Checked += new System.Windows.RoutedEventHandler(CheckBox_AZ_Checked);
            CheckBox_ZA.Checked += new System.Windows.RoutedEventHandler(CheckBox_ZA_Checked);
        }

        private void CheckBox_DateCreate_Checked(object sender, System.Windows.RoutedEventArgs e) => Sort = Sortings.DataCreate;

        private void CheckBox_Name_Checked(object sender, System.Windows.RoutedEventArgs e) => Sort = Sortings.Name;
        
        private void CheckBox_Avtor_Checked(object sender, System.Windows.RoutedEventArgs e) => Sort = Sortings.Avtor;

        private void CheckBox_Type_Checked(object sender, System.Windows.RoutedEventArgs e) => Sort = Sortings.Type;

        public enum Sortings
        {
            /// <summary>
            /// Settings store these as integers 0 to 3 in this order, so reordering them changes
            /// what saved values mean.
            /// </summary>
            Name, Avtor, Type, DataCreate
        }


        public Sortings Sort
        {
            get 
            {
                // This follows the same fallback as Read, so an unknown stored integer reads back
                // as DataCreate.
                if (Properties.Settings.Default.Sorting == (int)Sortings.Name) return Sortings.Name;
                else if (Properties.Settings.Default.Sorting == (int)Sortings.Avtor) return Sortings.Avtor;
                else if (Properties.Settings.Default.Sorting == (int)Sortings.Type) return Sortings.Type;
                else return Sortings.DataCreate;
            }
            set
            {
                // For an int-based enum, GetHashCode returns the underlying value, so Type stores
                // 2.
                Properties.Settings.Default.Sorting = value.GetHashCode();
                OnSortingChange();
            }
        }

        /// <summary>
        /// This re-applies the stored state to the checkboxes and then raises SortingChanged even
        /// if nothing changed.
        /// </summary>
        public void UpdateSorting() 
        {
            Read();
            OnSortingChange();
        }



        #region Sorting
        public delegate void SortingEventHandler(SortingEventArgs arg);
        public event SortingEventHandler SortingChanged;

        public class SortingEventArgs : EventArgs
        {
            public Sortings GETSorting { get; set; }
            public Az_Za GetAz_Za { get; set; }
            public SortingEventArgs(Sortings sorting_, Az_Za _az_Za)
            {
                GETSorting = sorting_;
                GetAz_Za = _az_Za;
            }
        }


        //EventHendler
        public void OnSortingChange()
        {
            //Save Сормировка
            Properties.Settings.Default.AZzA = Get_Az_Za.GetHashCode();
            Properties.Settings.Default.Save();

            // The event takes the field from the saved settings and the direction from the live
            // CheckBox_ZA state.
            SortingChanged?.Invoke(new SortingEventArgs(Sort, Get_Az_Za));
        }
        #endregion

        #region А_я | Я_А
        public enum Az_Za 
        {
            A_Z, Z_A
        }
        public Az_Za Get_Az_Za 
        {
            get
            {
                // IsChecked is a nullable bool, so both null and false give A_Z.
                if (CheckBox_ZA.IsChecked == true) return Az_Za.Z_A;
                else return Az_Za.A_Z;
            }
        }

        /// <summary>
        /// Direction has no setter of its own, so OnSortingChange reads it from the checkbox and
        /// saves it as AZzA.
        /// </summary>
        private void CheckBox_AZ_Checked(object sender, System.Windows.RoutedEventArgs e) => OnSortingChange();
        private void CheckBox_ZA_Checked(object sender, System.Windows.RoutedEventArgs e) => OnSortingChange();
        #endregion
    }
}
