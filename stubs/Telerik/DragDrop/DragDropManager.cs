// Stand-in for Telerik UI for WPF (not served here): DragDropManager, written from the program's calls.
using System;
using System.Windows;
using System.Windows.Input;

namespace Telerik.Windows.DragDrop
{
    /// <summary>
    /// Drag and drop over plain WPF. Pressing the left button on an element with AllowDrag and moving
    /// past the system drag distance raises <see cref="DragInitializeEvent"/> from the pressed element;
    /// if a handler set <see cref="DragInitializeEventArgs.Data"/>, a WPF drag starts with it. Drop
    /// handlers are called from the element's WPF Drop event (the element needs AllowDrop).
    /// </summary>
    public static class DragDropManager
    {
        /// <summary>Bubbles from the pressed element when a drag gesture starts.</summary>
        public static readonly RoutedEvent DragInitializeEvent = EventManager.RegisterRoutedEvent(
            "DragInitialize", RoutingStrategy.Bubble, typeof(DragInitializeEventHandler), typeof(DragDropManager));

        /// <summary>Identifies the AllowDrag attached property.</summary>
        public static readonly DependencyProperty AllowDragProperty = DependencyProperty.RegisterAttached(
            "AllowDrag", typeof(bool), typeof(DragDropManager), new PropertyMetadata(false, OnAllowDragChanged));

        // The pending press: one mouse, so one at a time. The innermost AllowDrag element wins,
        // since it sees the tunnelling press last.
        private static UIElement _pressElement;
        private static Point _pressPoint;
        private static object _pressSource;

        /// <summary>Whether a drag gesture may start on the element.</summary>
        public static bool GetAllowDrag(DependencyObject element)
        {
            return (bool)element.GetValue(AllowDragProperty);
        }

        /// <summary>Lets (or stops) a drag gesture start on the element.</summary>
        public static void SetAllowDrag(DependencyObject element, bool value)
        {
            element.SetValue(AllowDragProperty, value);
        }

        /// <summary>Calls the handler when a drag gesture starts on the element or inside it.</summary>
        public static void AddDragInitializeHandler(DependencyObject element, DragInitializeEventHandler handler)
        {
            ((IInputElement)element).AddHandler(DragInitializeEvent, handler);
        }

        /// <summary>
        /// Calls the handler, with the element as sender, when something is dropped on it (WPF Drop).
        /// Marking the arguments handled marks the WPF drop handled.
        /// </summary>
        public static void AddDropHandler(DependencyObject element, DragEventHandler handler)
        {
            ((IInputElement)element).AddHandler(System.Windows.DragDrop.DropEvent, new System.Windows.DragEventHandler((sender, e) =>
            {
                var args = new DragEventArgs(e);
                handler(sender, args);
                if (args.Handled)
                    e.Handled = true;
            }));
        }

        private static void OnAllowDragChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is not UIElement element)
                return;
            if ((bool)e.NewValue)
            {
                // Handled events too: a ListBoxItem handles the press to select itself.
                element.AddHandler(UIElement.PreviewMouseLeftButtonDownEvent, new MouseButtonEventHandler(OnPress), true);
                element.AddHandler(UIElement.PreviewMouseMoveEvent, new MouseEventHandler(OnMove), true);
                element.AddHandler(UIElement.PreviewMouseLeftButtonUpEvent, new MouseButtonEventHandler(OnRelease), true);
            }
            else
            {
                element.RemoveHandler(UIElement.PreviewMouseLeftButtonDownEvent, new MouseButtonEventHandler(OnPress));
                element.RemoveHandler(UIElement.PreviewMouseMoveEvent, new MouseEventHandler(OnMove));
                element.RemoveHandler(UIElement.PreviewMouseLeftButtonUpEvent, new MouseButtonEventHandler(OnRelease));
            }
        }

        private static void OnPress(object sender, MouseButtonEventArgs e)
        {
            _pressElement = (UIElement)sender;
            _pressPoint = e.GetPosition(_pressElement);
            _pressSource = e.OriginalSource;
        }

        private static void OnRelease(object sender, MouseButtonEventArgs e)
        {
            _pressElement = null;
            _pressSource = null;
        }

        private static void OnMove(object sender, MouseEventArgs e)
        {
            if (sender != _pressElement)
                return;
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                _pressElement = null;
                _pressSource = null;
                return;
            }
            Vector moved = e.GetPosition(_pressElement) - _pressPoint;
            if (Math.Abs(moved.X) < SystemParameters.MinimumHorizontalDragDistance
                && Math.Abs(moved.Y) < SystemParameters.MinimumVerticalDragDistance)
                return;

            UIElement element = _pressElement;
            object source = _pressSource;
            _pressElement = null;
            _pressSource = null;
            StartDrag(element, source);
        }

        /// <summary>
        /// Raises DragInitialize from the pressed element (it bubbles to the AllowDrag element's
        /// handlers), then starts a WPF drag only if a handler supplied Data.
        /// </summary>
        private static void StartDrag(UIElement element, object pressedSource)
        {
            IInputElement source = pressedSource as IInputElement ?? element;
            var args = new DragInitializeEventArgs(DragInitializeEvent, source);
            source.RaiseEvent(args);
            if (args.Data != null)
                System.Windows.DragDrop.DoDragDrop((DependencyObject)source, args.Data, args.AllowedEffects);
        }
    }
}
