/*
 * Lets the user choose one of three grid sizes with toggle buttons and reports the choice through
 * GridModeChanged. Each button's Checked handler unchecks the button checked before it, records
 * itself, and sets GRID_MODE; the setter stores the mode and raises the event.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace MODManager_v3.UserControls.PanelElements
{
    /// <summary>
    /// Логика взаимодействия для SizeGrid.xaml
    /// </summary>
    public partial class SizeGrid : UserControl
    {
        /// <summary>
        /// The members carry explicit integer values, so a cast to int yields 600, 450 or 292.
        /// </summary>
        public enum GridMode
        {
            Big = 600,
            Average = 450,
            Small = 292
        }
        public class GridModeEventArgs : EventArgs
        {
            private GridMode GridMode_;
            public GridMode GETGridMode { get { return GridMode_; } }
            public GridModeEventArgs(GridMode gridMode_)
            {
                GridMode_ = gridMode_;
            }
        }
        /// <summary>
        /// Subscribers receive only the new mode; no sender is passed.
        /// </summary>
        public delegate void GridModeEventHandler(GridModeEventArgs arg);
        public event GridModeEventHandler GridModeChanged;
        private GridMode GRID_MODE_ = GridMode.Small;

        public SizeGrid()
        {
            InitializeComponent();
        }

        public GridMode GRID_MODE
        {
            get
            {
                return GRID_MODE_;
            }
            // Raises GridModeChanged on every assignment, including a repeat of the current mode.
            set
            {
                GRID_MODE_ = value;
                OnGridModeChange(value);
            }
        }
        private void OnGridModeChange(GridMode GridMode_)
        {
            GridModeChanged?.Invoke(new GridModeEventArgs(GridMode_));
        }

        /// <summary>
        /// The last checked button. Only Checked is wired, so unchecking it raises no handler, and
        /// the three buttons act as one radio group; checking it again leaves it checked.
        /// </summary>
        private ToggleButton ToggleButtonCheked { get; set; }
        private void ToggleButton_Big_Checked(object sender, RoutedEventArgs e)
        {
            // Comparing with sender avoids unchecking the button that has just been checked.
            if (ToggleButtonCheked != null && ToggleButtonCheked != sender)
                ToggleButtonCheked.IsChecked = false;

            ToggleButtonCheked = ToggleButton_Big;
            GRID_MODE = GridMode.Big;
        }

        private void ToggleButton_Centre_Checked(object sender, RoutedEventArgs e)
        {
            if (ToggleButtonCheked != null && ToggleButtonCheked != sender)
                ToggleButtonCheked.IsChecked = false;

            ToggleButtonCheked = ToggleButton_Centre;
            GRID_MODE = GridMode.Average;
        }

        private void ToggleButton_Litle_Checked(object sender, RoutedEventArgs e)
        {
            if (ToggleButtonCheked != null && ToggleButtonCheked != sender)
                ToggleButtonCheked.IsChecked = false;

            ToggleButtonCheked = ToggleButton_Little;
            GRID_MODE = GridMode.Small;
        }
    }
}
