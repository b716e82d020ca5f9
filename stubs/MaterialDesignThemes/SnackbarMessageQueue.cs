// Stand-in for MaterialDesignThemes (not served here): SnackbarMessageQueue, written from the program's calls.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;

namespace MaterialDesignThemes.Wpf
{
    /// <summary>
    /// Messages waiting for a <see cref="Snackbar"/>. Messages are kept in order on the UI thread
    /// until the Snackbar that uses this queue takes them.
    /// </summary>
    public class SnackbarMessageQueue
    {
        private readonly Dispatcher dispatcher;
        private readonly Queue<object> pending = new Queue<object>();

        /// <summary>Creates an empty queue bound to the application's UI thread.</summary>
        public SnackbarMessageQueue()
        {
            dispatcher = Application.Current?.Dispatcher ?? Dispatcher.CurrentDispatcher;
        }

        /// <summary>Raised on the UI thread after a message was added.</summary>
        internal event EventHandler MessageArrived;

        /// <summary>
        /// Adds a message (usually a string) to be shown. Callable from any thread; the message is
        /// added on the UI thread.
        /// </summary>
        public void Enqueue(object content)
        {
            if (dispatcher.CheckAccess())
            {
                Add(content);
            }
            else
            {
                dispatcher.BeginInvoke(new Action(() => Add(content)));
            }
        }

        /// <summary>Takes the oldest waiting message, if any (UI thread).</summary>
        internal bool TryTake(out object content)
        {
            return pending.TryDequeue(out content);
        }

        private void Add(object content)
        {
            pending.Enqueue(content);
            MessageArrived?.Invoke(this, EventArgs.Empty);
        }
    }
}
