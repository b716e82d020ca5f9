using BlankApp.Common;
using BlankApp.Events;
using BlankApp.Models;
using Prism.Events;
using Prism.Ioc;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace BlankApp.Views
{
    /// <summary>
    /// Interaction logic for MainView.xaml
    /// </summary>
    public partial class MainView
    {
        public MainView()
        {
            InitializeComponent();
            // Resolved from the application container because XAML builds the view through its
            // parameterless constructor.
            Aggregator = App.DefaultContainer.Resolve<IEventAggregator>();
        }

        public IEventAggregator Aggregator { get; }

       /// <summary>
       /// Scrolls the newly selected row into view.
       /// </summary>
       private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListBox listBox = (ListBox)sender;
            // A cleared selection adds none.
            if (e.AddedItems.Count > 0)
                listBox.ScrollIntoView(e.AddedItems[0]);
        }
        /// <summary>
        /// Acts only for a RadNumericUpDown whose unit contains "dB" or "Hz" inside a row Grid;
        /// every other key passes through unhandled.
        /// </summary>
        private void HandleRadNumericUpDownEvent(object sender, KeyEventArgs e)
        {
            var source = e.Source as RadNumericUpDown;
            if (source is not null && !string.IsNullOrEmpty(source.CustomUnit))
            {
                if (source.CustomUnit.Contains("dB") || source.CustomUnit.Contains("Hz"))
                {
                    if (sender is Grid grid)
                    {
                        var items = grid.Children;
                        // Rows not bound to a GFQModel are skipped, since the band number comes
                        // from it.
                        if (source.DataContext is not GFQModel dataContext) { return; }
                        HandleKeyEvent(e, dataContext, items);
                    }
                }
            }
        }

        /// <summary>
        /// Child indexes follow the row Grid's declared order: 0 for Up/Down, 2 for Left/Right.
        /// </summary>
        private void HandleKeyEvent(KeyEventArgs e, GFQModel dataContext, UIElementCollection items)
        {
            switch (e.Key)
            {
                case Key.Up:
                case Key.Down:

                    HandleUpDownKeys(e, dataContext, items[0]);
                    break;

                case Key.Left:
                case Key.Right:
                    HandleLeftRightKeys(e, dataContext, items[2]);
                    break;
            }
        }

        private void HandleUpDownKeys(KeyEventArgs e, GFQModel dataContext, UIElement item)
        {
            // Subscribers run with no control focused, and focus is restored only after
            // publishing.
            Keyboard.ClearFocus();
            PublishFreqOrGainEvent(dataContext, e, nameof(MainView));
            if (item is Border border && border.Child is RadNumericUpDown radNumeric)
            {
                radNumeric.Focus();
            }
        }

        private void HandleLeftRightKeys(KeyEventArgs e, GFQModel dataContext, UIElement item)
        {
            Keyboard.ClearFocus();
            PublishFreqOrGainEvent(dataContext, e, nameof(MainView));
            if (item is Border border && border.Child is RadNumericUpDown radNumeric)
            {
                radNumeric.Focus();
            }
        }

        /// <summary>
        /// Num is 1-based and PEQ_N is 0-based, so row Num 1 goes out as PEQ_N 0.
        /// </summary>
        private void PublishFreqOrGainEvent(GFQModel dataContext, KeyEventArgs e, string moduleName)
        {
            var eventModel = new FreqOrGainModel
            {
                PEQ_N = dataContext.Num - 1,
                EventArgs = e,
                ModuleName = moduleName
            };
            Aggregator.GetEvent<UpdataFreqOrGainEvent>().Publish(eventModel);
        }
    }

    /// <summary>
    /// True (or Visible, for a Visibility target) when the bound value's text equals the
    /// ConverterParameter, e.g. a radio button checked while OutPutStereoSync is 1. Back, a checked
    /// button gives the parameter in the source's type; an unchecked one leaves the source.
    /// </summary>
    public class ValueEqualsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool equal = string.Equals(value?.ToString(), parameter?.ToString(), StringComparison.OrdinalIgnoreCase);
            if (targetType == typeof(Visibility))
            {
                return equal ? Visibility.Visible : Visibility.Collapsed;
            }
            return equal;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is true ? System.Convert.ChangeType(parameter, targetType, CultureInfo.InvariantCulture) : Binding.DoNothing;
        }
    }

    /// <summary>
    /// Shows a raw delay (0.1 ms steps, as the device and the EQ import count it) in the delay
    /// unit of NLogConfig: ms, or the distance sound travels in that time, m (0.34 m per ms) or
    /// ft (1.1152 ft per ms).
    /// </summary>
    public class DelayConverter : IValueConverter
    {
        private static double PerMillisecond => NLogConfig.DelayUnit switch { "m" => 0.34, "ft" => 1.1152, _ => 1 };

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return System.Convert.ToDouble(value) / 10 * PerMillisecond;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (ushort)Math.Round((double)value / PerMillisecond * 10);
        }
    }
}
