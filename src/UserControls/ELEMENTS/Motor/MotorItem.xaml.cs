/*
 * Edits one engine entry of a vehicle XML document in a WPF control: the engine element's price,
 * dailyUpkeep and hp attributes, the attributes of its motor child (and, outside
 * FarmingSimulator2017, of its transmission child), and one GearItem row per child of motor. Apart
 * from the name, nothing is bound until Load runs on the first expansion or on refresh; it binds
 * controls to attributes through BINDINGS. An attribute missing here is shown read-only from the
 * first engine in MotorConfigurations.ListMotorItems until the field gets focus and ReBinding
 * copies it into this engine. SetPowerLS is the shared recompute step: it picks the rows with the
 * highest speed and power, fills the derived speed, backward speed, power and kW fields, and
 * redraws the chart. Most property setters detach their control's ValueChanged handler around the
 * write, so a recompute started by one field does not cascade back through the others.
 */
using LiveCharts;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using MODManager_v3.Properties;
using MODManager_v3.UserControls.Controls;
using MODManager_v3.UserControls.Dialogs;
using System;
using System.Globalization;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml.Linq;

namespace MODManager_v3.UserControls.ELEMENTS.Motor
{
    /// <summary>
    /// Interaction logic for MotorItem.xaml
    /// </summary>
    public partial class MotorItem : UserControl
    {
        /// <summary>
        /// Set by Load before it builds anything, so a later expansion does not add the gear rows
        /// again; the refresh button clears it to force a rebuild.
        /// </summary>
        private bool loaded = false;
        /// <summary>
        /// Row with the highest Calculations() result, chosen by SetPowerLS; null until that has
        /// run, which GetTorqueScale checks before using it.
        /// </summary>
        private GearItem MaxPowerGear;
        /// <summary>
        /// Row with the highest MaxCpeed() result, chosen by SetPowerLS and by the forward-ratio
        /// handler; its speed field feeds MaxSpeed.
        /// </summary>
        private GearItem MaxSpeedGear;
        /// <summary>
        /// Motor
        /// </summary>
        public XElement XEMotor { get; set; }

        /// <summary>
        /// Owning page: supplies ListMotorItems, whose first entry is the fallback source for
        /// missing attributes and rows, the window used for dialogs and titles, the edit document,
        /// and the panel this control is removed from.
        /// </summary>
        private MotorConfigurations MotorConfigurations { get; set; }

        /// <summary>
        /// for LOAD ImageSource Icon 
        /// </summary>
        public ImageSource Icon { set { Image_Icon.Source = value; } }
        /// <summary>
        /// for LOAD Title 
        /// </summary>
        public string Title
        {
            get
            {
                return TextBlock_Title.Text;
            }
            set { TextBlock_Title.Text = value; }
        }

        /// <summary>
        /// One dialog shell per engine item, reused for every delete request;
        /// Button_UC_Remove_Click replaces its Content with a new DeleteDialog each time.
        /// </summary>
        MahApps.Metro.Controls.Dialogs.CustomDialog DeleteCustomDialog = new CustomDialog
        {
            Background = new SolidColorBrush(Color.FromRgb(201, 155, 155)),
        };

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="xeMotor_"></param>
        public MotorItem(XElement xeMotor_, MotorConfigurations MotorConfigurations_)
        {
            // A failure while building the control or reading the name is only logged as a
            // warning, so the item is still created with whatever was set before the exception.
            try
            {
                InitializeComponent();
                this.MotorConfigurations = MotorConfigurations_;
                XEMotor = xeMotor_;
                // Only the name is read here; every other field waits for Load.
                BindingName(XEMotor);
            }
            catch (Exception ex)
            {
                GLOBAL.Logger_.Warn(ex.Message);
            }
        }
        /// <summary>
        /// SpeedLimit; null while the field is empty.
        /// </summary>
        private double? SpeedLimit
        {
            get
            {
                return NumericUpDown_LimitSpeed.Value;
            }
            set
            {
                // Written by NumericUpDown_MaxSpeed_ValueChanged1 so the limit follows the top
                // speed; with a BINDINGS binding in place the value reaches the maxForwardSpeed
                // attribute.
                NumericUpDown_LimitSpeed.Value = value;
            }
        }

        private double? MaxBackwardSpeed
        {
            get
            {

                // An empty field makes Value.Value throw; the catch shows the error in
                // TextBlockMesage and returns 1, so callers never see null.
                try
                {
                    return NumericUpDown_MaxBackwardSpeed.Value.Value;
                }
                catch (Exception ex)
                {
                    TextBlockMesage.Text = "MaxBackwardSpeed " + ex.Message;
                    return 1;
                }


            }
            set
            {
                // Detached while writing so a computed backward speed does not run
                // MinBackwardGearRatio and overwrite the ratio it was derived from.
                NumericUpDown_MaxBackwardSpeed.ValueChanged -= NumericUpDown_MaxBackwardSpeed_ValueChanged;

                NumericUpDown_MaxBackwardSpeed.Value = value;
                NumericUpDown_MaxBackwardSpeed.ValueChanged += NumericUpDown_MaxBackwardSpeed_ValueChanged;

                // The read-only state of the speed fields depends on the RPM and ratio fields, so
                // it is re-evaluated after each write.
                SetReadOnly();
            }
        }

        private void NumericUpDown_MaxBackwardSpeed_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double?> e)
        {
            // A user edit of the backward speed recomputes the minimum backward ratio needed for
            // it.
            MinBackwardGearRatio();
        }

        /// <summary>
        /// Inverse of CalculatinMaxBackwardSpeed: ratio = RpmMax / (speed / 3.6 * 60 / 6.28),
        /// rounded to one decimal. Example: RpmMax 2200 and speed 20 give 20 / 3.6 = 5.556, times
        /// 60 = 333.3, over 6.28 = 53.08, and 2200 / 53.08 = 41.4.
        /// </summary>
        private void MinBackwardGearRatio()
        {
            // RpmMax and MaxBackwardSpeed return 1 instead of null for an empty field, so these
            // checks pass even then.
            if (RpmMax != null)
            {
                if (MaxBackwardSpeed != null)
                {
                    // The setter ignores the result when the ratio field is read-only, as
                    // CheckBinding makes an inherited value.
                    BackwardGearRatioMin = Math.Round((double)(RpmMax / ((MaxBackwardSpeed / 3.6) * 60 / 6.28 * 1)), 1);
                }
            }
        }

