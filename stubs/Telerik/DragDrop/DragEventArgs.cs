// Stand-in for Telerik UI for WPF (not served here): DragEventArgs, written from the program's calls.
using System.Windows;

namespace Telerik.Windows.DragDrop
{
    /// <summary>Handles a drop registered with <see cref="DragDropManager.AddDropHandler"/>.</summary>
    public delegate void DragEventHandler(object sender, DragEventArgs e);

    /// <summary>The arguments of a drop: the WPF drop's data, source and original source.</summary>
    public class DragEventArgs : RoutedEventArgs
    {
        /// <summary>Wraps the arguments of a WPF Drop event.</summary>
        public DragEventArgs(System.Windows.DragEventArgs wpfArgs)
            : base(wpfArgs.RoutedEvent, wpfArgs.OriginalSource)
        {
            // The first Source set above also became OriginalSource; this one is the adjusted source.
            Source = wpfArgs.Source;
            Data = wpfArgs.Data;
        }

        /// <summary>The dropped data: the WPF drag's IDataObject (a System.Windows.DataObject).</summary>
        public object Data { get; }
    }
}
