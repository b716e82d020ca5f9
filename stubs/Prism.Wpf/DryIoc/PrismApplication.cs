// Stand-in for Prism.DryIoc.PrismApplication, written from the program's calls.
using System.Windows;
using Prism.Events;
using Prism.Ioc;
using Prism.Mvvm;
using Prism.Services.Dialogs;

namespace Prism.DryIoc
{
    /// <summary>
    /// The application base class: on startup it builds the container, lets the application
    /// register its types, creates the shell window and shows it.
    /// </summary>
    public abstract class PrismApplication : Application
    {
        /// <summary>
        /// The container, available from RegisterTypes on.
        /// </summary>
        protected IContainerProvider Container { get; private set; }

        /// <summary>
        /// Registers the built-in services (IEventAggregator, IDialogService, the container as
        /// IContainerProvider), points the ViewModelLocator at the container, calls RegisterTypes,
        /// then CreateShell; a shell whose AutoWireViewModel is not set gets its view model by
        /// convention, becomes MainWindow (InitializeShell), and OnInitialized shows it.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            var container = new SimpleContainer();
            Container = container;
            container.RegisterSingleton<IEventAggregator, EventAggregator>();
            container.RegisterSingleton<IDialogService, DialogService>();
            ViewModelLocationProvider.SetDefaultViewModelFactory(type => container.Resolve(type));

            RegisterTypes(container);

            var shell = CreateShell();
            if (shell != null)
            {
                if (ViewModelLocator.GetAutoWireViewModel(shell) == null)
                {
                    ViewModelLocator.SetAutoWireViewModel(shell, true);
                }
                InitializeShell(shell);
            }
            OnInitialized();
        }

        /// <summary>
        /// Registers the application's types.
        /// </summary>
        protected abstract void RegisterTypes(IContainerRegistry containerRegistry);

        /// <summary>
        /// Creates the main window (or returns null for none).
        /// </summary>
        protected abstract Window CreateShell();

        /// <summary>
        /// Makes the shell the application's MainWindow.
        /// </summary>
        protected virtual void InitializeShell(Window shell)
        {
            MainWindow = shell;
        }

        /// <summary>
        /// Shows MainWindow, if there is one.
        /// </summary>
        protected virtual void OnInitialized()
        {
            MainWindow?.Show();
        }
    }
}
