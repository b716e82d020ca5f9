using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace BlankApp.helps
{
    /// <summary>
    /// An ObservableCollection that also raises ItemChanged, with the item as sender, whenever a
    /// property of one of its items changes.
    /// </summary>
    public class ItemsChangeObservableCollection<T> : ObservableCollection<T> where T : INotifyPropertyChanged
    {
        public event EventHandler ItemChanged;

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            item.PropertyChanged += Item_PropertyChanged;
        }

        private void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ItemChanged?.Invoke(sender, e);
        }
    }
}
