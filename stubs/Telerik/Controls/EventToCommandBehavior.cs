// Stand-in for Telerik UI for WPF (not served here): EventToCommandBehavior, written from the program's calls.
using System.Collections.Specialized;
using System.Windows;

namespace Telerik.Windows.Controls
{
    /// <summary>
    /// The attached collection EventBindings: each <see cref="EventBinding"/> added to an element's
    /// collection runs its command when the element's named event fires. In XAML:
    /// <c>&lt;telerik:EventToCommandBehavior.EventBindings&gt;&lt;telerik:EventBinding EventName="..." Command="{Binding ...}"/&gt;...</c>
    /// </summary>
    public static class EventToCommandBehavior
    {
        // Registered under another name than "EventBindings" so that XAML goes through
        // GetEventBindings (which creates the collection) instead of reading the property directly.
        private static readonly DependencyProperty EventBindingsStoreProperty = DependencyProperty.RegisterAttached(
            "EventBindingsStore", typeof(FreezableCollection<EventBinding>), typeof(EventToCommandBehavior), new PropertyMetadata(null));

        /// <summary>
        /// The element's event bindings, created (empty) on first use. As a value of the element the
        /// collection, and every binding in it, takes the element as inheritance context.
        /// </summary>
        public static FreezableCollection<EventBinding> GetEventBindings(DependencyObject element)
        {
            var bindings = (FreezableCollection<EventBinding>)element.GetValue(EventBindingsStoreProperty);
            if (bindings == null)
            {
                bindings = new FreezableCollection<EventBinding>();
                element.SetValue(EventBindingsStoreProperty, bindings);
                ((INotifyCollectionChanged)bindings).CollectionChanged += (sender, e) => OnBindingsChanged(element, e);
            }
            return bindings;
        }

        private static void OnBindingsChanged(DependencyObject element, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
                foreach (EventBinding binding in e.OldItems)
                    binding.Detach();
            if (e.NewItems != null)
                foreach (EventBinding binding in e.NewItems)
                    binding.Attach(element);
        }
    }
}
