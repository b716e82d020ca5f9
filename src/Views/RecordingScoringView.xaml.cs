/*
 * Code-behind that publishes arrow keys from "dB"/"Hz" numeric spin boxes as events tagged
 * "RecordingScoringView". A filtered handler passes matching keys to a dispatcher that chooses a
 * Grid child by key. Each branch clears keyboard focus, publishes a FreqOrGainModel through the
 * resolved event aggregator, and focuses the spin box inside the chosen child.
 */
using BlankApp.Events;
using BlankApp.Models;
using Prism.Events;
using Prism.Ioc;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace BlankApp.Views;

/// <summary>
/// Interaction logic for RecordingScoringView.xaml
/// </summary>
public partial class RecordingScoringView : UserControl
{
    /// <summary>
    /// Resolved from the application container in the constructor; every publish goes through this
    /// instance.
    /// </summary>
    public IEventAggregator Aggregator { get; }

    public RecordingScoringView()
    {
        InitializeComponent();
        //获取注入的Event
        Aggregator = App.DefaultContainer.Resolve<IEventAggregator>();
    }

    private void HandleRadNumericUpDownEvent(object sender, KeyEventArgs e)
    {
        // If any test fails, such as a non-Grid sender or a DataContext that is not a GFQModel,
        // the key passes through unhandled.
        if ((e.Source as RadNumericUpDown)
        is { } radNumeric &&
        !string.IsNullOrEmpty(radNumeric.CustomUnit) &&
        (radNumeric.CustomUnit.Contains("dB") || radNumeric.CustomUnit.Contains("Hz")) &&
        sender is Grid { Children: { } items } &&
        (radNumeric.DataContext as GFQModel) is { } dataContext)
        {
            HandleKeyEvent(e, dataContext, items);
        }

    }

    private void HandleKeyEvent(KeyEventArgs e, GFQModel dataContext, UIElementCollection items)
    {
        switch (e.Key)
        {
            // Child 0 serves vertical keys and child 2 serves horizontal ones, so the Grid needs a
            // third child for Left/Right; other keys are ignored.
            case Key.Up or Key.Down:
                HandleUpDownKeys(e, dataContext, items[0]);
                break;
            case Key.Left or Key.Right:
                HandleLeftRightKeys(e, dataContext, items[2]);
                break;
        }
    }

    private void HandleUpDownKeys(KeyEventArgs e, GFQModel dataContext, UIElement item)
    {
        // Focus is restored only when the child is a Border containing a RadNumericUpDown.
        Keyboard.ClearFocus();
        PublishFreqOrGainEvent(dataContext, e, "RecordingScoringView");

        if (item is Border border && border.Child is RadNumericUpDown radNumeric)
        {
            radNumeric.Focus();
        }
    }

    private void HandleLeftRightKeys(KeyEventArgs e, GFQModel dataContext, UIElement item)
    {
        Keyboard.ClearFocus();
        PublishFreqOrGainEvent(dataContext, e, "RecordingScoringView");

        if (item is Border border && border.Child is RadNumericUpDown radNumeric)
        {
            radNumeric.Focus();
        }
    }

    private void PublishFreqOrGainEvent(GFQModel dataContext, KeyEventArgs e, string moduleName)
    {
        // PEQ_N is one less than Num, for example 5 becomes 4.
        FreqOrGainModel freqOrGain = new()
        {
            PEQ_N = dataContext.Num - 1,
            EventArgs = e,
            ModuleName = moduleName,
        };
        Aggregator.GetEvent<UpdataFreqOrGainEvent>().Publish(freqOrGain);
    }
}
