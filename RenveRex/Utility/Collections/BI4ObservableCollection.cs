using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace RenveRex.Utility.Collections
{
    /// <summary>
    /// Observable collection that raises CollectionChanged for each subscriber
    /// on that subscriber's dispatcher thread, so it can be changed from
    /// background threads while bound to the UI.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class BI4ObservableCollection<T> : ObservableCollection<T>
    {
        public BI4ObservableCollection(IEnumerable<T> collection) : base(collection) { }

        /// <summary>
        /// Overriding the event stores subscribers here instead of in the base, so
        /// OnCollectionChanged must raise it itself.
        /// </summary>
        public override event NotifyCollectionChangedEventHandler CollectionChanged;

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            using (BlockReentrancy())
            {
                var eventHandler = CollectionChanged;
                if (eventHandler == null)
                    return;

                Delegate[] delegates = eventHandler.GetInvocationList();

                // A subscriber owned by another thread's dispatcher is invoked synchronously at
                // DataBind priority, and the changing thread waits for it. Other handlers,
                // including static ones, run on the calling thread.
                foreach (NotifyCollectionChangedEventHandler handler in delegates)
                {
                    var dispatcherObject = handler.Target as System.Windows.Threading.DispatcherObject;
                    if (dispatcherObject != null && !dispatcherObject.CheckAccess())
                    {
                        dispatcherObject.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.DataBind, handler, this, e);
                    }
                    else
                        handler(this, e);
                }
            }
        }
    }
}
