using System;

namespace Caldaza.Common.Collections
{
    /// <summary>
    /// Event data for an item added to or removed from a collection.
    /// </summary>
    public class ItemEventArgs<T> : EventArgs
    {
        private T _item;

        public T Item
        {
            get { return _item; }
        }

        public ItemEventArgs(T item)
        {
            _item = item;
        }
    }
}
