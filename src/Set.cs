using System;
using System.Collections.Generic;

namespace Ixvetra
{
    /// <summary>
    /// A collection that holds each item once and tells when an item is added or removed.
    /// </summary>
    public class Set<T>
    {
        private List<T> items = new List<T>();

        public event EventHandler<SetEventArgs<T>> ItemAdded;
        public event EventHandler<SetEventArgs<T>> ItemRemoved;

        public void Add(T item)
        {
            if (items.Contains(item))
                return;
            items.Add(item);
            if (ItemAdded != null)
                ItemAdded(this, new SetEventArgs<T>(item));
        }

        public void Remove(T item)
        {
            if (!items.Remove(item))
                return;
            if (ItemRemoved != null)
                ItemRemoved(this, new SetEventArgs<T>(item));
        }
    }
}
