using BlankApp.Common;
using BlankApp.Events;
using BlankApp.Models;
using Prism.Events;
using Prism.Ioc;
using System.Windows;
using System.Windows.Controls;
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
}
