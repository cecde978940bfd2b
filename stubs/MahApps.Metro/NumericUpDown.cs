// Stand-in for MahApps.Metro's NumericUpDown: a text box holding a number between Minimum and
// Maximum, written and read in Culture, with buttons that step it by Interval.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace MahApps.Metro.Controls
{
    public class NumericUpDown : UserControl
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            nameof(Value), typeof(double?), typeof(NumericUpDown),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged, CoerceValue));

        public static readonly RoutedEvent ValueChangedEvent = EventManager.RegisterRoutedEvent(
            nameof(ValueChanged), RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<double?>), typeof(NumericUpDown));

        public static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.Register(
            nameof(IsReadOnly), typeof(bool), typeof(NumericUpDown),
            new PropertyMetadata(false, (d, e) => ((NumericUpDown)d).ShowReadOnly()));

        private readonly TextBox text = new TextBox { VerticalContentAlignment = VerticalAlignment.Center };
        private readonly RepeatButton up = new RepeatButton { Content = "+", Width = 18 };
        private readonly RepeatButton down = new RepeatButton { Content = "-", Width = 18 };
        private CultureInfo culture = CultureInfo.CurrentCulture;

        public NumericUpDown()
        {
            DockPanel.SetDock(up, Dock.Right);
            DockPanel.SetDock(down, Dock.Right);
            var panel = new DockPanel();
            panel.Children.Add(up);
            panel.Children.Add(down);
            panel.Children.Add(text);
            Content = panel;
            up.Click += (s, e) => Step(Interval);
            down.Click += (s, e) => Step(-Interval);
            text.LostKeyboardFocus += (s, e) => ReadText();
            text.KeyDown += (s, e) => { if (e.Key == Key.Enter) ReadText(); };
        }

        public event RoutedPropertyChangedEventHandler<double?> ValueChanged
        {
            add { AddHandler(ValueChangedEvent, value); }
            remove { RemoveHandler(ValueChangedEvent, value); }
        }

        public double? Value
        {
            get { return (double?)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// Minimum, Maximum, Interval and Culture are plain properties in this stub, unlike
        /// MahApps, where they are dependency properties: here they can't be bound or styled, and
        /// changing Minimum or Maximum leaves an out-of-range Value unclamped until Value is set
        /// again.
        /// </summary>
        public double Minimum { get; set; } = double.MinValue;

        public double Maximum { get; set; } = double.MaxValue;

        public double Interval { get; set; } = 1;

        [System.ComponentModel.TypeConverter(typeof(CultureInfoIetfLanguageTagConverter))]
        public CultureInfo Culture
        {
            get { return culture; }
            set { culture = value ?? CultureInfo.CurrentCulture; ShowValue(); }
        }

        public bool IsReadOnly
        {
            get { return (bool)GetValue(IsReadOnlyProperty); }
            set { SetValue(IsReadOnlyProperty, value); }
        }

        private static object CoerceValue(DependencyObject d, object value)
        {
            var box = (NumericUpDown)d;
            if (value is double number)
                return Math.Max(box.Minimum, Math.Min(box.Maximum, number));
            return value;
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var box = (NumericUpDown)d;
            box.ShowValue();
            box.RaiseEvent(new RoutedPropertyChangedEventArgs<double?>((double?)e.OldValue, (double?)e.NewValue, ValueChangedEvent));
        }

        private void Step(double by)
        {
            if (!IsReadOnly)
                Value = (Value ?? 0) + by;
        }

        private void ReadText()
        {
            if (IsReadOnly)
                return;
            if (text.Text.Trim() == "")
                Value = null;
            else if (double.TryParse(text.Text, NumberStyles.Float, culture, out double number))
                Value = number;
            ShowValue();
        }

        private void ShowValue()
        {
            text.Text = Value.HasValue ? Value.Value.ToString(culture) : "";
        }

        private void ShowReadOnly()
        {
            text.IsReadOnly = IsReadOnly;
            up.IsEnabled = down.IsEnabled = !IsReadOnly;
        }
    }
}
