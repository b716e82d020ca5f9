// Stand-in for MaterialDesignThemes (not served here): Snackbar, written from the program's calls.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace MaterialDesignThemes.Wpf
{
    /// <summary>
    /// Shows the messages of its <see cref="MessageQueue"/> one at a time, each for about three
    /// seconds, in a dark bar at the bottom of its area. Hidden while there is nothing to show.
    /// The look is the template in Themes/Generic.xaml (parts PART_Bar and PART_Message).
    /// </summary>
    public class Snackbar : Control
    {
        /// <summary>The queue whose messages are shown.</summary>
        public static readonly DependencyProperty MessageQueueProperty = DependencyProperty.Register(
            nameof(MessageQueue), typeof(SnackbarMessageQueue), typeof(Snackbar),
            new PropertyMetadata(null, OnMessageQueueChanged));

        private static readonly TimeSpan ShowTime = TimeSpan.FromSeconds(3);

        private readonly DispatcherTimer timer;
        private FrameworkElement bar;
        private ContentPresenter message;
        private object current;

        static Snackbar()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Snackbar), new FrameworkPropertyMetadata(typeof(Snackbar)));
        }

        /// <summary>Creates a Snackbar with no queue.</summary>
        public Snackbar()
        {
            timer = new DispatcherTimer { Interval = ShowTime };
            timer.Tick += (s, e) =>
            {
                timer.Stop();
                ShowNext();
            };
        }

        /// <summary>The queue whose messages are shown.</summary>
        public SnackbarMessageQueue MessageQueue
        {
            get { return (SnackbarMessageQueue)GetValue(MessageQueueProperty); }
            set { SetValue(MessageQueueProperty, value); }
        }

        /// <inheritdoc/>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            bar = GetTemplateChild("PART_Bar") as FrameworkElement;
            message = GetTemplateChild("PART_Message") as ContentPresenter;
            Refresh();
        }

        private static void OnMessageQueueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var snackbar = (Snackbar)d;
            if (e.OldValue is SnackbarMessageQueue oldQueue)
            {
                oldQueue.MessageArrived -= snackbar.OnMessageArrived;
            }
            if (e.NewValue is SnackbarMessageQueue newQueue)
            {
                newQueue.MessageArrived += snackbar.OnMessageArrived;
            }
            if (!snackbar.timer.IsEnabled)
            {
                snackbar.ShowNext();
            }
        }

        private void OnMessageArrived(object sender, EventArgs e)
        {
            // A message being shown keeps its full time; the new one waits its turn.
            if (!timer.IsEnabled)
            {
                ShowNext();
            }
        }

        /// <summary>Shows the next waiting message and starts its timer, or hides the bar.</summary>
        private void ShowNext()
        {
            current = null;
            if (MessageQueue != null && MessageQueue.TryTake(out current))
            {
                timer.Start();
            }
            Refresh();
        }

        private void Refresh()
        {
            if (message != null)
            {
                message.Content = current;
            }
            if (bar != null)
            {
                bar.Visibility = timer.IsEnabled ? Visibility.Visible : Visibility.Collapsed;
            }
        }
    }
}
