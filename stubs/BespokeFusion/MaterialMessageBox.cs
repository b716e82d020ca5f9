// Stand-in for BespokeFusion Material Message Box (not served here): MaterialMessageBox, written from the program's calls.
using System;
using System.Windows;

namespace BespokeFusion
{
    /// <summary>
    /// Modal message boxes. Each call runs on the application's UI thread (waiting for it when
    /// called from another thread), is owned by the main window when that is visible, and opens
    /// centred on it (or on the screen).
    /// </summary>
    public static class MaterialMessageBox
    {
        /// <summary>Shows a message with an OK button.</summary>
        /// <param name="isRTL">Lays the box out right to left.</param>
        public static void Show(string message, string title, bool isRTL = false)
        {
            ShowBox(message, title, false, false, isRTL);
        }

        /// <summary>Shows an error message (red title bar) with an OK button.</summary>
        /// <param name="isRTL">Lays the box out right to left.</param>
        public static void ShowError(string message, string title, bool isRTL = false)
        {
            ShowBox(message, title, true, false, isRTL);
        }

        /// <summary>Shows a message with OK and Cancel; returns OK, or Cancel for Cancel/Esc.</summary>
        /// <param name="isRTL">Lays the box out right to left.</param>
        public static MessageBoxResult ShowWithCancel(string message, string title, bool isRTL = false)
        {
            return ShowBox(message, title, false, true, isRTL);
        }

        private static MessageBoxResult ShowBox(string message, string title, bool isError, bool withCancel, bool isRTL)
        {
            Func<MessageBoxResult> show = () =>
            {
                var window = new MessageWindow(message, title, isError, withCancel, isRTL);
                var owner = Application.Current?.MainWindow;
                if (owner != null && owner != window && owner.IsVisible)
                {
                    window.Owner = owner;
                    window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                }
                else
                {
                    window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                }
                window.ShowDialog();
                return window.Result;
            };
            var dispatcher = Application.Current?.Dispatcher;
            if (dispatcher == null || dispatcher.CheckAccess())
            {
                return show();
            }
            return dispatcher.Invoke(show);
        }
    }
}
