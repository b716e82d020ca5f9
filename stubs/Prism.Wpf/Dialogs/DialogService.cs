// Stand-in for Prism.Services.Dialogs.DialogService and RegisterDialog, written from the program's calls.
using System;
using System.Collections.Generic;
using System.Windows;
using Prism.Ioc;

namespace Prism.Services.Dialogs
{
    /// <summary>
    /// Shows registered dialogs: a view (a UserControl) and its view model, made through the
    /// container and hosted in a modal window.
    /// </summary>
    public class DialogService : IDialogService
    {
        /// <summary>
        /// Dialog name -> view type and view model type, filled by RegisterDialog.
        /// </summary>
        internal static readonly Dictionary<string, (Type View, Type ViewModel)> Registrations = new Dictionary<string, (Type View, Type ViewModel)>();

        private readonly IContainerProvider container;

        public DialogService(IContainerProvider container)
        {
            this.container = container;
        }

        /// <summary>
        /// Makes the view and view model, calls OnDialogOpened, shows the window modally (owned by the
        /// main window, titled by the view model) and closes it when the view model raises RequestClose
        /// and CanCloseDialog agrees. Then calls OnDialogClosed and the callback with the result: the
        /// one the view model raised, or None with empty parameters if the window's close button closed it.
        /// </summary>
        public void ShowDialog(string name, IDialogParameters parameters, Action<IDialogResult> callback)
        {
            if (!Registrations.TryGetValue(name, out var registration))
            {
                throw new InvalidOperationException($"No dialog is registered under the name '{name}'.");
            }
            var view = (FrameworkElement)container.Resolve(registration.View);
            if (container.Resolve(registration.ViewModel) is not IDialogAware viewModel)
            {
                throw new InvalidOperationException($"{registration.ViewModel.FullName} does not implement IDialogAware.");
            }
            view.DataContext = viewModel;

            var window = new Window
            {
                Content = view,
                Title = viewModel.Title,
                SizeToContent = SizeToContent.WidthAndHeight,
                ResizeMode = ResizeMode.NoResize,
                ShowInTaskbar = false,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            };
            var owner = Application.Current?.MainWindow;
            if (owner != null && owner != window && owner.IsLoaded)
            {
                window.Owner = owner;
            }
            else
            {
                window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }

            IDialogResult result = null;
            bool closingOnRequest = false;
            Action<IDialogResult> requestClose = r =>
            {
                if (viewModel.CanCloseDialog())
                {
                    result = r;
                    closingOnRequest = true;
                    window.Close();
                }
            };
            window.Closing += (s, e) =>
            {
                if (!closingOnRequest && !viewModel.CanCloseDialog())
                {
                    e.Cancel = true;
                }
            };

            viewModel.RequestClose += requestClose;
            viewModel.OnDialogOpened(parameters ?? new DialogParameters());
            try
            {
                window.ShowDialog();
            }
            finally
            {
                viewModel.RequestClose -= requestClose;
                window.Content = null;
            }
            viewModel.OnDialogClosed();
            callback?.Invoke(result ?? new DialogResult(ButtonResult.None, new DialogParameters()));
        }
    }
}

namespace Prism.Ioc
{
    using Prism.Services.Dialogs;

    public static class DialogRegistrationExtensions
    {
        /// <summary>
        /// Registers a dialog under a name for IDialogService.ShowDialog. The view and view model are
        /// made through the container when shown: a new one each time unless registered as singletons.
        /// </summary>
        public static IContainerRegistry RegisterDialog<TView, TViewModel>(this IContainerRegistry containerRegistry, string name)
            where TView : FrameworkElement
            where TViewModel : IDialogAware
        {
            DialogService.Registrations[name] = (typeof(TView), typeof(TViewModel));
            return containerRegistry;
        }
    }
}
