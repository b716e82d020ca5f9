// Stand-in for Telerik UI for WPF (not served here): RadNumericUpDown, written from the program's calls.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Telerik.Windows.Controls
{
    /// <summary>
    /// A numeric box: a text box showing <see cref="RangeBase.Value"/> with <see cref="NumberDecimalDigits"/>
    /// decimals followed by <see cref="CustomUnit"/>, and up/down buttons stepping by
    /// <see cref="RangeBase.SmallChange"/>. Value, Minimum, Maximum, SmallChange, ValueChanged and the
    /// clamping of Value into Minimum..Maximum come from RangeBase (Value binds TwoWay by default).
    /// Typed text becomes the value on Enter or when the box loses keyboard focus.
    /// </summary>
    [TemplatePart(Name = TextBoxPartName, Type = typeof(TextBox))]
    [TemplatePart(Name = UpButtonPartName, Type = typeof(ButtonBase))]
    [TemplatePart(Name = DownButtonPartName, Type = typeof(ButtonBase))]
    public class RadNumericUpDown : RangeBase
    {
        private const string TextBoxPartName = "PART_TextBox";
        private const string UpButtonPartName = "PART_UpButton";
        private const string DownButtonPartName = "PART_DownButton";

        /// <summary>Identifies <see cref="NumberDecimalDigits"/>.</summary>
        public static readonly DependencyProperty NumberDecimalDigitsProperty = DependencyProperty.Register(
            nameof(NumberDecimalDigits), typeof(int), typeof(RadNumericUpDown), new PropertyMetadata(0, OnDisplayChanged));

        /// <summary>Identifies <see cref="CustomUnit"/>.</summary>
        public static readonly DependencyProperty CustomUnitProperty = DependencyProperty.Register(
            nameof(CustomUnit), typeof(string), typeof(RadNumericUpDown), new PropertyMetadata(null, OnDisplayChanged));

        private TextBox _textBox;
        private ButtonBase _upButton;
        private ButtonBase _downButton;

        static RadNumericUpDown()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RadNumericUpDown), new FrameworkPropertyMetadata(typeof(RadNumericUpDown)));
            // RangeBase's own range is 0..1; a numeric box is unbounded until the view sets its range.
            MinimumProperty.OverrideMetadata(typeof(RadNumericUpDown), new FrameworkPropertyMetadata(double.MinValue));
            MaximumProperty.OverrideMetadata(typeof(RadNumericUpDown), new FrameworkPropertyMetadata(double.MaxValue));
            SmallChangeProperty.OverrideMetadata(typeof(RadNumericUpDown), new FrameworkPropertyMetadata(1.0));
            // Tab goes straight to the inner text box.
            IsTabStopProperty.OverrideMetadata(typeof(RadNumericUpDown), new FrameworkPropertyMetadata(false));
        }

        /// <summary>How many decimals the box shows.</summary>
        public int NumberDecimalDigits
        {
            get => (int)GetValue(NumberDecimalDigitsProperty);
            set => SetValue(NumberDecimalDigitsProperty, value);
        }

        /// <summary>The unit shown after the number, e.g. "dB" or "Hz".</summary>
        public string CustomUnit
        {
            get => (string)GetValue(CustomUnitProperty);
            set => SetValue(CustomUnitProperty, value);
        }

        /// <summary>Takes the text box and the two buttons from the template.</summary>
        public override void OnApplyTemplate()
        {
            if (_textBox != null)
                _textBox.LostKeyboardFocus -= TextBox_LostKeyboardFocus;
            if (_upButton != null)
                _upButton.Click -= UpButton_Click;
            if (_downButton != null)
                _downButton.Click -= DownButton_Click;

            base.OnApplyTemplate();

            _textBox = GetTemplateChild(TextBoxPartName) as TextBox;
            _upButton = GetTemplateChild(UpButtonPartName) as ButtonBase;
            _downButton = GetTemplateChild(DownButtonPartName) as ButtonBase;

            if (_textBox != null)
                _textBox.LostKeyboardFocus += TextBox_LostKeyboardFocus;
            if (_upButton != null)
                _upButton.Click += UpButton_Click;
            if (_downButton != null)
                _downButton.Click += DownButton_Click;
            UpdateText();
        }

        /// <summary>Shows the new value, then raises ValueChanged.</summary>
        protected override void OnValueChanged(double oldValue, double newValue)
        {
            UpdateText();
            base.OnValueChanged(oldValue, newValue);
        }

        /// <summary>Focus given to the control itself (e.g. by Focus()) moves into the text box.</summary>
        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);
            if (e.NewFocus == this && _textBox != null)
            {
                _textBox.Focus();
                _textBox.SelectAll();
            }
        }

        /// <summary>
        /// Enter takes the typed text; Up and Down step the value. A key already handled on the way
        /// down (e.g. by a parent's PreviewKeyDown) is left alone.
        /// </summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);
            if (e.Handled)
                return;
            switch (e.Key)
            {
                case Key.Enter:
                    CommitText();
                    e.Handled = true;
                    break;
                case Key.Up:
                    Step(1);
                    e.Handled = true;
                    break;
                case Key.Down:
                    Step(-1);
                    e.Handled = true;
                    break;
            }
        }

        private static void OnDisplayChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((RadNumericUpDown)d).UpdateText();
        }

        private void TextBox_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            CommitText();
        }

        private void UpButton_Click(object sender, RoutedEventArgs e)
        {
            Step(1);
        }

        private void DownButton_Click(object sender, RoutedEventArgs e)
        {
            Step(-1);
        }

        /// <summary>Takes any typed text, then moves the value by SmallChange in the given direction.</summary>
        private void Step(int direction)
        {
            CommitText();
            // Rounding drops binary drift (0.1 + 0.2), far below any shown decimal.
            SetCurrentValue(ValueProperty, Math.Round(Value + direction * SmallChange, 10));
        }

        /// <summary>The value as shown: NumberDecimalDigits decimals, then the unit if any.</summary>
        private string FormatValue()
        {
            string number = Value.ToString("F" + Math.Max(0, NumberDecimalDigits), CultureInfo.CurrentCulture);
            return string.IsNullOrEmpty(CustomUnit) ? number : number + " " + CustomUnit;
        }

        private void UpdateText()
        {
            if (_textBox != null)
                _textBox.Text = FormatValue();
        }

        /// <summary>
        /// Parses the text box (a trailing unit is allowed) into Value, which RangeBase clamps. Text
        /// left as shown is not parsed, so a value with more decimals than shown is kept; text that
        /// is not a number is replaced by the current value.
        /// </summary>
        private void CommitText()
        {
            if (_textBox == null)
                return;
            string text = _textBox.Text.Trim();
            if (text == FormatValue())
                return;

            string unit = CustomUnit;
            if (!string.IsNullOrEmpty(unit) && text.EndsWith(unit, StringComparison.OrdinalIgnoreCase))
                text = text.Substring(0, text.Length - unit.Length).Trim();

            if ((double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out double number)
                    || double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                && double.IsFinite(number))
            {
                SetCurrentValue(ValueProperty, number);
            }
            // Shows the clamped value, or restores the old one after unparsable text.
            UpdateText();
        }
    }
}
