/*
 * A thread-safe first-in-first-out queue built on BlockingCollection, whose default store is a
 * ConcurrentQueue. Producers append with AddLast and consumers take from the front with
 * RemoveFirst, either waiting without limit or up to a timeout.
 */
namespace QuoteClient
{
    using System;
    using System.Collections.Concurrent;

    // https://msdn.microsoft.com/en-us/library/system.collections.concurrent.blockingcollection(v=vs.110).aspx

    internal class SynLinkedList<T> : IDisposable
    {
        private BlockingCollection<T> m_collection;

        public SynLinkedList()
        {
            m_collection = new BlockingCollection<T>();
        }

        public virtual void AddLast(T item)
        {
            m_collection.Add(item);
        }

        public virtual T RemoveFirst()
        {
            // A timeout of -1 tells TryTake to wait without limit, so this blocks until an item
            // arrives.
            return RemoveFirst(-1);
        }

        public virtual T RemoveFirst(int millisecondsTimeout)
        {
            T node;
            // The bool from TryTake is ignored, so on timeout this returns default(T), which
            // cannot be told apart from a stored default value.
            m_collection.TryTake(out node, millisecondsTimeout);

            return node;
        }

        public virtual int Size
        {
            get { return m_collection.Count; }
        }

        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_collection.Dispose();
            }
        }
        ~SynLinkedList()
        {
            this.Dispose(false);
        }
    }
}
