/*
 * Shows the items of one category as ChildItem tiles inside a wrap panel. Load stores the category
 * in a static property shared by every instance, sets the upper-cased title and fills the panel
 * from the first non-empty list of the category. A later grid-mode change is pushed to every tile.
 * The left and right buttons move to the neighbouring category in the main window's category
 * panel, wrapping around at either end.
 */
using static MODManager_v3.MOD_MANAGER;
using static MODManager_v3.MOD_MANAGER.MOD_DATA;
using MODManager_v3.UserControls.PanelElements;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MODManager_v3.UserControls.Categories
{
    public partial class ChildrenCategory : UserControl
    {
        /// <summary>
        /// Static, so every ChildrenCategory shares one value, and the most recent Load overwrites
        /// it; SliderCategory uses it to find where it stands among the categories.
        /// </summary>
        public static UC_Category_Item UC_Category_Item { get; set; }

        public ChildrenCategory()
        {
            InitializeComponent();
            MMCONFIG_Serialization.AddScrolls(this.ScrollViewer_);
        }

        /// <summary>
        /// With horizontal scrolling disabled the tiles flow in horizontal rows that wrap downward;
        /// otherwise they stack in vertical columns that wrap sideways.
        /// </summary>
        private void ScrollViewer__IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((sender as ScrollViewer).HorizontalScrollBarVisibility == ScrollBarVisibility.Disabled)
                this.WrapPanel_Items.Orientation = Orientation.Horizontal;
            else
                this.WrapPanel_Items.Orientation = Orientation.Vertical;                
        }

        public void Load(string title_, UC_Category_Item UC_Category_Item_)
        {
            UC_Category_Item = UC_Category_Item_;
            this.TitleCategory = title_;
            CreateColections();
        }

        /// <summary>
        /// The getter returns the displayed text, which the setter has already upper-cased, so it
        /// never gives back the casing that was passed in.
        /// </summary>
        public string TitleCategory
        {
            get
            {
                return Label_Button_Title_Content.Content.ToString();
            }

            set
            {
                Label_Button_Title_Content.Content = value.ToUpper();
            }
        }

        private void CreateColections()
        {
            // The handler is attached here, so grid-mode changes reach this control only after
            // Load has run.
            SizeGrid.GridModeChanged += SizeGrid_GridModeChanged;

            if (UC_Category_Item != null)
            {
                // Only one list is shown, chosen in the fixed order modifications, maps, scripts;
                // if the modification list has any entries, the map and script lists are ignored.
                if (UC_Category_Item.ListModification.Count > 0)
                    CreateListModifications(UC_Category_Item.ListModification);
                else if (UC_Category_Item.ListMap.Count > 0)
                    CreateListMap(UC_Category_Item.ListMap);
                else if (UC_Category_Item.ListScript.Count > 0)
                    CreateListScript(UC_Category_Item.ListScript);
            }            
        }

        private void SizeGrid_GridModeChanged(SizeGrid.GridModeEventArgs arg)
        {
            // Every child can be cast to ChildItem because the CreateList methods add nothing else
            // to the panel.
            foreach (ChildItem item in this.WrapPanel_Items.Children)
                item.GridMode = arg.GETGridMode;
        }

        private void CreateListModifications(List<MODIFICATION> ListModification_)
        {
            foreach (MODIFICATION item in ListModification_)
            {
                try
                {                    
                    // A modification with a null MODEDITOR_ gets no tile and is skipped without
                    // logging.
                    if(item.MODEDITOR_ != null)
                    {
                        this.WrapPanel_Items.Children.Add(new ChildItem(item) { GridMode = this.SizeGrid.GRID_MODE });
                    }                      
                }
                catch (Exception e)
                {
                    // The error is traced and the loop goes on, so one bad entry does not stop the
                    // rest from loading.
                    SHARED_FUNCTIONS.TraceMessage(e.Message, "CreateListModifications");
                }
            }
        }

        private void CreateListMap(List<MAP> ListMap_)
        {
            foreach (MAP item in ListMap_)
            {
                try
                {
                    this.WrapPanel_Items.Children.Add(new ChildItem(item) { GridMode = this.SizeGrid.GRID_MODE });
                }
                catch (Exception e)
                {
                    SHARED_FUNCTIONS.TraceMessage(e.Message, "CreateListMap");
                }
            }
        }

        private void CreateListScript(List<SCRIPT> ListScript_)
        {
            foreach (SCRIPT item in ListScript_)
            {
                try
                {
                    this.WrapPanel_Items.Children.Add(new ChildItem(item) { GridMode = this.SizeGrid.GRID_MODE });
                }
                catch (Exception e)
                {
                    SHARED_FUNCTIONS.TraceMessage(e.Message, "CreateListScript");
                }
            }
        }

        private void Button_Title_Click(object sender, RoutedEventArgs e)
        {
            GLOBAL.MainWindow_.CategorySetRoot();
        }

        private void Button_Right_Click(object sender, RoutedEventArgs e)
        {
            SliderCategory(1);
        }

        private void Button_Left_Click(object sender, RoutedEventArgs e)
        {
            SliderCategory(-1);
        }

        private Visibility ProgresRingTittle
        {
            get
            {
                return this.ProgressRing_1_title.Visibility;
            }

            set
            {
                this.ProgressRing_1_title.Visibility = value;
                // IsActive follows visibility, so the ring animates only while it is shown.
                if (value == Visibility.Visible)
                    ProgressRing_1_title.IsActive = true;
                else
                    ProgressRing_1_title.IsActive = false;
            }
        }

        private void SliderCategory(int i)
        {
            try
            {
                // Wraps around at both ends: with 3 categories, moving left from index 0 gives -1,
                // which becomes 2, and moving right from index 2 gives 3, which becomes 0. If the
                // stored category is not in the panel, IndexOf gives -1, so right opens the first
                // and left opens the last.
                int index = GLOBAL.MainWindow_.WrapPanel_Catygory.Children.IndexOf(UC_Category_Item) + i;
                if (index < 0) index = GLOBAL.MainWindow_.WrapPanel_Catygory.Children.Count - 1;
                else if (index > GLOBAL.MainWindow_.WrapPanel_Catygory.Children.Count - 1) index = 0;
                (GLOBAL.MainWindow_.WrapPanel_Catygory.Children[index] as UC_Category_Item).OpenThisCategory();
            }
            catch(Exception e) { GLOBAL.Logger_.Error(e.Message); }
        }

        private void Button_Title_MouseEnter(object sender, MouseEventArgs e)
        {
            this.DockPanel_Panel.Visibility = Visibility.Visible;
        }

        private void Button_Title_MouseLeave(object sender, MouseEventArgs e)
        {
            this.DockPanel_Panel.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Turns the vertical wheel into horizontal scrolling; a positive Delta moves left, for
        /// example an offset of 300 with a Delta of 120 becomes 180.
        /// </summary>
        private void ScrollViewer__PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            (sender as ScrollViewer).ScrollToHorizontalOffset((sender as ScrollViewer).ContentHorizontalOffset - e.Delta);
        }
    }
}
