// Stand-in for Prism.Mvvm.ViewModelLocator and ViewModelLocationProvider, written from the program's calls.
using System;
using System.Windows;

namespace Prism.Mvvm
{
    /// <summary>
    /// Finds a view's view model by naming convention and makes it through the application's factory.
    /// </summary>
    public static class ViewModelLocationProvider
    {
        private static Func<Type, object> defaultViewModelFactory = Activator.CreateInstance;

        /// <summary>
        /// Sets how view models are made; PrismApplication points it at its container.
        /// </summary>
        public static void SetDefaultViewModelFactory(Func<Type, object> factory)
        {
            defaultViewModelFactory = factory ?? throw new ArgumentNullException(nameof(factory));
        }

        /// <summary>
        /// Sets the view's DataContext to its view model, if the convention finds one:
        /// the namespace segment "Views" becomes "ViewModels", and the name gets "Model" appended
        /// if it ends in "View" (XView -> XViewModel), else "ViewModel" (MainWindow -> MainWindowViewModel).
        /// The view model is looked up in the view's assembly.
        /// </summary>
        public static void AutoWireViewModelChanged(FrameworkElement view)
        {
            var viewModelType = GetViewModelType(view.GetType());
            if (viewModelType != null)
            {
                view.DataContext = defaultViewModelFactory(viewModelType);
            }
        }

        private static Type GetViewModelType(Type viewType)
        {
            var segments = (viewType.Namespace ?? string.Empty).Split('.');
            for (int i = 0; i < segments.Length; i++)
            {
                if (segments[i] == "Views")
                {
                    segments[i] = "ViewModels";
                }
            }
            string name = viewType.Name.EndsWith("View", StringComparison.Ordinal) ? viewType.Name + "Model" : viewType.Name + "ViewModel";
            string fullName = viewType.Namespace == null ? name : string.Join(".", segments) + "." + name;
            return viewType.Assembly.GetType(fullName);
        }
    }

    /// <summary>
    /// The attached property AutoWireViewModel: set to true on a view, it gives the view its view model.
    /// </summary>
    public static class ViewModelLocator
    {
        public static readonly DependencyProperty AutoWireViewModelProperty = DependencyProperty.RegisterAttached(
            "AutoWireViewModel", typeof(bool?), typeof(ViewModelLocator), new PropertyMetadata(null, AutoWireViewModelChanged));

        public static bool? GetAutoWireViewModel(DependencyObject obj)
        {
            return (bool?)obj.GetValue(AutoWireViewModelProperty);
        }

        public static void SetAutoWireViewModel(DependencyObject obj, bool? value)
        {
            obj.SetValue(AutoWireViewModelProperty, value);
        }

        private static void AutoWireViewModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is bool wire && wire && d is FrameworkElement view)
            {
                ViewModelLocationProvider.AutoWireViewModelChanged(view);
            }
        }
    }
}
