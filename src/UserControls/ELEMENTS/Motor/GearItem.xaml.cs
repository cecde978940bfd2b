/*
 * A WPF row that edits one point of a motor torque curve. The point is held as a "torque" XElement
 * with normRpm and torque attributes. Each constructor builds the row in one of three ways: from
 * existing XML, which reads the attributes and then hooks the change handlers; blank, with
 * defaults; or mirrored one-way from another row's boxes and read-only. ReBinding puts the element
 * under the owner's "motor" element, writes the values and hooks the handlers. Each edit then
 * writes back to the XML and calls the owner MotorItem's SetPowerLS. The calculation methods find
 * the next curve point by this row's position in the owner's StackPanel_GearBox.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;
using System.Xml.Linq;
using MahApps.Metro.Controls;

using static MODManager_v3.SHARED_FUNCTIONS;

namespace MODManager_v3.UserControls.ELEMENTS.Motor
{
    public partial class GearItem : UserControl
    {
        /// <summary>
        /// The XML element this row edits; its attributes normRpm and torque mirror the two numeric
        /// boxes.
        /// </summary>
        private XElement Xtorque { get; set; }

        private MotorItem _MotorItem { get; set; }

        /// <summary>
        ///     Конструктор с загрузкой Xml
        /// </summary>
        public GearItem(double number_, XElement Xtorque_, MotorItem MotorItem_)
        {
            InitializeComponent();

            // With a null element only InitializeComponent runs: the owner, the number and the
            // change handlers all stay unset.
            if (Xtorque_ != null)
            {
                Xtorque = Xtorque_;

                _MotorItem = MotorItem_;
                NumericUpDown_Number.Value = number_;
                // SetValue hooks the handlers only after filling the boxes, so loading the values
                // does not write them straight back or trigger a power recalculation.
                SetValue();
            }
        }

        /// <summary>
        ///     Конструктор чистый
        /// </summary>
        public GearItem(double number_, MotorItem MotorItem_)
        {
            InitializeComponent();

            Xtorque = new XElement("torque");
            _MotorItem = MotorItem_;
            NumericUpDown_Number.Value = number_;
            // No handlers are attached here, so these defaults of 1 reach the XML only when
            // ReBinding writes them.
            NumericUpDown_NormRpm.Value = 1;
            NumericUpDown_Torque.Value = 1;
        }

        /// <summary>
        ///     Конструктор с рез синхронизацией
        /// </summary>
        public GearItem(double number_, NumericUpDown numericNormRpmSource_,
            NumericUpDown numericTorqueRpmSource_, MotorItem MotorItem_)
        {
            InitializeComponent();

            Xtorque = new XElement("torque");
            _MotorItem = MotorItem_;
            NumericUpDown_Number.Value = number_;

            // The one-way bindings make these boxes follow the source row's boxes without pushing
            // changes back; SetRedBorder then makes them read-only.
            BindingNumeric(numericNormRpmSource_, NumericUpDown_NormRpm);
            BindingNumeric(numericTorqueRpmSource_, NumericUpDown_Torque);

            SetRedBorder();
        }

        /// <summary>
        /// This row's position among the owner's panel children; IndexOf gives -1 when the row is
        /// absent, and any exception (for example with no owner stored) also yields -1.
        /// </summary>
        public int GetIndex
        {
            get
            {
                try
                {
                    return _MotorItem.StackPanel_GearBox.Children.IndexOf(this);
                }
                catch { return -1; }
            }
        }

        private void BindingNumeric(NumericUpDown numericSource, NumericUpDown numeric)
        {
            Binding bind_Value_UD = new Binding
            {
                Source = numericSource,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                Mode = BindingMode.OneWay,
                Path = new System.Windows.PropertyPath("Value")
            };
            numeric.SetBinding(NumericUpDown.ValueProperty, bind_Value_UD);
        }

        /// <summary>
        ///     Загрузка Xml
        /// </summary>
        private void SetValue()
        {
            // The attributes are parsed with the invariant culture, so "0.75" must use a dot; a
            // missing attribute leaves the XAML default, and unparsable text throws out of the
            // constructor.
            var normRpm = Xtorque.Attribute("normRpm");
            if (normRpm != null)
            {
                NumericUpDown_NormRpm.Value = Convert.ToDouble(normRpm.Value, CultureInfo.InvariantCulture);
            }

            var torque = Xtorque.Attribute("torque");
            if (torque != null)
            {
                NumericUpDown_Torque.Value = Convert.ToDouble(torque.Value, CultureInfo.InvariantCulture);
            }

            SetEventArgs();
        }

        /// <summary>
        ///     Установка евентов
        /// </summary>
        private void SetEventArgs()
        {
            NumericUpDown_NormRpm.ValueChanged += NumericUpDown_NormRpm_ValueChanged;
            NumericUpDown_Torque.ValueChanged += NumericUpDown_Torque_ValueChanged;
        }

        /// <summary>
        ///     Обновляем данные Xml
        /// </summary>
        private void NumericUpDown_NormRpm_ValueChanged(object sender,
            System.Windows.RoutedPropertyChangedEventArgs<double?> e)
        {
            // SetAttributeValue with a null value removes the attribute, so clearing the box drops
            // normRpm from the XML.
            Xtorque.SetAttributeValue("normRpm", NumericUpDown_NormRpm.Value);
            _MotorItem.SetPowerLS();
        }

        /// <summary>
        ///     Обновляем данные Xml
        /// </summary>
        private void NumericUpDown_Torque_ValueChanged(object sender,
            System.Windows.RoutedPropertyChangedEventArgs<double?> e)
        {
            Xtorque.SetAttributeValue("torque", NumericUpDown_Torque.Value);
            _MotorItem.SetPowerLS();
        }

        /// <summary>
        /// Throws InvalidOperationException if either box is empty, because .Value is read on a
        /// null double?.
        /// </summary>
        public double NormalCoefficient => NumericUpDown_Torque.Value.Value * NumericUpDown_NormRpm.Value.Value;

        public double InterpolRpmTorgue()
        {
            try
            {
                // The product torque × rpm at the interpolated rpm; any failure gives 0.
                var rpm = RpmInterpolate();
                return TorgueInterpolate(rpm) * rpm;
            }
            catch { return 0; }
        }

        /// <summary>
        /// Treats torque as linear between this point (r1,t1) and the next (r2,t2) and returns the
        /// rpm where rpm × torque peaks. For example, r1=0.5, t1=1, r2=1, t2=0.5 gives (1·1 −
        /// 0.5·0.5)/(2·0.5) = 0.75; interpolated torque there is 0.75, so the product is 0.5625,
        /// above the 0.5 at either end.
        /// </summary>
        public double RpmInterpolate()
        {
            try
            {
                if (GetIndex >= 0)
                {
                    if (GetIndex == _MotorItem.StackPanel_GearBox.Children.Count - 1)
                    {
                        return NumericUpDown_NormRpm.Value.Value;
                    }

                    if (_MotorItem.StackPanel_GearBox.Children[GetIndex + 1] is GearItem gearSourse)
                    {
                        var nextNormRpm = gearSourse?.NumericUpDown_NormRpm.Value ?? 0;
                        var nextTorque = gearSourse?.NumericUpDown_Torque.Value ?? 0;

                        // Equal torques would make the peak formula divide by zero, so this
                        // point's rpm is returned instead.
                        if (nextTorque == NumericUpDown_Torque.Value.Value)
                        {
                            return NumericUpDown_NormRpm.Value.Value;
                        }

                        var peakNormRpm = (nextNormRpm * NumericUpDown_Torque.Value.Value - NumericUpDown_NormRpm.Value.Value * nextTorque) / (2 * (NumericUpDown_Torque.Value.Value - nextTorque));
                        var normRpm = peakNormRpm > NumericUpDown_NormRpm.Value.Value ? peakNormRpm : NumericUpDown_NormRpm.Value.Value;

                        // The result is never below this point's rpm nor above the next point's.
                        return normRpm > nextNormRpm ? nextNormRpm : normRpm;
                    }
                }
            }
            catch (Exception ex) { TraceMessage(ex.Message, "RpmInterpolate"); }

            // Reached when the row is not in the panel, when the next child is not a GearItem, or
            // after a traced exception.
            return 0;
        }

        public double TorgueInterpolate(double _RpmInterpolate)
        {
            try
            {
                if (GetIndex >= 0)
                {
                    if (GetIndex == _MotorItem.StackPanel_GearBox.Children.Count - 1)
                    {
                        return NumericUpDown_Torque.Value.Value;
                    }

                    if (_MotorItem.StackPanel_GearBox.Children[GetIndex + 1] is GearItem gearSourse)
                    {
                        var nextNormRpm = gearSourse?.NumericUpDown_NormRpm.Value ?? 0;
                        var nextTorque = gearSourse?.NumericUpDown_Torque.Value ?? 0;

                        // Straight-line interpolation; with the example above, rpm 0.75 gives 1 +
                        // (0.25/0.5)·(−0.5) = 0.75.
                        return NumericUpDown_Torque.Value.Value + ((_RpmInterpolate - NumericUpDown_NormRpm.Value.Value) / (nextNormRpm - NumericUpDown_NormRpm.Value.Value)) *
                            (nextTorque - NumericUpDown_Torque.Value.Value);
                    }
                }
            }
            catch (Exception ex) { TraceMessage(ex.Message, "TorgueInterpolate"); }

            return 0;
        }

        /// <summary>
        /// CalcLS runs first because CalcData reads the Ls box that CalcLS fills.
        /// </summary>
        public double Calculations()
        {
            var ls = CalcLS();
            CalcData();

            return ls;
        }

        private double CalcLS()
        {
            if (NormalCoefficient != 0)
            {
                try
                {
                    // Example: with scale 1, coefficient 1 and max rpm 3000, 4.2714 × 3000 / 30 =
                    // 427.14, which rounds to 427.
                    NumericUpDown_Ls.Value = Math.Round(_MotorItem.NumericUpDown_TorqueScale.Value.Value * (4.271377261651804 * NormalCoefficient * _MotorItem.NumericUpDown_RpmMax.Value.Value) / 30);
                    return NumericUpDown_Ls.Value.Value;
                }
                catch { }

            }
            else
            {
                NumericUpDown_Ls.Value = 0;
            }

            // Reached when the coefficient is zero, or when the try failed; a failure leaves the
            // Ls box unchanged.
            return 0;
        }

        public void CalcData()
        {
            try
            {
                // Example: 427 / 1.3596 = 314.06, which rounds to 314; an empty Ls box is
                // swallowed and Kw keeps its old value.
                NumericUpDown_Kw.Value = Math.Round(NumericUpDown_Ls.Value.Value / 1.3596);
            }
            catch { }
        }

        public void CalcRPM()
        {
            try
            {
                // normRpm acts as a fraction of the owner's max rpm: 3000 × 0.75 = 2250.
                NumericUpDown_RPM.Value = Math.Round(_MotorItem.NumericUpDown_RpmMax.Value.Value * NumericUpDown_NormRpm.Value.Value);
            }
            catch { }
        }

        public double MaxCpeed()
        {
            try
            {
                CalcRPM();
                // CalcRPM runs first so the speed uses a fresh RPM value. Example: RPM 2250 and
                // ratio 10 give 2250 × 3.1415 / 30 = 235.61, × 3.6 = 848.2, / 10 = 84.8, which
                // rounds to 85.
                return (NumericUpDown_MaxSpeed.Value = Math.Round((3.6 * ((NumericUpDown_RPM.Value.Value * 3.1415) / 30)) / _MotorItem.NumericUpDown_ForwardGearRatioMin.Value.Value)).Value;
            }
            catch { return 0; }
        }

        private void SetRedBorder()
        {
            // Mirrored rows stay read-only until ReBinding unlocks them.
            NumericUpDown_Torque.IsReadOnly = true;
            NumericUpDown_NormRpm.IsReadOnly = true;

            NumericUpDown_Number.BorderBrush = FindResource("BrushReadOnly") as System.Windows.Media.SolidColorBrush;
        }

        /// <summary>
        ///     Перепривязка
        /// </summary>
        public void ReBinding(bool _new)
        {
            try
            {
                // Creates the "motor" child under the owner's XEMotor on first use, so the torque
                // element always gets a parent.
                var xMotor = _MotorItem.XEMotor.Element("motor");

                if (xMotor == null)
                {
                    XElement motor = new XElement("motor");
                    _MotorItem.XEMotor.Add(motor);
                    xMotor = motor;
                }

                // A new row is inserted first among the motor's children; otherwise it is appended
                // after the existing points.
                if (_new)
                {
                    xMotor.AddFirst(Xtorque);
                }
                else
                {
                    xMotor.Add(Xtorque);
                }

                NumericUpDown_Torque.Value = NumericUpDown_Torque.Value;
                NumericUpDown_NormRpm.Value = NumericUpDown_NormRpm.Value;
                // The row's numbers are written now; the change events come only with later edits.
                Xtorque.SetAttributeValue("normRpm", NumericUpDown_NormRpm.Value);
                Xtorque.SetAttributeValue("torque", NumericUpDown_Torque.Value);

                NumericUpDown_Torque.IsReadOnly = false;
                NumericUpDown_NormRpm.IsReadOnly = false;

                NumericUpDown_Number.BorderBrush = FindResource("BrushBorderNormal") as System.Windows.Media.SolidColorBrush;

                // Hooked last, so later edits write to the XML and recompute power through the
                // owner.
                SetEventArgs();
            }
            catch (Exception ex) { GLOBAL.Logger_.Warn(ex.Message); }
        }

        /// <summary>
        ///     Удаление
        /// </summary>
        private void Button_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                if (System.Windows.MessageBox.Show(MODManager_v3.Properties.Resources.REMOVE + " torque?", MODManager_v3.Properties.Resources.REMOVE, System.Windows.MessageBoxButton.YesNo,
                    System.Windows.MessageBoxImage.Question) == System.Windows.MessageBoxResult.Yes)
                {
                    // Detaches the point from the XML, then clears the panel and lets the owner
                    // rebuild every row so indexes and neighbours match the remaining points.
                    Xtorque.Remove();

                    _MotorItem.StackPanel_GearBox.Children.Clear();
                    _MotorItem.CreateTourges();
                }
            }
            catch (Exception ex) { GLOBAL.Logger_.Warn(ex.Message); }
        }

        private void NumericUpDown_Ls_ValueChanged(object sender, System.Windows.RoutedPropertyChangedEventArgs<double?> e)
        {

        }
    }
}
