using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace RenveRex.Utility
{
    /// <summary>
    /// Observable collection whose changes are made under one lock, so several threads can add to
    /// it (the logger's message history, filled while processing runs in parallel).
    /// </summary>
    public class SafeObservable<T> : ObservableCollection<T>
    {
        private readonly object sync = new object();

        public SafeObservable() { }

        public SafeObservable(IEnumerable<T> collection) : base(collection) { }

        protected override void InsertItem(int index, T item)
        {
            lock (sync) base.InsertItem(index, item);
        }

        protected override void SetItem(int index, T item)
        {
            lock (sync) base.SetItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            lock (sync) base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            lock (sync) base.ClearItems();
        }
    }
}
