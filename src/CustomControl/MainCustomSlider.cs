/*
 * Shows two meter levels as a pair of stacked progress bars. LeftValue and RightValue are
 * dependency properties whose change callbacks copy each new value into their bar, so bindings
 * drive the bars without touching them directly.
 */
using System.Windows;
using System.Windows.Controls;

namespace BlankApp.CustomControl
{
    /// <summary>
    /// The level meter of an output page: a left and a right bar from Minimum to Maximum dB.
    /// </summary>
    public class MainCustomSlider : StackPanel
    {
        /// <summary>
        /// The default of -85 equals the bar's Minimum, so an unset meter shows empty, and values
        /// outside -85 to 0 are clamped by the ProgressBar.
        /// </summary>
        public static readonly DependencyProperty LeftValueProperty = DependencyProperty.Register(
            nameof(LeftValue), typeof(double), typeof(MainCustomSlider), new PropertyMetadata(-85.0, (d, e) => ((MainCustomSlider)d).left.Value = (double)e.NewValue));

        public static readonly DependencyProperty RightValueProperty = DependencyProperty.Register(
            nameof(RightValue), typeof(double), typeof(MainCustomSlider), new PropertyMetadata(-85.0, (d, e) => ((MainCustomSlider)d).right.Value = (double)e.NewValue));

        private readonly ProgressBar left = new ProgressBar { Minimum = -85, Maximum = 0, Height = 8, Value = -85 };
        /// <summary>
        /// The 2-pixel top margin keeps the right bar apart from the left one.
        /// </summary>
        private readonly ProgressBar right = new ProgressBar { Minimum = -85, Maximum = 0, Height = 8, Value = -85, Margin = new Thickness(0, 2, 0, 0) };

        public MainCustomSlider()
        {
            // The left bar is added first, so it sits on top.
            Children.Add(left);
            Children.Add(right);
        }

        public double LeftValue
        {
            get => (double)GetValue(LeftValueProperty);
            set => SetValue(LeftValueProperty, value);
        }

        public double RightValue
        {
            get => (double)GetValue(RightValueProperty);
            set => SetValue(RightValueProperty, value);
        }
    }
}
