/*
 * A WPF control that shows one preset game color: its name, a swatch filled from the ARGB bytes,
 * and the color text drawn in the inverted RGB for contrast. It keeps the byte RGB values and the
 * caller's HD array for handlers that copy the preset, and can report itself through its Cllick
 * event.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace MODManager_v3.UserControls.ELEMENTS
{
    /// <summary>
    /// Логика взаимодействия для DefoultGameColor.xaml
    /// </summary>
    public partial class DefoultGameColor : UserControl
    {
        /// <summary>
        /// Filled with the constructor's bytes as doubles, red, green and blue at indices 0 to 2.
        /// </summary>
        public double[] RGBColor { get; set; } = new double[3];

        public DefoultGameColor(string _name, string _color, double[] _HDColor, byte _r, byte _g, byte _b, byte _a)
        {
            try
            {
                InitializeComponent();

                HDColor      = _HDColor;
                
                RGBColor[0]  = _r;
                RGBColor[1]  = _g;
                RGBColor[2]  = _b;

                TextBox_Name.Text           = _name;
                Border_Color.Background     = new SolidColorBrush(Color.FromArgb(_a,_r, _g, _b));
                TextBox_color.Text          = _color;
                // 255 minus a byte stays within 0 to 255, so Convert.ToByte cannot overflow; red
                // 200 is drawn as 55.
                TextBox_color.Foreground    = new SolidColorBrush(Color.FromRgb(Convert.ToByte(255 - _r),Convert.ToByte(255 - _g), Convert.ToByte(255 - _b)));
            }
            catch (Exception e) { GLOBAL.Logger_.Error(e.Message); }
            
        }

        /// <summary>
        /// Holds the caller's array itself, not a copy; the TakeColor handler in
        /// ColorDialogInterface reads indices 0 to 3 from it.
        /// </summary>
        public double[] HDColor { get; set; }

        private void UserControl_MouseEnter(object sender, MouseEventArgs e)
        {
            
        }

        #region Click
        public class ClickEventArgs : EventArgs
        {
            public DefoultGameColor DefoultGameColor { get; set; }
            public ClickEventArgs(DefoultGameColor DefoultGameColor_)
            {
                DefoultGameColor = DefoultGameColor_;
            }
        }
        public delegate void Click_EventHandler(ClickEventArgs arg);
        public event Click_EventHandler Cllick;

        /// <summary>
        /// Raises Cllick with this control as the argument; with no handler attached nothing
        /// happens.
        /// </summary>
        private void ClickOk()
        {
            Cllick?.Invoke(new ClickEventArgs(this));
        }
        #endregion

        private void UserControl_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            
        }
    }
}
