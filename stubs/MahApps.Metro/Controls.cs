// Stand-in for MahApps.Metro 1.x (not served here): only the controls and members MODManager_v3
// uses, each doing its plain work with the standard WPF controls.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://metro.mahapps.com/winfx/xaml/controls", "MahApps.Metro.Controls")]
[assembly: XmlnsDefinition("http://metro.mahapps.com/winfx/xaml/controls", "MahApps.Metro.Controls.Dialogs")]

namespace MahApps.Metro.Controls
{
    /// <summary>The window the dialogs of DialogManager are shown over.</summary>
    public class MetroWindow : Window
    {
    }

    public class MetroTabItem : TabItem
    {
    }

    /// <summary>An on/off switch.</summary>
    public class ToggleSwitchButton : ToggleButton
    {
        public ToggleSwitchButton()
        {
            MinWidth = 40;
            Checked += (s, e) => Content = "On";
            Unchecked += (s, e) => Content = "Off";
            Content = "Off";
        }
    }

    /// <summary>An on/off switch with its header beside it.</summary>
    public class ToggleSwitch : CheckBox
    {
        public object Header
        {
            get { return Content; }
            set { Content = value; }
        }
    }

    /// <summary>Shows that work goes on while IsActive is set.</summary>
    public class ProgressRing : ProgressBar
    {
        public static readonly DependencyProperty IsActiveProperty = DependencyProperty.Register(
            nameof(IsActive), typeof(bool), typeof(ProgressRing),
            new PropertyMetadata(true, (d, e) => ((ProgressRing)d).IsIndeterminate = (bool)e.NewValue));

        public ProgressRing()
        {
            IsIndeterminate = IsActive;
            MinWidth = MinHeight = 8;
        }

        public bool IsActive
        {
            get { return (bool)GetValue(IsActiveProperty); }
            set { SetValue(IsActiveProperty, value); }
        }
    }
}
