/*
 * Turns arrow keys pressed in a band's dB or Hz field into a published UpdataFreqOrGainEvent, then
 * puts keyboard focus back on a field of that band. HandleRadNumericUpDownEvent filters the source
 * field. HandleKeyEvent picks which child of the band's Grid to refocus by key. Both key handlers
 * clear focus, publish through the shared Aggregator and refocus. The band number sent is the
 * field's TabIndex, so each field's TabIndex must equal its band's index.
 */
using BlankApp.Common;
using BlankApp.Events;
using BlankApp.Models;
using Prism.Events;
using Prism.Ioc;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls;
using Telerik.Windows.DragDrop;

namespace BlankApp.Views
{
    /// <summary>
    /// Interaction logic for DSEEView.xaml
    /// </summary>
    public partial class DSEEView
    {
        public DSEEView()
        {
            InitializeComponent();
            // The aggregator comes from the application's container, so that container must be
            // built before this view is created.
            Aggregator = App.DefaultContainer.Resolve<IEventAggregator>();
        }

        public IEventAggregator Aggregator { get; }

        /// <summary>
        /// Wired on each band's Grid; only a call with a Grid as sender acts.
        /// Keys from anything but a RadNumericUpDown whose unit contains "dB" or "Hz" pass through
        /// untouched.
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
                        var TabIndex = source.TabIndex;
                        HandleKeyEvent(e, TabIndex, items);
                    }
                }
            }
        }

        private void HandleKeyEvent(KeyEventArgs e, int TabIndex, UIElementCollection items)
        {
            // Up and Down refocus the Grid's first child and Left and Right its third, so a Grid
            // needs at least three children for Left or Right. No other key is acted on.
            switch (e.Key)
            {
                case Key.Up:
                case Key.Down:

                    HandleUpDownKeys(e, TabIndex, items[0]);
                    break;

                case Key.Left:
                case Key.Right:
                    HandleLeftRightKeys(e, TabIndex, items[2]);
                    break;
            }
        }

        private void HandleUpDownKeys(KeyEventArgs e, int TabIndex, UIElement item)
        {
            // Focus is dropped before publishing and set afterwards, so subscribers run while no
            // field holds keyboard focus. Refocus happens only if the chosen child is a Border
            // wrapping a RadNumericUpDown.
            Keyboard.ClearFocus();
            PublishFreqOrGainEvent(TabIndex, e, nameof(DSEEView));
            if (item is Border border && border.Child is RadNumericUpDown radNumeric)
            {
                radNumeric.Focus();
            }
        }

        private void HandleLeftRightKeys(KeyEventArgs e, int TabIndex, UIElement item)
        {
            Keyboard.ClearFocus();
            PublishFreqOrGainEvent(TabIndex, e, nameof(DSEEView));
            if (item is Border border && border.Child is RadNumericUpDown radNumeric)
            {
                radNumeric.Focus();
            }
        }

        private void PublishFreqOrGainEvent(int TabIndex, KeyEventArgs e, string moduleName)
        {
            // The key event args travel with the model so subscribers can tell which arrow was
            // pressed.
            var eventModel = new FreqOrGainModel
            {
                PEQ_N = TabIndex,
                EventArgs = e,
                ModuleName = moduleName,
            };
            Aggregator.GetEvent<UpdataFreqOrGainEvent>().Publish(eventModel);
        }
    }
}
