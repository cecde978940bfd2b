/*
 * Edits a color stored in an XML attribute or element text as space-separated numbers, on top of
 * the COLOR_DIALOG base. The constructor stores the binding and runs Read, which parses the text
 * into HR, HG, HB and HA or passes a single token to the preset loader, then derives R, G, B and
 * refreshes the panel. Every assignment to an H component goes through its overridden setter,
 * which calls Set to rebuild the text and write it back when saveTag is on. A preset delivered
 * through TakeColor is copied in the same way.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using MODManager_v3.UserControls.MANAGER_ELEMENTS;

namespace MODManager_v3.UserControls.ELEMENTS
{
    class ColorDialogInterface : COLOR_DIALOG
    {
        /// <summary>
        /// Element whose attribute or text holds the color; it is left null when the constructor
        /// returns early.
        /// </summary>
        private XElement XElementBinding { get; set; }
        /// <summary>
        /// Separate element that carries the title attribute read by SetTitle.
        /// </summary>
        private XElement TagXElement { get; set; }
        private TYPE.BindingType BindingType { get; set; } = TYPE.BindingType.Attribute;
        /// <summary>
        /// Attribute name used for both reading and writing, but only when BindingType is
        /// Attribute.
        /// </summary>
        private string AttribytName { get; set; } = "";
        public enum ColorType { NameColor, DataColor }

        public ColorDialogInterface(XElement xe, XElement tagxElement, TYPE.BindingType bindingType, string attribytName)
        {
            try
            {
                // A null element skips binding, reading and the title, so the dialog keeps its
                // base defaults.
                if (xe == null) { return; }

                XElementBinding = xe;
                BindingType     = bindingType;
                AttribytName    = attribytName;
                TagXElement     = tagxElement;

                Read();
                SetTitle();
            }
            catch (Exception e) { GLOBAL.Logger_.Error(e.Message); }
        }


        private void SetTitle()
        {
            try
            {
                // A missing title attribute or a null TagXElement throws here and is only traced,
                // leaving the title text unchanged.
                TextBlock_Title.Text = MoreEditManager.GetTitle(TagXElement.Attribute("title").Value);
            }
            catch (Exception e) { SHARED_FUNCTIONS.TraceMessage(e.Message, "SetTitle"); }
        }

        private void Read()
        {
            try
            {
                DefoultColorClass_DefoultColorClass.TakeColor += DefoultColorClass_TakeColor;
                
                string readValue = "";

                // A missing attribute throws here; the catch logs it and skips parsing and the
                // panel refresh.
                if (BindingType == TYPE.BindingType.Attribute)
                    readValue = XElementBinding.Attribute(AttribytName).Value.Trim();
                else
                    readValue = XElementBinding.Value.Trim();

                string[] data = readValue.Split(' ');


                if (data.Count() == 1)
                {
                    // A single token is treated as a preset name; the returned flag is not acted
                    // on.
                    if (DefoultColorClass_DefoultColorClass.RunLoadDefoult(readValue.Trim()))
                    {
                    }
                }
                else if (data.Count() == 3)
                {
                    // Invariant culture reads the dot as the decimal separator on any system
                    // locale, matching the dots Set writes; each assignment also triggers Set.
                    HR = Convert.ToDouble(data[0], CultureInfo.InvariantCulture);
                    HG = Convert.ToDouble(data[1], CultureInfo.InvariantCulture);
                    HB = Convert.ToDouble(data[2], CultureInfo.InvariantCulture);
                }
                else if (data.Count() == 4)
                {
                    HR = Convert.ToDouble(data[0], CultureInfo.InvariantCulture);
                    HG = Convert.ToDouble(data[1], CultureInfo.InvariantCulture);
                    HB = Convert.ToDouble(data[2], CultureInfo.InvariantCulture);
                    HA = Convert.ToDouble(data[3], CultureInfo.InvariantCulture);
                    // The slider shows alpha divided by 0.0039215 and rounded to four places: HA
                    // 0.5 gives 127.5022.
                    Slider_Intensity.Value = Math.Round((HA / 0.0039215),4);
                }

                HDR_ToRGB();
                PanelResult();
            }
            catch(Exception e)  { GLOBAL.Logger_.Error(e.Message); }
        }

        /// <summary>
        /// Copies a preset in: RGBColor into R, G, B and the first four HDColor entries into the H
        /// components; a shorter HDColor throws and is logged, keeping the components already
        /// assigned.
        /// </summary>
        private void DefoultColorClass_TakeColor(DefoultColorClass.TakeColorEventArgs arg)
        {
            try
            {
                DefoultGameColor defoultGameColor = arg.DefoultGameColor;

                R = defoultGameColor.RGBColor[0];
                G = defoultGameColor.RGBColor[1];
                B = defoultGameColor.RGBColor[2];

                HR = defoultGameColor.HDColor[0];
                HG = defoultGameColor.HDColor[1];
                HB = defoultGameColor.HDColor[2];
                HA = defoultGameColor.HDColor[3];
                PanelResult();
            }
            catch (Exception e) { GLOBAL.Logger_.Error(e.Message); }
        }

        private void Set()
        {
            try
            {
                // Values equal to 1 get a fixed form, "1.0000" for colors and "1" for alpha; the
                // rest use current-culture ToString, whose comma becomes a dot below. Example: HR
                // 0.5, HG 1, HB 0, HA 1 under a comma locale gives "0,5 1.0000 0 1", saved as "0.5
                // 1.0000 0 1".
                string hr = HR.ToString();
                if (HR == 1)
                    hr = "1.0000";

                string hg = HG.ToString();
                if (HG == 1)
                    hg = "1.0000";

                string hb = HB.ToString();
                if (HB == 1)
                    hb = "1.0000";

                string ha = HA.ToString();
                if (HA == 1)
                    ha = "1";

                string _value = $"{hr} {hg} {hb} {ha}";
                string saveValue = _value.Replace(',', '.');

                // With a preset selected, its name is saved instead of the numbers; an empty name
                // falls back to the numeric text.
                if (DefoultColorClass_DefoultColorClass.SelectedStandartColor)
                {
                    saveValue = DefoultColorClass_DefoultColorClass.GetNameDefoultGameColor();

                    if (saveValue == "")
                        saveValue = _value.Replace(',', '.');
                }

                // Nothing reaches the XML unless saveTag is set; a missing attribute throws here
                // and is logged.
                if (saveTag)
                {

                    if (BindingType == TYPE.BindingType.Attribute)
                        XElementBinding.Attribute(AttribytName).Value = saveValue;
                    else
                        XElementBinding.Value = saveValue;
                }
            }
            catch (Exception e) { GLOBAL.Logger_.Error(e.Message); }
        }


        #region Set
        /// <summary>
        /// Each H property keeps its value in its NumericUpDown and reads back the nullable Value;
        /// every set rewrites the bound XML through Set, so Read and TakeColor write once per
        /// component.
        /// </summary>
        public override double HR
        {
            get
            {
                return NumericUpDown_HR.Value.Value;
            }

            set
            {
                NumericUpDown_HR.Value = value;
                Set();
            }
        }

        public override double HG
        {
            get
            {
                return NumericUpDown_HG.Value.Value;
            }

            set
            {
                NumericUpDown_HG.Value = value;
                Set();
            }
        }

        public override double HB
        {
            get
            {
                return NumericUpDown_HB.Value.Value;
            }

            set
            {
                NumericUpDown_HB.Value = value;
                Set();
            }
        }

        public override double HA
        {
            get
            {
                return NumericUpDown_HA.Value.Value;
            }

            set
            {
                NumericUpDown_HA.Value = value;
                Set();
            }
        }

        public override void HDR_ToRGB()
        {
            try
            {
                // Each H value is divided by 0.0039215 and rounded: HR 0.5 gives 127.5022, so R
                // becomes 128, and HR 1 gives 255.
                R = Math.Round((HR / 0.0039215));
                G = Math.Round((HG / 0.0039215));
                B = Math.Round((HB / 0.0039215));
                Set();
            }
            catch (Exception e) { SHARED_FUNCTIONS.TraceMessage(e.Message, "HDR_ToRGB"); }
        }


        #endregion
    }
}
