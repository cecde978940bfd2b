/*
 * Shows the installed mods as controls in WrapPanel_Install, with a side panel that swaps between
 * a searcher, a sorting chooser and a game-version toggle and highlights the button that opened
 * it. When the Sorting panel raises SortingChanged, the current children are copied and ordered by
 * author, type, name or creation date. The shared UC_Mod_Data_Interface.ListDeactiveMod is ordered
 * the same way. Deactivated mods are then moved to the front or the back according to
 * GLOBAL.DeactiveModFirst_, and the panel is refilled in the new order. The GameVersionShow
 * panel's event pushes the ShowGameVersion setting onto every mod control.
 */
using MODManager_v3.UserControls.Controls;
using MODManager_v3.UserControls.PanelElements;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace MODManager_v3.UserControls.AllMod
{
    /// <summary>
    /// Логика взаимодействия для All_Mod.xaml
    /// </summary>
    public partial class All_Mod : UserControl
    {
        /// <summary>
        /// Each panel is created once and kept, so switching buttons puts the same instance back
        /// into DockPanel_DumamicPanel and it keeps its state.
        /// </summary>
        public Searcher SearcherClass { get; set; } = new Searcher();
        public Sorting Sortings_sort { get; set; } = new Sorting();
        public GameVersionShow GameVersionShowHide { get; set; } = new GameVersionShow();
        public All_Mod()
        {
            InitializeComponent();
            Sortings_sort.SortingChanged += Sortings_sort_SortingChanged;
            MMCONFIG_Serialization.AddScrolls(ScrollViewr_AllMods);
            // Runs the search button's handler so the searcher is shown and highlighted at start;
            // Button_Search must be a Button_UC, because the CelectButton setter uses its value
            // without a null check.
            Button_Click(Button_Search, null);
            GameVersionShowHide.GameVersionShowChanged += GameVersionShowHide_GameVersionShowChanged;
        }

        /// <summary>
        /// Keeps the title progress ring's activity in step with its visibility: IsActive is true
        /// only while it is Visible, so a collapsed or hidden ring is also deactivated.
        /// </summary>
        public Visibility ProgresRingTittle
        {
            get { return ProgressRing_1_title.Visibility; }
            set
            {
                ProgressRing_1_title.Visibility = value;
                if (value == Visibility.Visible)
                    ProgressRing_1_title.IsActive = true;
                else
                    ProgressRing_1_title.IsActive = false;
            }
        }

        /// <summary>
        /// The event argument is ignored; the value comes from
        /// Properties.Settings.Default.ShowGameVersion. A child that is not a UC_Mod_Data_Interface
        /// throws at the cast, the exception is logged, and the children after it keep their old
        /// visibility.
        /// </summary>
        private void GameVersionShowHide_GameVersionShowChanged(GameVersionShow.GameVersionShowEventArgs arg)
        {
            try
            {
                Visibility visibility = Visibility.Visible;
                if (!Properties.Settings.Default.ShowGameVersion)
                    visibility = Visibility.Collapsed;

                foreach (UC_Mod_Data_Interface mod in WrapPanel_Install.Children)
                    mod.ShowGameVersion = visibility;
            }
            catch (Exception ep)
            { GLOBAL.Logger_.Error(ep); }
        }

        #region Поиск и Сортировка
        /// <summary>
        /// Returns a new list of the panel's children on each read, so the sorts below work on a
        /// copy and the panel changes only when ReChild refills it. Every child must be a
        /// UC_Mod_Data_Interface.
        /// </summary>
        private List<UC_Mod_Data_Interface> List_Sort
        {
            get
            {
                List<UC_Mod_Data_Interface> mods = new List<UC_Mod_Data_Interface>();
                foreach (UC_Mod_Data_Interface mod in WrapPanel_Install.Children)
                    mods.Add(mod);
                return mods;
            }
        }

        /// <summary>
        /// The sort field is read from Sortings_sort.Sort, and only the direction comes from arg.
        /// The visible list is sorted with arg and the shared deactivated list with the adjusted
        /// direction, both by the same field, before the deactivated mods are moved. Any exception,
        /// such as one thrown by a sort key, is logged by message only and leaves the panel as it
        /// was.
        /// </summary>
        private void Sortings_sort_SortingChanged(Sorting.SortingEventArgs arg)
        {
            try
            {
                #region BACKUP
                // With DeactiveModFirst_, each deactivated mod is inserted at index 0, which reverses
                // them, so they are sorted in the opposite direction first. Example: A_Z with B and C
                // sorts them C, B; inserting C and then B at 0 gives B, C. Otherwise they are appended
                // and keep the direction of arg.
                Sorting.SortingEventArgs args_bacup = new Sorting.SortingEventArgs(arg.GETSorting, arg.GetAz_Za);
                if (!GLOBAL.DeactiveModFirst_)
                    args_bacup.GetAz_Za = arg.GetAz_Za;
                else if (arg.GetAz_Za == Sorting.Az_Za.A_Z)
                    args_bacup.GetAz_Za = Sorting.Az_Za.Z_A;
                else
                    args_bacup.GetAz_Za = Sorting.Az_Za.A_Z;
                #endregion

                List<UC_Mod_Data_Interface> reSort_ = List_Sort;
                if (Sortings_sort.Sort == Sorting.Sortings.Avtor)
                {
                    reSort_ = Sort_Avtor(List_Sort, arg);
                    // ListDeactiveMod is replaced by a sorted copy, and its order decides where
                    // each deactivated mod lands in SortindDeactiveMods.
                    UC_Mod_Data_Interface.ListDeactiveMod = Sort_Avtor(UC_Mod_Data_Interface.ListDeactiveMod, args_bacup);
                }
                else if (Sortings_sort.Sort == Sorting.Sortings.Type)
                {
                    reSort_ = Sort_Type(List_Sort, arg);
                    UC_Mod_Data_Interface.ListDeactiveMod = Sort_Type(UC_Mod_Data_Interface.ListDeactiveMod, args_bacup);
                }
                else if (Sortings_sort.Sort == Sorting.Sortings.Name)
                {
                    reSort_ = Sort_Name(List_Sort, arg);
                    UC_Mod_Data_Interface.ListDeactiveMod = Sort_Name(UC_Mod_Data_Interface.ListDeactiveMod, args_bacup);
                }
                else
                {
                    // Any Sort value other than Avtor, Type or Name falls through to creation-date
                    // order.
                    reSort_ = Sort_DateCreate(List_Sort, arg);
                    UC_Mod_Data_Interface.ListDeactiveMod = Sort_DateCreate(UC_Mod_Data_Interface.ListDeactiveMod, args_bacup);
                }

                reSort_ = SortindDeactiveMods(reSort_);

                ReChild(reSort_);
            }
            catch (Exception ep)
            { GLOBAL.Logger_.Error(ep.Message); }
        }

        /// <summary>
        /// OrderBy and OrderByDescending are stable, so mods with equal keys keep their current
        /// panel order. The input list is left unchanged and a new list is returned.
        /// </summary>
        private List<UC_Mod_Data_Interface> Sort_Name(List<UC_Mod_Data_Interface> list_, Sorting.SortingEventArgs arg)
        {
            List<UC_Mod_Data_Interface> reSort_ = list_;
            if (arg.GetAz_Za == Sorting.Az_Za.A_Z)
            {
                reSort_ = list_
                        .OrderBy(x => x.Title)
                        .ToList();
            }
            else
            {
                reSort_ = list_
                           .OrderByDescending(x => x.Title)
                           .ToList();
            }
            return reSort_;
        }

        private List<UC_Mod_Data_Interface> Sort_Avtor(List<UC_Mod_Data_Interface> list_, Sorting.SortingEventArgs arg)
        {
            List<UC_Mod_Data_Interface> reSort_ = list_;
            if (arg.GetAz_Za == Sorting.Az_Za.A_Z)
            {
                reSort_ = list_
                        .OrderBy(x => x.Avtor)
                        .ToList();
            }
            else
            {
                reSort_ = list_
                           .OrderByDescending(x => x.Avtor)
                           .ToList();
            }
            return reSort_;
        }

        /// <summary>
        /// Orders by FAST_LOAD.MOD_DATA.Identificator. If that chain throws for any mod, the
        /// exception reaches the SortingChanged handler and nothing is rearranged.
        /// </summary>
        private List<UC_Mod_Data_Interface> Sort_Type(List<UC_Mod_Data_Interface> list_, Sorting.SortingEventArgs arg)
        {
            List<UC_Mod_Data_Interface> reSort_ = list_;
            if (arg.GetAz_Za == Sorting.Az_Za.A_Z)
            {
                reSort_ = list_
                        .OrderBy(x => x.FAST_LOAD.MOD_DATA.Identificator)
                        .ToList();
            }
            else
            {
                reSort_ = list_
                           .OrderByDescending(x => x.FAST_LOAD.MOD_DATA.Identificator)
                           .ToList();
            }
            return reSort_;
        }

        /// <summary>
        /// The direction is reversed compared with the other sorts: A_Z puts the newest file first
        /// and Z_A the oldest first. File.GetCreationTime does not throw for a path that does not
        /// exist; it returns a fixed earliest time, so such mods sort as the oldest.
        /// </summary>
        private List<UC_Mod_Data_Interface> Sort_DateCreate(List<UC_Mod_Data_Interface> list_, Sorting.SortingEventArgs arg)
        {
            List<UC_Mod_Data_Interface> reSort_ = list_;
            if (arg.GetAz_Za == Sorting.Az_Za.A_Z)
            {
                reSort_ = list_
                    .OrderByDescending(f => System.IO.File.GetCreationTime(f.FAST_LOAD.MOD_DATA.ModPath))
                    .ToList();
            }
            else
            {
                reSort_ = list_
                    .OrderBy(f => System.IO.File.GetCreationTime(f.FAST_LOAD.MOD_DATA.ModPath))
                    .ToList();
            }
            return reSort_;
        }

        /// <summary>
        /// Moves each deactivated mod found in _list to the front or to the end, changing _list in
        /// place and returning it; deactivated mods not in _list are skipped. Example with [A, B,
        /// C, D] and ListDeactiveMod [D, B]: with DeactiveModFirst_ the result is [B, D, A, C],
        /// otherwise [A, C, D, B]. A failure on one mod is traced and the loop goes on.
        /// </summary>
        private List<UC_Mod_Data_Interface> SortindDeactiveMods(List<UC_Mod_Data_Interface> _list)
        {
            foreach (var deMod in UC_Mod_Data_Interface.ListDeactiveMod)
            {
                try
                {
                    if (_list.IndexOf(deMod) > -1)
                    {
                        _list.Remove(deMod);
                        if (GLOBAL.DeactiveModFirst_)
                            _list.Insert(0, deMod);
                        else
                            _list.Add(deMod);
                    }
                }
                catch (Exception ep)
                { SHARED_FUNCTIONS.TraceMessage(ep.Message, "SortindDeactiveMods");}
            }
            return _list;
        }

        /// <summary>
        /// The panel is cleared before the same controls are added again, because a WPF element can
        /// have only one parent, and adding it while it is still a child would throw.
        /// </summary>
        private void ReChild(List<UC_Mod_Data_Interface> reSort_)
        {
            WrapPanel_Install.Children.Clear();
            foreach (UC_Mod_Data_Interface mod in reSort_)
                WrapPanel_Install.Children.Add(mod);
        }
        #endregion

        /// <summary>
        /// DockPanel_Panel is shown only while the mouse is over the dock panel.
        /// </summary>
        private void DockPanel_MouseEnter(object sender, MouseEventArgs e)
        {
            DockPanel_Panel.Visibility = Visibility.Visible;
        }

        private void DockPanel_MouseLeave(object sender, MouseEventArgs e)
        {
            DockPanel_Panel.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// With horizontal scrolling disabled, the mods wrap in rows; otherwise they wrap in
        /// columns. This runs only when IsEnabled changes, not when the scroll bar setting itself
        /// changes.
        /// </summary>
        private void ScrollViewr_AllMods_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((sender as ScrollViewer).HorizontalScrollBarVisibility == ScrollBarVisibility.Disabled)
                WrapPanel_Install.Orientation = Orientation.Horizontal;
            else
                WrapPanel_Install.Orientation = Orientation.Vertical;
        }

        /// <summary>
        /// Turns the mouse wheel into horizontal scrolling: with offset 300 and a wheel-up Delta of
        /// 120, the new offset is 180, so wheel up moves left.
        /// </summary>
        private void ScrollViewr_AllMods_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            (sender as ScrollViewer).ScrollToHorizontalOffset((sender as ScrollViewer).ContentHorizontalOffset - e.Delta);
        }

        /// <summary>
        /// All three button handlers follow one pattern: the side panel holds only the chosen
        /// panel, and the sender becomes the highlighted button.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            DockPanel_DumamicPanel.Children.Clear();
            DockPanel_DumamicPanel.Children.Add(SearcherClass);
            CelectButton = sender as Button_UC;
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            DockPanel_DumamicPanel.Children.Clear();
            DockPanel_DumamicPanel.Children.Add(Sortings_sort);
            CelectButton = sender as Button_UC;
        }

        private void Button_UC_Click(object sender, RoutedEventArgs e)
        {
            DockPanel_DumamicPanel.Children.Clear();
            DockPanel_DumamicPanel.Children.Add(GameVersionShowHide);
            CelectButton = sender as Button_UC;
        }

        /// <summary>
        /// Selection is write-only. The setter gives the previous button the normal brush and the
        /// new one the mouse-over brush, both looked up with FindResource, which throws if a key is
        /// missing. Passing null throws after the old button has been reset.
        /// </summary>
        private Button_UC CelectButton_ = null;
        private Button_UC CelectButton
        {
            set
            {
                if (CelectButton_ != null)
                    CelectButton_.Background = FindResource("BrushPanelButtonNormal") as SolidColorBrush;
                CelectButton_ = value;
                value.Background = FindResource("BrushPanelButtonMouseOver") as SolidColorBrush;
            }
        }
    }
}
