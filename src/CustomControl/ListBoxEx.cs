using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace BlankApp.CustomControl
{
    /// <summary>
    /// A multi-select list whose selected items are also kept in SelectedItemsList, an
    /// ObservableCollection that a SelectionChanged command can take as its parameter.
    /// </summary>
    public class ListBoxEx : ListBox
    {
        public static readonly DependencyProperty SelectedItemsListProperty = DependencyProperty.Register(
            nameof(SelectedItemsList), typeof(ObservableCollection<object>), typeof(ListBoxEx), new PropertyMetadata(null));

        public ListBoxEx()
        {
            SelectionMode = SelectionMode.Extended;
            SelectedItemsList = new ObservableCollection<object>();
        }

        public ObservableCollection<object> SelectedItemsList
        {
            get => (ObservableCollection<object>)GetValue(SelectedItemsListProperty);
            set => SetValue(SelectedItemsListProperty, value);
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            SelectedItemsList = new ObservableCollection<object>(SelectedItems.Cast<object>());
            base.OnSelectionChanged(e);
        }
    }
}
