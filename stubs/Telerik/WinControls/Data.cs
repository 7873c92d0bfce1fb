// Stand-in for Telerik UI for WinForms (namespace Telerik.WinControls.Data): the observable collections,
// sort descriptors and group descriptors that the grid is driven by. Own code written from the project's
// callers.
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Telerik.WinControls.Data
{
    public enum NotifyCollectionChangedAction { Add, Remove, Replace, Move, Reset }

    public class NotifyCollectionChangedEventArgs : System.EventArgs
    {
        public NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction action, int oldIndex, int newIndex)
        {
            Action = action;
            OldStartingIndex = oldIndex;
            NewStartingIndex = newIndex;
        }

        public NotifyCollectionChangedAction Action { get; }

        public int OldStartingIndex { get; }

        public int NewStartingIndex { get; }
    }

    public delegate void NotifyCollectionChangedEventHandler(object sender, NotifyCollectionChangedEventArgs e);

    /// <summary>A list that reports every change, including moves, through CollectionChanged.</summary>
    public class ObservableCollection<T> : Collection<T>
    {
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>Moves the item at oldIndex so that it ends up at newIndex.</summary>
        public void Move(int oldIndex, int newIndex)
        {
            T item = this[oldIndex];
            base.RemoveItem(oldIndex);
            base.InsertItem(newIndex, item);
            OnCollectionChanged(NotifyCollectionChangedAction.Move, oldIndex, newIndex);
        }

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            OnCollectionChanged(NotifyCollectionChangedAction.Add, -1, index);
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            OnCollectionChanged(NotifyCollectionChangedAction.Remove, index, -1);
        }

        protected override void SetItem(int index, T item)
        {
            base.SetItem(index, item);
            OnCollectionChanged(NotifyCollectionChangedAction.Replace, index, index);
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            OnCollectionChanged(NotifyCollectionChangedAction.Reset, -1, -1);
        }

        protected virtual void OnCollectionChanged(NotifyCollectionChangedAction action, int oldIndex, int newIndex)
        {
            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(action, oldIndex, newIndex));
        }
    }

    /// <summary>Sorts by the named column (or, failing that, the named member of the bound item).</summary>
    public class SortDescriptor
    {
        public string PropertyName { get; set; }

        public ListSortDirection Direction { get; set; }
    }

    public class SortDescriptorCollection : ObservableCollection<SortDescriptor>
    {
        public void Add(string propertyName, ListSortDirection direction)
        {
            Add(new SortDescriptor { PropertyName = propertyName, Direction = direction });
        }
    }

    /// <summary>Groups rows by the value of the first of its GroupNames, ordered in that name's direction.</summary>
    public class GroupDescriptor
    {
        public SortDescriptorCollection GroupNames { get; } = new SortDescriptorCollection();
    }

    public class GroupDescriptorCollection : ObservableCollection<GroupDescriptor>
    {
    }
}
