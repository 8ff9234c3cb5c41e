/*
 * Adds index access, first-match removal and swapping of two items to BlockingCollection. Each
 * change runs under one static lock: it drains the collection with TryTake, edits the items in
 * memory and re-adds them, so positions follow the order in which the backing store hands items
 * out. Reads take no lock.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;

namespace RenveRex.Utility.Extensions
{
    /// <summary>
    /// Blocking collection with positional read and write, remove-by-value and swap; positional
    /// write, remove and swap rebuild the contents by draining and re-adding every item.
    /// </summary>
    public class BI4BlockingCollection<T> : BlockingCollection<T>
    {
        private static System.Threading.ReaderWriterLock sync = new System.Threading.ReaderWriterLock();

        private static Dispatcher dispatcher;
        public BI4BlockingCollection(IProducerConsumerCollection<T> collection)
            : base(collection)
        {
            // Each constructor overwrites the one static dispatcher, shared by all instances with
            // the same T, with the current thread's dispatcher.
            BI4BlockingCollection<T>.dispatcher = Dispatcher.CurrentDispatcher;
        }
        public T this[int index]
        {
            // Reads a snapshot copy without the lock; an index outside 0..Count-1 throws
            // ArgumentOutOfRangeException.
            get { return this.ToList()[index]; }
            set 
            {
                lock (syncLock)
                {
                    List<T> items = new List<T>();
                    // Drains everything so the list matches take order; for example, a queue
                    // [a,b,c] with index 1 and value x becomes [a,x,c] once re-added.
                    while (this.TryTake(out T taken))
                        items.Add(taken);
                    try
                    {
                        items[index] = value;
                    }
                    finally
                    {
                        // This runs in finally, so a bad index that throws still puts every
                        // drained item back; Add would throw here if adding had been completed.
                        foreach (T item in items)
                            this.Add(item);
                    }
                }
            }
        }

        public BI4BlockingCollection()
        {
            BI4BlockingCollection<T>.dispatcher = Dispatcher.CurrentDispatcher;
        }

        /// <summary>
        /// The lock is static, so Remove, Swap and positional writes are serialized across every
        /// instance that has the same T, not only per instance.
        /// </summary>
        private static object syncLock = new Object();

        /// <summary>
        /// Removed First occurence of a given item
        /// </summary>
        /// <param name="itemToRemove"></param>
        /// <returns></returns>
        public bool Remove(T itemToRemove)
        {
            lock (syncLock)
            {
                T key;

                List<T> temp = new List<T>();
                do
                {
                    // Items taken before the match are buffered; if the store runs dry without a
                    // match, they are put back and false is returned.
                    bool res = this.TryTake(out key);

                    if (!res)
                    {
                        foreach (T item in temp)
                        {
                            this.Add(item);
                        }
                        return false;
                    }

                    if (!EqualityComparer<T>.Default.Equals(key, itemToRemove))
                    {
                        temp.Add(key);
                    }
                } while (!EqualityComparer<T>.Default.Equals(key, itemToRemove));

                // After the match, this drains the rest. For example, removing b from [a,b,c,b]
                // buffers a, drops the first b, then drains c and b and re-adds a,c,b.
                while (this.Count > 0)
                {
                    T rr;
                    if (this.TryTake(out rr))
                        temp.Add(rr);
                }

                foreach (T item in temp)
                {
                    this.Add(item);
                }
            }
            return true;
        }

        public void Swap(T obj1, T obj2)
        {
            // Membership is checked before taking the lock, so an item removed in between gives
            // IndexOf -1; TryGetValue then fails for -1 and no swap happens.
            if (this.Contains(obj1) && this.Contains(obj2))
            {
                lock (syncLock)
                {
                    // Positions follow take order, e.g. [a,b,c] gives 0→a, 1→b, 2→c.
                    ConcurrentDictionary<int, T> tempCollection = new ConcurrentDictionary<int, T>();

                    int counter = 0;
                    while (this.TryTake(out T taken))
                    {
                        tempCollection.TryAdd(counter, taken);
                        counter++;
                    }

                    List<T> drained = tempCollection.OrderBy(p => p.Key).Select(p => p.Value).ToList();

                    List<int> indexes = new List<int>() { drained.IndexOf(obj1), drained.IndexOf(obj2) };

                    // Sorting puts the lower position first; for example, Swap(c,a) on [a,b,c]
                    // gives [0,2], putting c at 0 and a at 2. IndexOf only finds first
                    // occurrences.
                    indexes.Sort();

                    //indexes are equal, no need for swapping
                    if (indexes[0] != indexes[1]
                        && tempCollection.TryGetValue(indexes[0], out T tempObj1)
                        && tempCollection.TryGetValue(indexes[1], out T tempObj2))
                    {
                        tempCollection[indexes[1]] = tempObj1;
                        tempCollection[indexes[0]] = tempObj2;
                    }

                    foreach (var item in tempCollection)
                    {
                        this.Add(item.Value);
                    }
                }
            }
        }
    }
}