        private double? BackwardGearRatioMin
        {
            get
            {
                // Throws InvalidOperationException on an empty field; CalculatinMaxBackwardSpeed
                // reads it inside its try.
                return NumericUpDown_BackwardGearRatioMin.Value.Value;
            }
            set
            {
                // Detached so Load's re-assignment and MinBackwardGearRatio do not start
                // CalculatinMaxBackwardSpeed; an inherited read-only ratio is never overwritten.
                NumericUpDown_BackwardGearRatioMin.ValueChanged -= NumericUpDown_BackwardGearRatioMin_ValueChanged;
                if (!NumericUpDown_BackwardGearRatioMin.IsReadOnly)
                {
                    NumericUpDown_BackwardGearRatioMin.Value = value;
                }
                NumericUpDown_BackwardGearRatioMin.ValueChanged += NumericUpDown_BackwardGearRatioMin_ValueChanged;
            }
        }

        private void NumericUpDown_BackwardGearRatioMin_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double?> e)
        {

            // An edited ratio recomputes the backward speed shown.
            CalculatinMaxBackwardSpeed();

        }

        /// <summary>
        /// speed = 0.3768 * RpmMax / ratio, rounded to a whole number; 0.3768 equals 6.28 * 3.6 /
        /// 60, so this undoes MinBackwardGearRatio. Example: 2200 / 41.4 = 53.14, times 0.3768 =
        /// 20.02, shown as 20.
        /// </summary>
        private void CalculatinMaxBackwardSpeed()
        {
            try
            {
                if (RpmMax != null)
                {
                    if (BackwardGearRatioMin != null)
                    {
                        var maxSpeed = RpmMax / (BackwardGearRatioMin * 1);
                        // NaN comes from 0 / 0, for example an RPM and a ratio that are both 0;
                        // the backward speed then keeps its old value.
                        if (!Double.IsNaN((double)maxSpeed))
                        {
                            MaxBackwardSpeed = Math.Round((double)(0.3768 * maxSpeed));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SHARED_FUNCTIONS.TraceMessage(ex.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        public string NameTag
        {
            get { return TextBlock_Name.Text; }
            // The displayed text passes through the window's TITLE_SETTER; the raw attribute is
            // shown only while the field has focus.
            set { TextBlock_Name.Text = this.MotorConfigurations.WINDOW_MODIFICATION.TITLE_SETTER.Get_TITLE(value); }
        }
        /// <summary>
        /// Element whose name attribute this item shows and edits; BindingName sets it and the
        /// focus handlers read and write it.
        /// </summary>
        private XElement BindNameXElement { get; set; }

        /// <summary>
        /// Stores the element even when it has no name attribute, so a later edit can add one; a
        /// null element is ignored and only errors are logged.
        /// </summary>
        public void BindingName(XElement xElement_)
        {
            try
            {
                if (xElement_ != null)
                {
                    BindNameXElement = xElement_;
                    if (BindNameXElement.Attribute("name") != null)
                    {
                        NameTag = BindNameXElement.Attribute("name").Value;
                    }
                }
            }
            catch (Exception ex)
            {
                GLOBAL.Logger_.Error(ex.Message);
            }         
        }

        private void TextBlock_Name_GotFocus(object sender, RoutedEventArgs e)
        {
            // Shows the raw attribute for editing instead of the form set through NameTag.
            if (BindNameXElement?.Attribute("name") != null)
            {
                TextBlock_Name.Text = BindNameXElement.Attribute("name").Value;
            }
        }

        private void TextBlock_Name_LostFocus(object sender, RoutedEventArgs e)
        {
            // Writes the edited text back as the name attribute, then shows it again through
            // NameTag.
            BindNameXElement.SetAttributeValue("name", TextBlock_Name.Text);
            NameTag = TextBlock_Name.Text;
        }

        public void Expander__Expanded(object sender, RoutedEventArgs e)
        {
            // Load does nothing after the first expansion; marking the event handled keeps it from
            // bubbling to enclosing expanders.
            Load();
            e.Handled = true;
        }

        /// <summary>
        /// Builds the item once: binds price, dailyUpkeep and hp, then the motor and transmission
        /// attributes, re-assigns the loaded values through their setters, creates the rows and
        /// recomputes, and finally compares the computed power with the stored hp. Without a motor
        /// child only the three top-level bindings are made. Errors are logged and leave the item
        /// partly built, with loaded already true.
        /// </summary>
        public void Load()
        {
            try
            {
                var hpSetter_ = 0d;
                if (!loaded)
                {
                    if (XEMotor != null)
                    {
                        // Set before any work so a failure part-way does not lead to a second,
                        // duplicate build on the next expansion.
                        loaded = true;
                        CreateBindings();

                        try
                        {
                            if (XEMotor.Attribute("hp") != null)
                            {
                                // The hp attribute is captured here, before CreateTourges runs.
                                // SetPowerLS writes the power computed from the curve into
                                // NumericUpDown_MaxPower, and CreateBindings has just bound that
                                // control two-way to this same attribute. It is read with the "."
                                // of the game's files. A value that cannot be parsed leaves 0,
                                // which turns CheckPower off.
                                hpSetter_ = Convert.ToDouble(XEMotor.Attribute("hp").Value, CultureInfo.InvariantCulture);
                            }
                        }
                        catch
                        {

                        }
                        var motor = XEMotor.Element("motor");
                        // Without a motor element the rows, derived values and the hp check are
                        // all skipped.
                        if (motor != null)
                        {
                            BindingMotor(motor);
                            // Each value goes through its setter, which detaches the control's
                            // ValueChanged handler for the write and attaches it again, so the
                            // handlers are in place for later edits without this assignment
                            // starting a recalculation.
                            if (NumericUpDown_TorqueScale.Value != null)
                            {
                                TorqueScale = NumericUpDown_TorqueScale.Value;
                            }
                            if (NumericUpDown_RpmMax.Value != null)
                            {
                                RpmMax = NumericUpDown_RpmMax.Value;
                            }

                            if (NumericUpDown_ForwardGearRatioMin.Value != null)
                            {
                                ForwardGearRatioMin = NumericUpDown_ForwardGearRatioMin.Value;
                            }

                            if (NumericUpDown_BackwardGearRatioMin.Value != null)
                            {
                                BackwardGearRatioMin = NumericUpDown_BackwardGearRatioMin.Value;
                            }

                            // Must follow the assignments above, since SetPowerLS reads RpmMax and
                            // the ratio fields.
                            CreateTourges();
                           

                            // Compares the hp captured before the recompute with the computed
                            // value now in NumericUpDown_MaxPower.
                            CheckPower(hpSetter_);
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                GLOBAL.Logger_.Error(ex.Message);
            }
        }

        /// <summary>
        /// Builds one chart point per row, in panel order: the RPM value as axis label, the row's
        /// NumericUpDown_Ls value as power, and a torque value derived from both. Any exception,
        /// such as an empty field, leaves the chart as it was, since nothing is handed to it before
        /// the loop ends.
        /// </summary>
        private void BildLiveCharts()
        {
            try
            {
                var powerValues = new ChartValues<double>();
                var torqueValues = new ChartValues<double>();
                var rpmLabels = new List<string>();
                foreach (GearItem gearItem in StackPanel_GearBox.Children)
                {
                    rpmLabels.Add(gearItem.NumericUpDown_RPM.Value.Value.ToString());
                    powerValues.Add(gearItem.NumericUpDown_Ls.Value.Value);
                    // torque = 9.5488 * (Ls * 0.7457) * 1000 / rpm, rounded to an int. Example: Ls
                    // 100 at 2000 rpm gives 74.57, then 712.05, then 712054, over 2000 = 356.03,
                    // stored as 356. An rpm of 0 gives infinity, Convert.ToInt32 throws and the
                    // catch ends the method.
                    torqueValues.Add(Convert.ToInt32((9.5488 * (gearItem.NumericUpDown_Ls.Value.Value * 0.7457) * 1000) / (gearItem.NumericUpDown_RPM.Value.Value)));

                }
                LiveChartsControl_.SetAxisXLabels = rpmLabels;
                LiveChartsControl_.CreateSeries(powerValues, torqueValues);
            }
            catch
            {

            }
        }

        public void CreateTourges()
        {
            // Rows come from the children of the motor element, one per child; an empty motor
            // element copies the first engine's rows instead. Existing rows are not cleared here,
            // so callers clear StackPanel_GearBox first when rebuilding, and SetPowerLS runs even
            // without a motor element.
            var motor = XEMotor.Element("motor");
            if (motor != null)
            {
                IEnumerable<XElement> tourgeList_ = motor.Elements();
                if (tourgeList_.Count() > 0)
                {
                    CreateGearBoxTourge(tourgeList_.ToList());
                }
                else
                {
                    BindingGearBoxTourge();
                }
            }
            SetPowerLS();
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="tourgeList_"></param>
        private void CreateGearBoxTourge(List<XElement> tourgeList_)
        {
            foreach (XElement tourge in tourgeList_)
            {
                // Rows are numbered from 1 in document order, the number being the panel's count
                // before the add.
                StackPanel_GearBox.Children.Add(new GearItem(StackPanel_GearBox.Children.Count + 1, tourge, this));
                
            }
        }

        private void BindingGearBoxTourge()
        {
            // Only the first engine in the list is used as a source, and only when it already has
            // rows; otherwise this engine gets none.
            if (this.MotorConfigurations.ListMotorItems.ToList().Count() > 0)
            {
                MotorItem motorItem = this.MotorConfigurations.ListMotorItems[0];
                if (motorItem.StackPanel_GearBox.Children.Count > 0)
                {
                    foreach (GearItem gearItem in motorItem.StackPanel_GearBox.Children)
                    {
                        // The new row is given the source row's NormRpm and Torque controls rather
                        // than an XML element.
                        StackPanel_GearBox.Children.Add(new GearItem(StackPanel_GearBox.Children.Count + 1, gearItem.NumericUpDown_NormRpm, gearItem.NumericUpDown_Torque, this));

                    }
                }
            }

        }

        /// <summary>
        /// Returns the row whose Calculations() result is highest; ties keep the earlier row, and a
        /// row that throws is logged and skipped. Returns null when no row gives a value above 0,
        /// including when the panel is empty.
        /// </summary>
        private GearItem CalculationGearBox()
        {
            GearItem bestGear = null;
            var MaxPower = 0d;
            foreach (GearItem gearItem in StackPanel_GearBox.Children)
            {
                try
                {
                    var value = gearItem.Calculations();
                    if (value > MaxPower)
                    {
                        MaxPower = value;
                        bestGear = gearItem;
                    }
                }
                catch (Exception ex)
                {
                    GLOBAL.Logger_.Warn(ex.Message);
                }
            }
            return bestGear;
        }

        /// <summary>
        /// Shared recompute, run after loading and after edits to RPM, torque scale and power:
        /// forward top speed first, then backward speed, then power and kW from the strongest row,
        /// then the chart. When CalculationMaxSpeed finds no row the catch ends the method before
        /// anything is written; when CalculationGearBox finds none, GetMaxPower falls back to 1 and
        /// the method ends at the kW step.
        /// </summary>
        public void SetPowerLS()
        {
            try
            {
                MaxSpeedGear = CalculationMaxSpeed();
                // Going through the MaxSpeed property keeps MinForwardGearRatio from running, so
                // the forward ratio is not rewritten from its own result.
                MaxSpeed = MaxSpeedGear.NumericUpDown_MaxSpeed.Value.Value;
          
                // Needs no selected row: it works from RpmMax and BackwardGearRatioMin only.
                CalculatinMaxBackwardSpeed();
                

                MaxPowerGear = CalculationGearBox();
                // Written with the handler detached, so the new power does not run GetTorqueScale
                // and a second SetPowerLS.
                MaxPower = GetMaxPower();
                KW_MaxPower = MaxPowerGear.NumericUpDown_Kw.Value.Value;
                BildLiveCharts();
   
            }
            catch (Exception ex)
            {
                SHARED_FUNCTIONS.TraceMessage(ex.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }

        }

        /// <summary>
        /// Falls back to 1 and shows the error in TextBlockMesage when no row is selected or its
        /// power field is empty.
        /// </summary>
        private double GetMaxPower()
        {
            try
            {
                return (double)MaxPowerGear.NumericUpDown_Ls.Value;
            }
            catch (Exception ex)
            {
                TextBlockMesage.Text = "MaxPower " + ex.Message;
                return 1;
            }
        }

        private double? MaxPower
        {
            get
            {
                return NumericUpDown_MaxPower.Value.Value;
            }
            set
            {
                // Detached so a computed power does not start GetTorqueScale and SetPowerLS again.
                NumericUpDown_MaxPower.ValueChanged -= NumericUpDown_MaxPower_ValueChanged1;

                NumericUpDown_MaxPower.Value = value;

                NumericUpDown_MaxPower.ValueChanged += NumericUpDown_MaxPower_ValueChanged1;

                SetReadOnly();
            }
        }

        /// <summary>
        /// A user-entered power first derives the torque scale that would give it, then recomputes
        /// everything from that scale; the recomputed power replaces the entry and may differ from
        /// it.
        /// </summary>
        private void NumericUpDown_MaxPower_ValueChanged1(object sender, RoutedPropertyChangedEventArgs<double?> e)
        {
            GetTorqueScale();
            SetPowerLS();
        }

        private double? KW_MaxPower
        {
            get
            {
                return NumericUpDown_Kw.Value.Value;
            }
            set
            {
                // Detached so a computed kW value does not write back into the power field.
                NumericUpDown_Kw.ValueChanged -= NumericUpDown_Kw_ValueChanged;

                NumericUpDown_Kw.Value = value;
                NumericUpDown_Kw.ValueChanged += NumericUpDown_Kw_ValueChanged;
            }
        }

        private void NumericUpDown_Kw_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double?> e)
        {
            // Writes the power field directly rather than through MaxPower, so the power field's
            // own ValueChanged handler runs and recomputes from the converted value.
            NumericUpDown_MaxPower.Value = ConvertPower_KW_TO_HP();
        }

        private double ConvertPower_KW_TO_HP()
        {
            try
            {
                // kW * 1.3596 rounded to a whole number, e.g. 100 becomes 135.96, shown as 136. An
                // empty kW field throws and the method returns 0.
                return Math.Round((double)(KW_MaxPower * 1.3596));
            }
            catch (Exception ex)
            {
                SHARED_FUNCTIONS.TraceMessage(ex.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
                return 0;
            }
        }

        /// <summary>
        /// Derives the torque scale for the power now in the power field: MaxPower * 30 /
        /// (4.271377261651804 * MaxRpmTorgue * RpmMax), kept to three decimals by the "#.###" round
        /// trip. Example: power 150, a peak of 1 and RpmMax 2200 give 4500 / 9397.03 = 0.479. Does
        /// nothing before SetPowerLS has selected a power row.
        /// </summary>
        private void GetTorqueScale()
        {
            try
            {
                if (MaxPowerGear != null)
                {
                    var MaxRpmTorgue_ = MaxRpmTorgue();
                    // A peak of 0, which is also the result with no rows, becomes 1 so the divisor
                    // is not zero.
                    if (MaxRpmTorgue_ <= 0)
                    {
                        MaxRpmTorgue_ = 1;
                    }
                    TorqueScale = Convert.ToDouble((((double)MaxPower * 30) / (4.271377261651804 * MaxRpmTorgue_ * (double)RpmMax)).ToString("#.###"));
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and also shown in a message box, unlike the other calculations
                // here.
                GLOBAL.Logger_.Warn(ex.Message);
                System.Windows.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Highest InterpolRpmTorgue() over all rows, starting from 0, so the result is never
        /// negative.
        /// </summary>
        private double MaxRpmTorgue()
        {
            var MaxPower = 0d;
            foreach (GearItem gearItem in StackPanel_GearBox.Children)
            {
                var value = gearItem.InterpolRpmTorgue();
                if (value > MaxPower)
                {
                    MaxPower = value;
                }

            }
            return MaxPower;
        }

        private double? TorqueScale
        {
            get
            {
                //отримання байндінгу torqueScale значения коффициента з файла motor
                return NumericUpDown_TorqueScale.Value.Value;
            }
            set
            {
                // Detached so Load's assignment and GetTorqueScale do not start a SetPowerLS of
                // their own; an inherited read-only scale is left unchanged.
                NumericUpDown_TorqueScale.ValueChanged -= NumericUpDown_TorqueScale_ValueChanged;
                if (!NumericUpDown_TorqueScale.IsReadOnly)
                {
                    NumericUpDown_TorqueScale.Value = value;
                }
                NumericUpDown_TorqueScale.ValueChanged += NumericUpDown_TorqueScale_ValueChanged;
            }
        }

        private void NumericUpDown_TorqueScale_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double?> e)
        {

            // An emptied field is ignored; any other edit recomputes.
            if ((sender as NumericUpDown).Value == null) { return; }

            SetPowerLS();
        }

        /// <summary>
        /// Same selection as CalculationGearBox but on MaxCpeed(); a failing row also shows its
        /// error in TextBlockMesage.
        /// </summary>
        private GearItem CalculationMaxSpeed()
        {
            GearItem bestGear = null;
            var maxSpeed = 0d;
            foreach (GearItem gearItem in StackPanel_GearBox.Children)
            {
                try
                {
                    var value = gearItem.MaxCpeed();
                    if (value > maxSpeed)
                    {
                        maxSpeed = value;
                        bestGear = gearItem;
                    }
                }
                catch (Exception ex)
                {
                    GLOBAL.Logger_.Warn(ex.Message);
                    TextBlockMesage.Text = "MaxSpeed " + ex.Message;
                }
            }
            return bestGear;
        }

        private double? MaxSpeed
        {
            get
            {
                try
                {
                    return NumericUpDown_MaxSpeed.Value.Value;
                }
                catch (Exception ex)
                {
                    TextBlockMesage.Text = "MaxSpeed? " + ex.Message;
                    return 1;
                }

            }
            set
            {
                // Detached so a computed top speed does not run MinForwardGearRatio and rewrite
                // the forward ratio it came from.
                NumericUpDown_MaxSpeed.ValueChanged -= NumericUpDown_MaxSpeed_ValueChanged1;

                NumericUpDown_MaxSpeed.Value = value;

                NumericUpDown_MaxSpeed.ValueChanged += NumericUpDown_MaxSpeed_ValueChanged1;

                SetReadOnly();
            }
        }

        private void NumericUpDown_MaxSpeed_ValueChanged1(object sender, RoutedPropertyChangedEventArgs<double?> e)
        {
            // A user-entered top speed sets the minimum forward ratio needed for it, then copies
            // itself into the speed limit.
            MinForwardGearRatio();
            SpeedLimit = MaxSpeed;
            CalculationMaxSpeed();
        }

        /// <summary>
        /// ratio = 3.6 * RpmMax * 3.1415 / (30 * MaxSpeed), rounded to two decimals by the "#.##"
        /// round trip. Example: RpmMax 2200 and speed 50 give 24880.7 / 1500 = 16.59.
        /// </summary>
        private void MinForwardGearRatio()
        {
            try
            {
                if (RpmMax != null)
                {
                    if (MaxSpeed != null)
                    {
                        // The setter writes nothing when the ratio is inherited and read-only, and
                        // its handler is detached, so the speed is not recomputed from the new
                        // ratio.
                        ForwardGearRatioMin = Convert.ToDouble((3.6 * (double)(RpmMax * 3.1415) / ((double)30 * (double)MaxSpeed)).ToString("#.##"));
                    }
                }
            }
            catch (Exception ex)
            {
                TextBlockMesage.Text = "MinForwardGearRatio" + ex.Message;
            }
        }

        private double? ForwardGearRatioMin
        {
            get
            {
                return NumericUpDown_ForwardGearRatioMin.Value.Value;
            }
            set
            {
                // Detached while writing so a ratio derived from the speed does not recompute that
                // speed; an inherited read-only ratio is kept.
                NumericUpDown_ForwardGearRatioMin.ValueChanged -= NumericUpDown_ForwardGearRatioMin_ValueChanged;
                if (!NumericUpDown_ForwardGearRatioMin.IsReadOnly)
                {
                    NumericUpDown_ForwardGearRatioMin.Value = value;
                }
                NumericUpDown_ForwardGearRatioMin.ValueChanged += NumericUpDown_ForwardGearRatioMin_ValueChanged;
            }
        }

        private void NumericUpDown_ForwardGearRatioMin_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double?> e)
        {
            try
            {
                // Picks the fastest row again and shows its speed; with no row selected the
                // dereference throws and only the message is shown.
                MaxSpeedGear = CalculationMaxSpeed();
                MaxSpeed = MaxSpeedGear.NumericUpDown_MaxSpeed.Value.Value;
            }
            catch (Exception ex)
            {
                TextBlockMesage.Text = "ForwardGearRatioMin_VC " + ex.Message;
            }
        }

        private double? RpmMax
        {
            get
            {
                // An empty field gives 1 rather than null, with the error shown in
                // TextBlockMesage, and the formulas here then run with 1.
                try
                {
                    return NumericUpDown_RpmMax.Value.Value;
                }
                catch (Exception ex)
                {
                    TextBlockMesage.Text = "RpmMax " + ex.Message;
                    return 1;
                }

            }
            set
            {
                // Detached so the write itself never starts SetPowerLS; only user edits do.
                NumericUpDown_RpmMax.ValueChanged -= NumericUpDown_RpmMax_ValueChanged;

                if (!NumericUpDown_RpmMax.IsReadOnly)
                {
                    NumericUpDown_RpmMax.Value = value;
                }
                NumericUpDown_RpmMax.ValueChanged += NumericUpDown_RpmMax_ValueChanged;
            }
        }

        private void NumericUpDown_RpmMax_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double?> e)
        {
            // A changed RPM limit recomputes every derived value.
            SetPowerLS();
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="HpSetter"></param>
        private void CheckPower(double HpSetter)
        {
            try
            {
                // A stored hp of 0, which is also the value for a missing or unreadable attribute,
                // skips the check.
                if (HpSetter > 0)
                {
                    // Warns when the computed power differs from the stored hp by more than 15
                    // either way. Example: stored 150, computed 170 gives 20 and a message;
                    // computed 160 gives 10 and none. An empty power field makes both comparisons
                    // false.
                    if (NumericUpDown_MaxPower.Value - HpSetter > 15 || NumericUpDown_MaxPower.Value - HpSetter < -15)
                    {
                        SHARED_FUNCTIONS.ShowMessage(this.MotorConfigurations.WINDOW_MODIFICATION, MODManager_v3.Properties.Resources.INCORRECT_DATA,

                        MODManager_v3.Properties.Resources.ENGINE + ": " + NameTag + Environment.NewLine +
                        MODManager_v3.Properties.Resources.SPECIFIED_VALUE + ": " + HpSetter + MODManager_v3.Properties.Resources.HP + Environment.NewLine +
                        MODManager_v3.Properties.Resources.REAL_VALUE + ": " + NumericUpDown_MaxPower.Value + " " + MODManager_v3.Properties.Resources.HP);
                    }
                }
            }
            catch
            {
            }
        }

        private void CreateBindings()
        {
            try
            {
                // Each call binds a control two-way to an attribute of the engine element itself;
                // unlike the motor attributes, these have no fallback to the first engine.
                new BINDINGS(XEMotor, "price").Binding(NumericUpDown_Price);
                new BINDINGS(XEMotor, "dailyUpkeep").Binding(NumericUpDown_DailyUpkeep);
                new BINDINGS(XEMotor, "hp").Binding(NumericUpDown_MaxPower);
            }
            catch (Exception ex)
            {
                GLOBAL.Logger_.Warn(ex.Message);
            }
        }

        /// <summary>
        /// Binds the speed, torque-scale and RPM attributes from the motor element, and the four
        /// gear-ratio attributes from the motor element under FarmingSimulator2017, otherwise from
        /// the transmission sibling under the same engine element. A missing transmission element
        /// is passed on as null and handled by CheckBinding's fallback.
        /// </summary>
        private void BindingMotor(XElement motor)
        {
            CheckBinding(motor, "maxForwardSpeed", NumericUpDown_LimitSpeed);
            CheckBinding(motor, "maxBackwardSpeed", NumericUpDown_LimitBackwardSpeed);
            CheckBinding(motor, "torqueScale", NumericUpDown_TorqueScale);
            CheckBinding(motor, "minRpm", NumericUpDown_RpmMin);
            CheckBinding(motor, "maxRpm", NumericUpDown_RpmMax);
            var transmission = motor;
            if (GLOBAL.GAME_VERSION != GLOBAL.GameVersion.FarmingSimulator2017)
            {
                // motor.Parent is XEMotor here, since Load took motor from XEMotor.Element.
                transmission = motor.Parent.Element("transmission");
            }
            CheckBinding(transmission, "minForwardGearRatio", NumericUpDown_ForwardGearRatioMin);
            CheckBinding(transmission, "maxForwardGearRatio", NumericUpDown_ForwardGearRatioMax);
            CheckBinding(transmission, "minBackwardGearRatio", NumericUpDown_BackwardGearRatioMin);
            CheckBinding(transmission, "maxBackwardGearRatio", NumericUpDown_BackwardGearRatioMax);
        }

        /// <summary>
        /// Two-way binding source for one attribute of one element: the control reads the attribute
        /// as a double and writes positive values back. Each Binding call uses a new instance, kept
        /// alive by the binding that holds it as Source.
        /// </summary>
        public class BINDINGS : INotifyPropertyChanged
        {

            private string AttributName { get; set; } = "";
            public BINDINGS(XElement xElement_, string AttributName_)
            {
                BindXElement = xElement_;
                AttributName = AttributName_;
            }

            private XElement BindXElement { get; set; }

            /// <summary>
            /// 
            /// </summary>
            /// <param name="numericUpDown"></param>
            /// <returns></returns>
            public double Binding(NumericUpDown numericUpDown)
            {
                // Binds the control's Value to Bind_NumericUpDown on this instance and returns the
                // attribute's current value, 0 when it is missing.
                var myBinding = new Binding
                {
                    Source = this,
                    Path = new PropertyPath("Bind_NumericUpDown"),

                    Mode = BindingMode.TwoWay
                };
                numericUpDown.SetBinding(NumericUpDown.ValueProperty, myBinding);
                return Bind_NumericUpDown;
            }

            public double Bind_NumericUpDown
            {
                get
                {
                    if (BindXElement.Attribute(AttributName) != null)
                    {
                        // A missing attribute reads as 0. Read with the "." of the game's
                        // files, whatever the UI culture.
                        return Convert.ToDouble(BindXElement.Attribute(AttributName).Value, CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        return 0;
                    }
                }
                set
                {
                    // Only values above 0 are stored; 0 or a negative entry leaves the attribute
                    // as it was. ToString() follows the current culture, so a decimal comma is
                    // turned into the point the getter reads with InvariantCulture.
                    // PropertyChanged is raised in every case.
                    if (value > 0)
                    {
                        BindXElement.SetAttributeValue(AttributName,
                            value.ToString().Replace(',', '.'));
                    }

                    OnPropetryChanged(new PropertyChangedEventArgs("Bind_NumericUpDown"));
                }
            }

            public event PropertyChangedEventHandler PropertyChanged;

            public void OnPropetryChanged(PropertyChangedEventArgs e)
            {
                PropertyChanged?.Invoke(this, e);
            }
        }

        private void NumericUpDown_MaxPower_GotFocus(object sender, RoutedEventArgs e)
        {
        }

        private void NumericUpDown_MaxPower_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// The derived speed fields stay read-only only while their inputs are inherited: top speed
        /// needs both RpmMax and the minimum forward ratio read-only, backward speed needs RpmMax
        /// and the minimum backward ratio. When RpmMax is editable both speed fields become
        /// editable.
        /// </summary>
        private void SetReadOnly()
        {
            if (NumericUpDown_RpmMax.IsReadOnly)
            {
                if (NumericUpDown_ForwardGearRatioMin.IsReadOnly)
                {
                    NumericUpDown_MaxSpeed.IsReadOnly = true;
                    NumericUpDown_MaxSpeed.BorderBrush = FindResource("BrushReadOnly") as SolidColorBrush;
                }
                else
                {
                    NumericUpDown_MaxSpeed.IsReadOnly = false;
                }

                if (NumericUpDown_BackwardGearRatioMin.IsReadOnly)
                {
                    NumericUpDown_MaxBackwardSpeed.IsReadOnly = true;
                    NumericUpDown_MaxBackwardSpeed.BorderBrush = FindResource("BrushReadOnly") as SolidColorBrush;
                }
                else
                {
                    NumericUpDown_MaxBackwardSpeed.IsReadOnly = false;
                }
            }
            else
            {
                NumericUpDown_MaxSpeed.IsReadOnly = false;
                NumericUpDown_MaxBackwardSpeed.IsReadOnly = false;
            }
        }

        /// <summary>
        /// An attribute present on the given element is bound two-way. Otherwise, if the page
        /// already has engines, the value comes from the first one: its motor element, or its
        /// transmission element for ratio attributes outside FarmingSimulator2017. The field is
        /// then read-only and follows that engine's field of the same name, or is emptied when that
        /// engine lacks the attribute too; focusing it later calls ReBinding. When the first engine
        /// has no such element, the field is left untouched.
        /// </summary>
        private void CheckBinding(XElement motor, string attribute, MahApps.Metro.Controls.NumericUpDown numeric)
        {
            try
            {
               
                if (CheckAttribute(motor, attribute))
                {
                    new BINDINGS(motor, attribute).Binding(numeric);
                }
                else if (this.MotorConfigurations.ListMotorItems.Count > 0)
                {

                    //zjistím jestli existuje v listu stránek jiný dříve načtený motor                  
                    MotorItem motorItem = this.MotorConfigurations.ListMotorItems[0];
                    var motorParentElement = motorItem.XEMotor.Element("motor");
                    if (GLOBAL.GAME_VERSION != GLOBAL.GameVersion.FarmingSimulator2017)
                    {
                        if (attribute == "minForwardGearRatio" ||
                            attribute == "maxForwardGearRatio" ||
                            attribute == "minBackwardGearRatio" ||
                            attribute == "maxBackwardGearRatio")
                        {
                            motorParentElement = motorItem.XEMotor.Element("transmission");
                        }
                    }
                    if (motorParentElement != null)
                    {
                        var indexatribut = motorParentElement.Attribute(attribute);
                        if (indexatribut != null)
                        {

                            numeric.Value = Convert.ToDouble(indexatribut.Value, CultureInfo.InvariantCulture);
                            numeric.IsReadOnly = true;
                            numeric.BorderBrush = this.FindResource("BrushReadOnly") as SolidColorBrush;
                            // FindName resolves the control with this field's name inside the
                            // first engine's item, so the two stay in step while that one is
                            // edited.
                            BindingNumeric(motorItem.FindName(numeric.Name) as NumericUpDown, numeric);
                        }
                        else
                        {
                            numeric.Value = null;
                            numeric.IsReadOnly = true;
                            numeric.BorderBrush = this.FindResource("BrushReadOnly") as SolidColorBrush;
                        }

                    }

                }
            }
            catch (Exception ex)
            {
                GLOBAL.Logger_.Warn(ex.Message);
            }
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="xelement"></param>
        /// <param name="attribute"></param>
        /// <returns></returns>
        private bool CheckAttribute(XElement xelement, string attribute)
        {
            // False for a null element, which is how a missing transmission element reaches the
            // fallback in CheckBinding.
            if (xelement == null)
            {
                return false;
            }
            else if (xelement.Attribute(attribute) == null)
            {
                return false;
            }
            return true;
        }

        private void BindingNumeric(MahApps.Metro.Controls.NumericUpDown numericSource, MahApps.Metro.Controls.NumericUpDown numeric)
        {


            // One-way from the first engine's field to this one: edits there show here, nothing
            // flows back. Setting the binding replaces the value written just before it.
            Binding binding = new Binding
            {
                Source = numericSource,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                Mode = BindingMode.OneWay,
                Path = new PropertyPath("Value"),

            };


            numeric.SetBinding(NumericUpDown.ValueProperty, binding);


        }

        /// <summary>
        /// Copies an inherited value into this engine's own XML and makes the field editable: the
        /// current value, or "1" when empty, is written with invariant formatting, then
        /// CheckBinding finds the attribute and replaces the one-way link to the first engine with
        /// a two-way BINDINGS binding.
        /// </summary>
        private void ReBinding(string attribut, MahApps.Metro.Controls.NumericUpDown numeric)
        {
            try
            {
                var value = "1";
                if (numeric.Value != null)
                {
                    value = numeric.Value.Value.ToString(CultureInfo.InvariantCulture);
                }
                SetMotorArtibut(attribut, value);
                numeric.IsReadOnly = false;
                numeric.BorderBrush = FindResource("BrushBorderNormal") as SolidColorBrush;
                // Must name the same element SetMotorArtibut wrote to, so that CheckBinding finds
                // the new attribute.
                var XEMotor_ = XEMotor.Element("motor");
                if (GLOBAL.GAME_VERSION != GLOBAL.GameVersion.FarmingSimulator2017)
                {
                    if (attribut == "minForwardGearRatio" ||
                        attribut == "maxForwardGearRatio" ||
                        attribut == "minBackwardGearRatio" ||
                        attribut == "maxBackwardGearRatio")
                    {
                        XEMotor_ = XEMotor.Element("transmission");
                    }
                }

                CheckBinding(XEMotor_, attribut, numeric);
            }
            catch (Exception ex)
            {
                GLOBAL.Logger_.Warn(ex.Message);
            }
        }

        /// <summary>
        /// Creates the motor element when it is missing, and also the transmission element for
        /// ratio attributes outside FarmingSimulator2017. Returns the element that received the attribute.
        /// </summary>
        private XElement SetMotorArtibut(string attribut, string value)
        {
            var XEMotor_ = XEMotor.Element("motor");
            if (XEMotor_ == null)
            {
                XEMotor.Add(XEMotor_ = new XElement("motor"));
            }
            if (GLOBAL.GAME_VERSION != GLOBAL.GameVersion.FarmingSimulator2017)
            {

                if (attribut == "minForwardGearRatio" ||
                    attribut == "maxForwardGearRatio" ||
                    attribut == "minBackwardGearRatio" ||
                    attribut == "maxBackwardGearRatio")
                {
                    XEMotor_ = XEMotor.Element("transmission");
                    if (XEMotor_ == null)
                    {
                        XEMotor.Add(XEMotor_ = new XElement("transmission"));
                    }
                }
            }
            XEMotor_.SetAttributeValue(attribut, value);
            return XEMotor_;
        }

        private void NumericUpDown_TorqueScale_GotFocus(object sender, RoutedEventArgs e)
        {
            // Focusing an inherited field is what detaches it from the first engine; a field bound
            // to this engine's own XML is left alone.
            if (NumericUpDown_TorqueScale.IsReadOnly)
            {
                ReBinding("torqueScale", NumericUpDown_TorqueScale);
            }

        }

        private void NumericUpDown_RpmMin_GotFocus(object sender, RoutedEventArgs e)
        {
            if (NumericUpDown_RpmMin.IsReadOnly)
            {
                ReBinding("minRpm", NumericUpDown_RpmMin);
            }
        }

        private void NumericUpDown_RpmMax_GotFocus(object sender, RoutedEventArgs e)
        {
            // Also called from both speed fields' focus handlers, because the top and backward
            // speeds are derived from RpmMax.
            if (NumericUpDown_RpmMax.IsReadOnly)
            {
                ReBinding("maxRpm", NumericUpDown_RpmMax);
            }
        }

        private void NumericUpDown_ForwardGearRatioMin_GotFocus(object sender, RoutedEventArgs e)
        {
            // Also called when the top-speed field is focused.
            if (NumericUpDown_ForwardGearRatioMin.IsReadOnly)
            {
                ReBinding("minForwardGearRatio", NumericUpDown_ForwardGearRatioMin);
            }
        }

        private void NumericUpDown_ForwardGearRatioMax_GotFocus(object sender, RoutedEventArgs e)
        {
            if (NumericUpDown_ForwardGearRatioMax.IsReadOnly)
            {
                ReBinding("maxForwardGearRatio", NumericUpDown_ForwardGearRatioMax);
            }
        }

        private void NumericUpDown_BackwardGearRatioMin_GotFocus(object sender, RoutedEventArgs e)
        {
            if (NumericUpDown_BackwardGearRatioMin.IsReadOnly)
            {
                // Also called when the backward-speed field is focused.
                ReBinding("minBackwardGearRatio", NumericUpDown_BackwardGearRatioMin);
            }
        }

        private void NumericUpDown_BackwardGearRatioMax_GotFocus(object sender, RoutedEventArgs e)
        {
            if (NumericUpDown_BackwardGearRatioMax.IsReadOnly)
            {
                ReBinding("maxBackwardGearRatio", NumericUpDown_BackwardGearRatioMax);
            }
        }

        private void NumericUpDown_LimitSpeed_GotFocus(object sender, RoutedEventArgs e)
        {
            // The speed limit field maps to maxForwardSpeed, the field that
            // NumericUpDown_MaxSpeed_ValueChanged1 fills from the top speed.
            if (NumericUpDown_LimitSpeed.IsReadOnly)
            {
                ReBinding("maxForwardSpeed", NumericUpDown_LimitSpeed);
            }
        }

        private void NumericUpDown_LimitBackwardSpeed_GotFocus(object sender, RoutedEventArgs e)
        {
            if (NumericUpDown_LimitBackwardSpeed.IsReadOnly)
            {
                ReBinding("maxBackwardSpeed", NumericUpDown_LimitBackwardSpeed);
            }
        }

        private void NumericUpDown_MaxSpeed_GotFocus(object sender, RoutedEventArgs e)
        {
            // Unlocking the derived top speed also takes over its inputs, RpmMax and the minimum
            // forward ratio, so that editing the speed can write a new ratio into this engine's
            // own XML; the ratio setter ignores a read-only field.
            if (NumericUpDown_MaxSpeed.IsReadOnly)
            {
                NumericUpDown_MaxSpeed.IsReadOnly = false;
                NumericUpDown_MaxSpeed.BorderBrush = FindResource("BrushBorderNormal") as SolidColorBrush;

                NumericUpDown_RpmMax_GotFocus(NumericUpDown_RpmMax, new RoutedEventArgs());
                NumericUpDown_ForwardGearRatioMin_GotFocus(NumericUpDown_ForwardGearRatioMin, new RoutedEventArgs());
            }
        }

        private void NumericUpDown_MaxBackwardSpeed_GotFocus(object sender, RoutedEventArgs e)
        {
            // Same as the top-speed case, taking over RpmMax and the minimum backward ratio.
            if (NumericUpDown_MaxBackwardSpeed.IsReadOnly)
            {
                NumericUpDown_MaxBackwardSpeed.IsReadOnly = false;
                NumericUpDown_MaxBackwardSpeed.BorderBrush = FindResource("BrushBorderNormal") as SolidColorBrush;

                NumericUpDown_RpmMax_GotFocus(NumericUpDown_RpmMax, new RoutedEventArgs());
                NumericUpDown_BackwardGearRatioMin_GotFocus(NumericUpDown_ForwardGearRatioMin, new RoutedEventArgs());
            }
        }

        private void StackPanel_GearBox_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Only the first row's torque field is checked; when it is read-only, every row's
            // ReBinding(false) is called.
            if (StackPanel_GearBox.Children.Count > 0)
            {
                if ((StackPanel_GearBox.Children[0] as GearItem).NumericUpDown_Torque.IsReadOnly == true)
                {
                    foreach (GearItem gearItem in StackPanel_GearBox.Children)
                    {
                        gearItem.ReBinding(false);
                    }
                }
            }
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                // Copies the current power and speed limit into storeData/specs as power and
                // maxSpeed, creating specs and either child when missing, with invariant
                // formatting. An empty speed limit leaves maxSpeed as it was; an empty power
                // field, or a document without storeData, throws and the label shows "error".
                var specs = this.MotorConfigurations.MoreEditManager_.EditDocument.Document.Root.Element("storeData").Element("specs");
                if (specs == null)
                {
                    specs = new XElement("specs");
                    this.MotorConfigurations.MoreEditManager_.EditDocument.Document.Root.Element("storeData").Add(specs);
                }
                var power = specs.Element("power");
                if (power == null)
                {
                    power = new XElement("power");
                    specs.Add(power);
                }

                var maxSpeed = specs.Element("maxSpeed");
                if (maxSpeed == null)
                {
                    maxSpeed = new XElement("maxSpeed");
                    specs.Add(maxSpeed);
                }

                if (MaxPower != null)
                {
                    power.Value = MaxPower.Value.ToString(CultureInfo.InvariantCulture);
                }

                if (SpeedLimit != null)
                {
                    maxSpeed.Value = SpeedLimit.Value.ToString(CultureInfo.InvariantCulture);
                }
                Label_ok.Visibility = Visibility.Visible;
            }
            catch (Exception ex)
            {
                GLOBAL.Logger_.Warn(ex.Message);
                Label_ok.Visibility = Visibility.Visible;
                Label_ok.Content = "error";
            }
        }

        private void Button_UC_Remove_Click(object sender, RoutedEventArgs e)
        {
            // A new DeleteDialog is made on each click, showing this item's Title, and placed in
            // the shared DeleteCustomDialog.
            DeleteDialog DelDialog = new DeleteDialog
            {

                DeleteFile = Title
            };
            
            DelDialog.DeleteResultOK += DelDialog_DeleteResultOK;
            DelDialog.DeleteResultCancle += DelDialog_DeleteResultCancle;
            DeleteCustomDialog.Content = DelDialog;
            SHARED_FUNCTIONS.ShowMessage(this.MotorConfigurations.WINDOW_MODIFICATION, DeleteCustomDialog);
            
        }        

        private void DelDialog_DeleteResultOK(DeleteDialog.DeleteItemEventArgs arg)
        {
            // Closes the dialog first, then removes the engine from the document and this control
            // from the list.
            DelDialog_DeleteResultCancle(null);
            XEMotor.Remove();
            MotorConfigurations.RemoveListItem(this);
            MotorConfigurations.StackPanel_Motors.Children.Remove(this);
        }

        private void DelDialog_DeleteResultCancle(DeleteDialog.DeleteResultCancleEventArgs arg)
        {
            // Also called with null from the OK handler; the argument is not read.
            SHARED_FUNCTIONS.HideMessage(this.MotorConfigurations.WINDOW_MODIFICATION, DeleteCustomDialog);
        }

        /// <summary>
        ///добавляет нову построку в таблицу motoru
        /// </summary>  
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The new row is numbered after the existing ones and has ReBinding(false) applied
            // before it is added.
            GearItem gearItem = new GearItem(StackPanel_GearBox.Children.Count + 1, this);
            gearItem.ReBinding(false);
            StackPanel_GearBox.Children.Add(gearItem);


            // The panel is then cleared and rebuilt by CreateTourges from the motor element's
            // children, or the first engine's rows when it has none, so the rows shown afterwards
            // come from the XML rather than from the item just added.
            StackPanel_GearBox.Children.Clear();
            CreateTourges();
        }

        private void Button_UC_Refresh_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Clearing the flag and the rows lets Load rebuild everything, bindings included,
                // from the current XML.
                loaded = false;
                StackPanel_GearBox.Children.Clear();
                Load();
            }
            catch(Exception ex)
            {
                GLOBAL.Logger_.Warn(ex.Message);
            }
        }

        private void TextBlockMesage_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Clicking the message line clears it.
            TextBlockMesage.Text = "";
        }
    }
}
