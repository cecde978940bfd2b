/*
 * Connects one XElement's text, or one of its attributes, to a WPF control through two-way data
 * binding. The constructor fixes the element, whether its text or a named attribute is used, and
 * that attribute's name; a Binding overload then points a NumericUpDown's Value or a CheckBox's
 * IsChecked at the matching property here. Reads parse the stored text into a double or bool,
 * while writes format the value back into the XML and raise PropertyChanged.
 */
using MahApps.Metro.Controls;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Xml.Linq;
using static MODManager_v3.TYPE;

namespace MODManager_v3
{
  /// <summary>
  ///  Klasse um String auf der Ansicht zu binden
  /// </summary>
  //---------------------------------------------------------------
  public class BINDINGS_del : INotifyPropertyChanged
  //---------------------------------------------------------------
  {
    #region ATTRIBUTE 

    /// <summary>
    /// bestimmt die Bindung vom XML-Attribut
    /// </summary>
    private string AttributName { get; set; } = "";

    #endregion ATTRIBUTE 


    #region CONSTRUCTORS UND DESTRUCTOR

    /// <summary>
    /// Unless BindingType_ is Value, AttributName_ must name an attribute that exists on xElement_,
    /// because Attribute returns null for a missing one and reading or writing its Value then
    /// throws.
    /// </summary>
    public BINDINGS_del(XElement xElement_, BindingType BindingType_, string AttributName_)
    {
      BindXElement = xElement_;
      BindingType = BindingType_;
      AttributName = AttributName_;
    }

    #endregion CONSTRUCTORS UND DESTRUCTOR

    #region METHODEN

    private XElement BindXElement { get; set; }
    private BindingType BindingType { get; set; }

    public void Binding(NumericUpDown numericUpDown)
    {
      // The path string must equal the property name exactly, and TwoWay makes each edit in the
      // control call the setter, which writes straight into the XML.
      Binding binding = new() { Source = this, Path = new PropertyPath("Bind_NumericUpDown"), Mode = BindingMode.TwoWay };
      numericUpDown.SetBinding(NumericUpDown.ValueProperty, binding);
    }

    public void Binding(CheckBox checkBox)
    {
      Binding binding = new() { Source = this, Path = new PropertyPath("Bind_CheckBox"), Mode = BindingMode.TwoWay };
      checkBox.SetBinding(ToggleButton.IsCheckedProperty, binding);
    }

    /// <summary>
    /// MahApps.Metro.Controls.NumericUpDown.Value
    /// </summary>
    /// <value>die double Zahl zwischen -inf und +inf</value>
    public double Bind_NumericUpDown
    {
      // Text that is not a number throws a FormatException to the binding.
      get
      {
        // The game's files write numbers with a dot, whatever the culture; the setter does the same.
        if(BindingType == BindingType.Value)
          return Convert.ToDouble(BindXElement.Value, CultureInfo.InvariantCulture);
        else
          return Convert.ToDouble(BindXElement.Attribute(AttributName).Value, CultureInfo.InvariantCulture);
      }

      set
      {
        if(BindingType == BindingType.Value)
          BindXElement.Value = value.ToString(CultureInfo.InvariantCulture);
        else
          BindXElement.Attribute(AttributName).Value = value.ToString(CultureInfo.InvariantCulture);

        // Raising the event lets every other control bound to this object refresh too.
        OnPropetryChanged(new PropertyChangedEventArgs("Bind_NumericUpDown"));
      }
    }

    /// <summary>
    /// CheckBox.IsChecked
    /// </summary>
    /// <value>boolischer Wert</value>
    public bool Bind_CheckBox
    {
      get
      {
        // Convert.ToBoolean accepts "true" or "false" in any letter case and throws on other text.
        if(BindingType == BindingType.Value)
          return Convert.ToBoolean(BindXElement.Value);
        else
          return Convert.ToBoolean(BindXElement.Attribute(AttributName).Value);
      }

      set
      {
        // bool.ToString gives "True" or "False", so lowering stores "true" or "false".
        if(BindingType == BindingType.Value)
          BindXElement.Value = value.ToString().ToLower();
        else
          BindXElement.Attribute(AttributName).Value = value.ToString().ToLower();

        OnPropetryChanged(new PropertyChangedEventArgs("Bind_CheckBox"));
      }
    }

    public event PropertyChangedEventHandler PropertyChanged;

    public void OnPropetryChanged(PropertyChangedEventArgs e)
    {
      // The null check skips the call when no binding has subscribed yet.
      PropertyChanged?.Invoke(this, e);
    }

    #endregion METHODEN
  }
}
