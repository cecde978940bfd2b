/*
 * Presents a fixed set of default game colors in a combo box and reports the chosen one through
 * the TakeColor event. GetDocument loads the color definitions once from an XML resource into the
 * static DefColor. Read then parses each entry into a DefoultGameColor, stores it in the static
 * List_DefoultGameColor, fills the combo box and can preselect an entry by name. Because the
 * document and the list are static, every instance shares them: only the first Read parses the
 * XML, and later ones reuse the list. Selection changes, item clicks and preselection all go
 * through TakeColor_, which sets SelectedStandartColor and raises the event.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;

namespace MODManager_v3.UserControls.ELEMENTS
{
    /// <summary>
    /// Логика взаимодействия для DefoultColorClass.xaml
    /// </summary>
    public partial class DefoultColorClass : UserControl
    {
        /// <summary>
        /// Shared by all instances and filled once, by the first Read that finds it empty; entries
        /// whose value does not split into four parts are never added.
        /// </summary>
        public static List<DefoultGameColor> List_DefoultGameColor { get; set; } = new List<DefoultGameColor>();

        public DefoultColorClass()
        {
            InitializeComponent();
        }

        public bool SelectedStandartColor { get; set; } = false;

        /// <summary>
        /// Loads the list without preselecting anything; failures in loading or parsing are logged,
        /// not thrown.
        /// </summary>
        public void RunLoadDefoult()
        {
            try
            {
                if (GetDocument() && DefColor != null)
                {
                    Read(DefColor, "");
                }
            }
            catch (Exception ex)
            {
                GLOBAL.Logger_.Error(ex.Message);
            }
        }

        /// <summary>
        /// Returns true only when the document is available and contains an entry named _color;
        /// Read then also preselects that entry and raises TakeColor. An element without a name
        /// attribute makes the lookup throw, which is traced and yields false.
        /// </summary>
        public bool RunLoadDefoult(string _color)
        {
            try
            {
                if (GetDocument() && DefColor != null)
                {
                    // Only an entry whose name equals _color exactly counts, the one Read selects.
                    if (DefColor.Root.Descendants().FirstOrDefault(t => t.Attribute("name").Value == _color) == null)
                        return false;

                    Read(DefColor, _color);
                    return true;
                }
            }
            catch (Exception ex)
            {
                SHARED_FUNCTIONS.TraceMessage(ex.Message, "RunLoadDefoult");
            }
            return false;
        }

        /// <summary>
        /// Stays null until a load succeeds, so a failed load is tried again on the next
        /// GetDocument call.
        /// </summary>
        public static XDocument DefColor { get; set; }

        /// <summary>
        /// Returns true when DefColor is already cached or was just loaded, and false only when
        /// loading failed, after a warning is logged.
        /// </summary>
        private bool GetDocument()
        {
            try
            {
                if (DefColor == null)
                {
                    try
                    {
                        GLOBAL.Logger_.Info($"LOAD DEFOULT COLORS...");

                        DefColor = XDocument.Load(Application.GetResourceStream(new Uri(@"\RESOURSE\DefoultColors.xml", UriKind.RelativeOrAbsolute)).Stream);
                        return true;
                    }
                    catch (Exception ex)
                    {
                        GLOBAL.Logger_.Warn(ex.Message);
                        return false;
                    }
                }
                return true;
            }
            catch (Exception ex)
            { GLOBAL.Logger_.Error(ex.Message); return false; }

        }

        /// <summary>
        /// _selectColor is compared with each entry's name; the matching entry is selected and
        /// passed to TakeColor_.
        /// </summary>
        private void Read(XDocument _doc, string _selectColor)
        {
            try
            {
                // On the first fill, items are added one by one to Items. When the list is already
                // populated, it is bound through ItemsSource instead, unless this control holds the
                // items already.
                if (List_DefoultGameColor.Count == 0)
                {
                    foreach (XElement item in _doc.Root.Elements())
                    {
                        string name = item.Attribute("name").Value;
                        string fullvalue = item.Attribute("value").Value;
                        // The value holds four space-separated components in red, green, blue,
                        // alpha order, with a dot as decimal separator because they are parsed
                        // with the invariant culture.
                        string[] value = fullvalue.Split(' ');
                        if (value.Count() == 4)
                        {
                            double r = Convert.ToDouble(value[0], CultureInfo.InvariantCulture);
                            double g = Convert.ToDouble(value[1], CultureInfo.InvariantCulture);
                            double b = Convert.ToDouble(value[2], CultureInfo.InvariantCulture);
                            double a = Convert.ToDouble(value[3], CultureInfo.InvariantCulture);
                            double[] hdColor = new double[] { r, g, b, a };

                            // Each 0–1 component is scaled to a byte by dividing by 0.00392, close
                            // to 1/255: 0.5 gives 127.55, rounded to 128, and 1.0 gives 255.1,
                            // rounded to 255. Red, green and blue are not clamped, so a component
                            // that rounds above 255 makes Convert.ToByte throw, and the outer
                            // catch stops the load after the entries already added.
                            byte R = Convert.ToByte(Math.Round(r / 0.00392));
                            byte G = Convert.ToByte(Math.Round(g / 0.00392));
                            byte B = Convert.ToByte(Math.Round(b / 0.00392));

                            // Alpha falls back to fully opaque, instead of throwing, when its
                            // scaled value exceeds 255.
                            byte A = 255;
                            double aa = Math.Round(a / 0.00392);
                            if (aa <= 255)
                            {
                                A = Convert.ToByte(aa);
                            }

                            DefoultGameColor DefoultGameColor_ = new DefoultGameColor(name, fullvalue, hdColor, R, G, B, A);

                            List_DefoultGameColor.Add(DefoultGameColor_);
                            ComboBox_DefoultColors.Items.Add(DefoultGameColor_);
                            // Preselection happens while the list is still being built, so
                            // TakeColor fires as soon as the matching entry is reached.
                            if (_selectColor == name)
                            {
                                ComboBox_DefoultColors.SelectedIndex = ComboBox_DefoultColors.Items.IndexOf(DefoultGameColor_);
                                TakeColor_(DefoultGameColor_);
                            }
                        }


                    }
                }
                else
                {
                    if (ComboBox_DefoultColors.Items.Count == 0)
                        ComboBox_DefoultColors.ItemsSource = List_DefoultGameColor;
                    // When several items share the name, each match raises TakeColor and the last
                    // one stays selected.
                    foreach (DefoultGameColor item in ComboBox_DefoultColors.Items)
                    {
                        if (item.TextBox_Name.Text == _selectColor)
                        {
                            ComboBox_DefoultColors.SelectedIndex = ComboBox_DefoultColors.Items.IndexOf(item);
                            TakeColor_(item);
                        }
                    }
                }
                // This is attached after the initial selection is made, so setting SelectedIndex
                // above does not also run the handler; an earlier Read's subscription goes first.
                ComboBox_DefoultColors.SelectionChanged -= ComboBox_DefoultColors_SelectionChanged;
                ComboBox_DefoultColors.SelectionChanged += ComboBox_DefoultColors_SelectionChanged; ;
            }
            catch (Exception ex)
            {
                GLOBAL.Logger_.Error(ex.Message);
            }

        }

        /// <summary>
        /// Returns null when nothing is selected or when the selected item is not a
        /// DefoultGameColor.
        /// </summary>
        public DefoultGameColor GetDefoultGameColor()
        {
            try
            {
                if (ComboBox_DefoultColors.SelectedIndex > -1)
                    return ComboBox_DefoultColors.SelectedItem as DefoultGameColor;
                else
                    return null;
            }
            catch (Exception ex)
            {
                GLOBAL.Logger_.Error(ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Returns the selected entry's TextBox_color text, or an empty string when nothing is
        /// selected or on error.
        /// </summary>
        public string GetStringDefoultGameColor()
        {
            try
            {
                if (GetDefoultGameColor() != null)
                    return (ComboBox_DefoultColors.SelectedItem as DefoultGameColor).TextBox_color.Text;
                else
                    return "";
            }
            catch (Exception ex)
            {
                GLOBAL.Logger_.Error(ex.Message);
                return "";
            }
        }

        public string GetNameDefoultGameColor()
        {
            try
            {
                if (GetDefoultGameColor() != null)
                    return (ComboBox_DefoultColors.SelectedItem as DefoultGameColor).TextBox_Name.Text;
                else
                    return "";
            }
            catch (Exception ex)
            {
                GLOBAL.Logger_.Error(ex.Message);
                return "";
            }
        }

        private void ComboBox_DefoultColors_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // When the selection is cleared, SelectedItem is null and TakeColor is raised with
                // a null color.
                DefoultGameColor DefoultGameColor_ = (sender as ComboBox).SelectedItem as DefoultGameColor;
                TakeColor_(DefoultGameColor_);
            }
            catch (Exception ex)
            {
                GLOBAL.Logger_.Error(ex.Message);
            }
        }

        /// <summary>
        /// Takes a clicked item's color the same way a selection change does.
        /// </summary>
        private void DefoultGameColor_Cllick(DefoultGameColor.ClickEventArgs arg)
        {
            DefoultGameColor DefoultGameColor_ = arg.DefoultGameColor;
            TakeColor_(DefoultGameColor_);
        }

        public event TakeColor_EventHandler TakeColor;

        public class TakeColorEventArgs : EventArgs
        {
            public DefoultGameColor DefoultGameColor { get; set; }
            public TakeColorEventArgs(DefoultGameColor DefoultGameColor_)
            {
                DefoultGameColor = DefoultGameColor_;
            }
        }
        public delegate void TakeColor_EventHandler(TakeColorEventArgs arg);

        private void TakeColor_(DefoultGameColor DefoultGameColor_)
        {
            SelectedStandartColor = true;
            TakeColor?.Invoke(new TakeColorEventArgs(DefoultGameColor_));
        }

        private void ComboBox_DefoultColors_DropDownOpened(object sender, EventArgs e)
        {
            try
            {
                // Loads lazily when the drop-down opens empty, so a control that was never loaded
                // still offers the colors.
                if (ComboBox_DefoultColors.Items.Count <= 0)
                {
                    RunLoadDefoult();
                }
            }
            catch (Exception ex)
            {
                GLOBAL.Logger_.Error(ex.Message);
            }
        }


    }
}
