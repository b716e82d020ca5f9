/*
 * Routes arrow keys pressed in a band's dB or Hz field to subscribers of UpdataFreqOrGainEvent,
 * then returns focus to a field of that band. HandleRadNumericUpDownEvent filters the source and
 * reads its GFQModel. HandleKeyEvent chooses which child of the band's Grid to refocus by key.
 * Both key handlers clear focus, publish through the shared Aggregator and refocus. Keys from a
 * field with no GFQModel data context are ignored.
 */
using BlankApp.Common;
using BlankApp.Events;
using BlankApp.Models;
using BlankApp.ViewModels;
using Prism.Events;
using Prism.Ioc;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls;
using Telerik.Windows.DragDrop;
using Prism.Events;
namespace BlankApp.Views
{
    /// <summary>
    /// Interaction logic for EffectView.xaml
    /// </summary>
    public partial class EffectView
    {
        public EffectView()
        {
            InitializeComponent();
            // The aggregator comes from the application's container, so that container must be
            // built before this view is created.
            Aggregator = App.DefaultContainer.Resolve<IEventAggregator>();
        }
        public IEventAggregator Aggregator { get; }

        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListBox listBox = (ListBox)sender;
            // Keeps the newly selected item in view; a cleared selection adds none.
            if (e.AddedItems.Count > 0)
                listBox.ScrollIntoView(e.AddedItems[0]);
        }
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
                        // The band comes from the bound model rather than from the control, so
                        // field order and TabIndex play no part here.
                        if (source.DataContext is not GFQModel dataContext) { return; }
                        HandleKeyEvent(e, dataContext, items);
                    }
                }
            }
        }

        private void HandleKeyEvent(KeyEventArgs e, GFQModel dataContext, UIElementCollection items)
        {
            // Up and Down target the Grid's first child and Left and Right its third, so a Grid
            // needs at least three children for Left or Right. No other key is acted on.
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
            // Focus is cleared before publishing and restored afterwards, and only if the chosen
            // child is a Border wrapping a RadNumericUpDown.
            Keyboard.ClearFocus();
            PublishFreqOrGainEvent(dataContext, e, nameof(EffectView));
            if (item is Border border && border.Child is RadNumericUpDown radNumeric)
            {
                radNumeric.Focus();
            }
        }

        private void HandleLeftRightKeys(KeyEventArgs e, GFQModel dataContext, UIElement item)
        {
            Keyboard.ClearFocus();
            PublishFreqOrGainEvent(dataContext, e, nameof(EffectView));
            if (item is Border border && border.Child is RadNumericUpDown radNumeric)
            {
                radNumeric.Focus();
            }
        }

        private void PublishFreqOrGainEvent(GFQModel dataContext, KeyEventArgs e, string moduleName)
        {
            // Num is one-based while PEQ_N is zero-based: a model with Num 3 publishes PEQ_N 2.
            var eventModel = new FreqOrGainModel
            {
                PEQ_N = dataContext.Num - 1,
                EventArgs = e,
                ModuleName = moduleName,
            };
            Aggregator.GetEvent<UpdataFreqOrGainEvent>().Publish(eventModel);

        }
    }
}
