// Stand-in for Prism.Services.Dialogs (IDialogAware, dialog parameters and results), written from the program's calls.
using System;
using System.Collections.Generic;

namespace Prism.Services.Dialogs
{
    /// <summary>
    /// How a dialog was closed. None: closed by its window's close button.
    /// </summary>
    public enum ButtonResult
    {
        None = 0,
        OK = 1,
        Cancel = 2
    }

    /// <summary>
    /// Named values passed to or returned from a dialog.
    /// </summary>
    public interface IDialogParameters
    {
        void Add(string key, object value);

        bool ContainsKey(string key);

        /// <summary>
        /// The value stored under the key as a T; default(T) if the key is missing.
        /// </summary>
        T GetValue<T>(string key);
    }

    public class DialogParameters : IDialogParameters
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        /// <summary>
        /// Stores the value under the key, replacing any value already there.
        /// </summary>
        public void Add(string key, object value)
        {
            values[key] = value;
        }

        public bool ContainsKey(string key)
        {
            return values.ContainsKey(key);
        }

        public T GetValue<T>(string key)
        {
            if (!values.TryGetValue(key, out var value) || value == null)
            {
                return default;
            }
            return (T)value;
        }
    }

    public interface IDialogResult
    {
        ButtonResult Result { get; }

        IDialogParameters Parameters { get; }
    }

    public class DialogResult : IDialogResult
    {
        /// <summary>
        /// A null parameters argument gives empty parameters, so callers can always ask ContainsKey.
        /// </summary>
        public DialogResult(ButtonResult result, IDialogParameters parameters)
        {
            Result = result;
            Parameters = parameters ?? new DialogParameters();
        }

        public ButtonResult Result { get; }

        public IDialogParameters Parameters { get; }
    }

    /// <summary>
    /// A dialog's view model.
    /// </summary>
    public interface IDialogAware
    {
        /// <summary>
        /// The dialog window's title.
        /// </summary>
        string Title { get; }

        /// <summary>
        /// Raised by the view model to close the dialog with a result.
        /// </summary>
        event Action<IDialogResult> RequestClose;

        bool CanCloseDialog();

        void OnDialogClosed();

        void OnDialogOpened(IDialogParameters parameters);
    }

    public interface IDialogService
    {
        /// <summary>
        /// Shows the dialog registered under the name, modally, and calls back with its result once it is closed.
        /// </summary>
        void ShowDialog(string name, IDialogParameters parameters, Action<IDialogResult> callback);
    }
}
