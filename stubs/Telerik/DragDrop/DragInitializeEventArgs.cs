// Stand-in for Telerik UI for WPF (not served here): DragInitializeEventArgs, written from the program's calls.
using System;
using System.Windows;

namespace Telerik.Windows.DragDrop
{
    /// <summary>Handles <see cref="DragDropManager.DragInitializeEvent"/>.</summary>
    public delegate void DragInitializeEventHandler(object sender, DragInitializeEventArgs e);

    /// <summary>
    /// Raised when a drag gesture starts on an element with AllowDrag. OriginalSource is the element
    /// the mouse was pressed on. A handler that sets <see cref="Data"/> makes the manager start a WPF
    /// drag with it and <see cref="AllowedEffects"/>.
    /// </summary>
    public class DragInitializeEventArgs : RoutedEventArgs
    {
        /// <summary>Creates the arguments for a gesture that began on <paramref name="originalSource"/>.</summary>
        public DragInitializeEventArgs(RoutedEvent routedEvent, object originalSource)
            : base(routedEvent, originalSource)
        {
        }

        /// <summary>The effects the drag allows; All unless a handler narrows them.</summary>
        public DragDropEffects AllowedEffects { get; set; } = DragDropEffects.All;

        /// <summary>The data to drag. Left null, no drag is started by the manager.</summary>
        public object Data { get; set; }

        /// <summary>Calls the typed handler.</summary>
        protected override void InvokeEventHandler(Delegate genericHandler, object genericTarget)
        {
            ((DragInitializeEventHandler)genericHandler)(genericTarget, this);
        }
    }
}
