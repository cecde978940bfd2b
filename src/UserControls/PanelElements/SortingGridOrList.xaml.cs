/*
 * Switches the mod panel between list and grid layout with two toggle buttons. Checking either
 * button sets Sorting, which stores the value and raises SetSortListOrGridHandler, then unchecks
 * the other button so only one stays on.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;

namespace MODManager_v3.UserControls.PanelElements
{
    /// <summary>
    /// Логика взаимодействия для SortingGridOrList.xaml
    /// </summary>
    public partial class SortingGridOrList : UserControl
    {

        public enum SortListOrGrid
        {
            List,
            Grid
        }
        public class SortListOrGridEventArgs : EventArgs
        {
            private SortListOrGrid Sorting_;
            public SortListOrGrid Sorting { get { return Sorting_; } }
            public SortListOrGridEventArgs(SortListOrGrid sorting_)
            {
                Sorting_ = sorting_;
            }
        }
        public delegate void SortListOrGrid_EventHandler(SortListOrGridEventArgs arg);
        public event SortListOrGrid_EventHandler SetSortListOrGridHandler;
        /// <summary>
        /// Starts as Grid; no event is raised for this initial value.
        /// </summary>
        private SortListOrGrid Sorting_ = SortListOrGrid.Grid;

        public SortingGridOrList()
        {
            InitializeComponent();
        }

        private void ToggleButton_Grid_Checked(object sender, RoutedEventArgs e)
        {
            Sorting = SortListOrGrid.Grid;
            // The event fires before the list button is unchecked, so subscribers can briefly see
            // both buttons checked.
            ToggleButton_List.IsChecked = false;
        }

        private void ToggleButton_List_Checked(object sender, RoutedEventArgs e)
        {
            Sorting = SortListOrGrid.List;
            ToggleButton_Grid.IsChecked = false;
        }

        public SortListOrGrid Sorting
        {
            get
            {
                return Sorting_;
            }
            // Every assignment raises the event, even when the value is unchanged.
            set
            {
                Sorting_ = value;
                SetSortListOrGrid(value);
            }
        }
        private void SetSortListOrGrid(SortListOrGrid sort_)
        {
            SetSortListOrGridHandler?.Invoke(new SortListOrGridEventArgs(sort_));
        }
    }
}
