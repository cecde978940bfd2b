/*
 * Keeps an ordered list of language codes in the application settings and shows it as a row of
 * tiles that the user reorders by dragging one tile onto another. The constructor fills the
 * setting with a default order when it is null. Load builds the tiles from the stored order once.
 * Drag and drop swaps tile texts on screen only, and the Get_ methods read that on-screen order
 * back. SetLanguagePriority moves one code to the front of the stored list and rebuilds the tiles
 * from it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace MODManager_v3.UserControls
{
    /// <summary>
    /// Логика взаимодействия для LanPriority.xaml
    /// </summary>
    public partial class LanPriority : UserControl
    {
        public LanPriority()
        {
            InitializeComponent();
            // The default order is written only when the setting is null, with the current UI
            // language first; a stored order is kept as it is, even an empty one.
            if (MODManager_v3.Properties.Settings.Default.LangPriority == null)
            {
                MODManager_v3.Properties.Settings.Default.LangPriority = new System.Collections.Specialized.StringCollection();
                MODManager_v3.Properties.Settings.Default.LangPriority.AddRange(SortingLanguagePriority());
            }
        }
        /// <summary>
        /// The getter copies the setting into a new array, so editing the returned array leaves the
        /// setting unchanged. An empty array passed to the setter leaves the stored list as it was,
        /// because Clear runs only for a non-empty value. Neither accessor calls Save on the
        /// settings.
        /// </summary>
        public static string[] _LanPriority
        {
            get { return MODManager_v3.Properties.Settings.Default.LangPriority.Cast<string>().ToArray(); }
            set
            {
                if (value.Count() > 0)
                    MODManager_v3.Properties.Settings.Default.LangPriority.Clear();
                MODManager_v3.Properties.Settings.Default.LangPriority.AddRange(value);
            }
        }
        public void Load()
        {
            // Tiles are built only once; SetLanguagePriority clears the panel before calling Load
            // so the early return does not skip the rebuild.
            if (StackPanel1.Children.Count > 0)
                return;
            try
            {
                int c = 0;
                foreach (string lang in _LanPriority)
                {
                    // At most 18 tiles are shown, the same count as the default list; any extra
                    // codes in a longer stored list get no tile.
                    if (c >= 18)
                        return;
                    c++;
                    TextBlock t = new TextBlock
                    {
                        Text = lang,
                        Width = 35,
                        Height = 33,
                        Padding = new Thickness(10),
                        Margin = new Thickness(0, 0, 1, 0),
                        Background = new SolidColorBrush(System.Windows.Media.Color.FromRgb(76, 76, 76)),
                        Foreground = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 180, 180, 180)),
                        AllowDrop = true
                    };
                    // Every tile is both a drag source and a drop target; the hover handlers
                    // switch its gray background between 76 and 86.
                    t.Drop += Lanbutt_Drop;
                    t.MouseDown += Lanbutt_MouseDown;
                    t.MouseEnter += Lanbutt_MouseEnter;
                    t.MouseLeave += Lanbutt_MouseLeave;
                    StackPanel1.Children.Add(t);
                }
            }
            catch (Exception er)
            {
                GLOBAL.Logger_.Error(er.Message);
            }
        }

        private void Lanbutt_MouseLeave(object sender, MouseEventArgs e)
        {
            (sender as TextBlock).Background = new SolidColorBrush(System.Windows.Media.Color.FromRgb(76, 76, 76));
        }

        private void Lanbutt_MouseEnter(object sender, MouseEventArgs e)
        {
            (sender as TextBlock).Background = new SolidColorBrush(System.Windows.Media.Color.FromRgb(86, 86, 86));
        }

        /// <summary>
        /// Non-null only while DoDragDrop is running inside Lanbutt_MouseDown.
        /// </summary>
        private TextBlock dragSource;
        /// <summary>
        /// Swaps the two tiles: the tile where the drag started (kept in dragSource by MouseDown)
        /// takes the target's old text, and the target takes the dragged text. A drop that no
        /// tile drag started, such as text from another program, changes nothing.
        /// </summary>
        private void Lanbutt_Drop(object sender, DragEventArgs e)
        {
            if (dragSource == null)
                return;
            // Example: dragging the "ru" tile onto "en" first writes "en" into the ru tile, then
            // writes "ru" from the drag data into the target. Dropping a tile on itself writes its
            // own text back.
            dragSource.Text = (sender as TextBlock).Text;
            (sender as TextBlock).Text = (string)e.Data.GetData(DataFormats.Text);
        }
        private void Lanbutt_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Remembers the source tile so Drop can write the target's old text back into it.
            // DoDragDrop returns when the drag ends, and the tile is forgotten then.
            dragSource = sender as TextBlock;
            // DoDragDrop blocks until the drop or cancel, so Lanbutt_Drop runs during this call
            // while dragSource is still set.
            DragDrop.DoDragDrop(dragSource, dragSource.Text, DragDropEffects.Copy);
            dragSource = null;
        }
        /// <summary>
        /// Joins the tile texts in panel order with commas, e.g. tiles en, ru, pl give "en,ru,pl";
        /// the final Remove drops the trailing comma. Load must have added at least one tile,
        /// otherwise Remove gets index -1 and throws.
        /// </summary>
        public string Get_ListPriorytiSTRING()
        {
            string temp = "";
            foreach (TextBlock t in StackPanel1.Children)
            {
                temp += t.Text + ",";
            }
            return temp.Remove(temp.Length - 1, 1);
        }
        /// <summary>
        /// Same tile order as an array; it is empty if Load has not run.
        /// </summary>
        public string[] Get_ListPriorytiAREY()
        {
            List<string> temp = new List<string>();
            foreach (TextBlock t in StackPanel1.Children)
            {
                temp.Add(t.Text);
            }
            return temp.ToArray();
        }
        /// <summary>
        /// Joins GLOBAL.LangPriority_ the same way as Get_ListPriorytiSTRING and likewise needs at
        /// least one entry.
        /// </summary>
        public static string SortingLanguagePriorityToString()
        {
            string temp = "";
            foreach (string s in GLOBAL.LangPriority_)
                temp += s + ",";
            return temp.Remove(temp.Length - 1, 1);
        }
        /// <summary>
        /// Builds the default order and moves the UI language to the front if its two-letter code
        /// is in the list. Example: GLOBAL.Language_ "ru-RU" gives "ru", so the result is ru, en,
        /// pl, de and so on. A code that is not listed leaves the order unchanged. If the culture
        /// lookup throws, the warning is logged and the fixed order is returned.
        /// </summary>
        public static string[] SortingLanguagePriority()
        {
            try
            {
                string language = System.Globalization.CultureInfo.GetCultureInfo(GLOBAL.Language_).TwoLetterISOLanguageName;
                List<string> _temp = new List<string>() { "en", "ru", "pl", "de", "es", "fr", "it", "cz", "pt", "jp", "hu", "nl", "cs", "ct", "br", "tr", "ro", "kr" };
                if (_temp.Remove(language))
                    _temp.Insert(0, language);
                return _temp.ToArray();
            }
            catch (Exception ex)
            {
                GLOBAL.Logger_.Warn(ex.Message);
                return new string[] { "en", "ru", "pl", "de", "es", "fr", "it", "cz", "pt", "jp", "hu", "nl", "cs", "ct", "br", "tr", "ro", "kr" };
            }
        }
        /// <summary>
        /// Example: stored [en, ru, pl] and "pl" give [pl, en, ru], and the tiles are rebuilt from
        /// that. A code that is not stored changes nothing. Because the tiles are rebuilt from the
        /// setting, any unsaved drag reordering on screen is replaced.
        /// </summary>
        public void SetLanguagePriority(string _lan)
        {
            try
            {
                List<string> t = _LanPriority.ToList();
                if (t.Remove(_lan))
                {
                    t.Insert(0, _lan);
                    _LanPriority = t.ToArray();
                    StackPanel1.Children.Clear();
                    Load();
                }
            }
            catch (Exception er)
            {
                GLOBAL.Logger_.Warn(er.Message);
            }
        }
    }
}
