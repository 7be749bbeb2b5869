using System;
using System.Collections;
using System.Collections.Generic;

namespace Caldaza.Common.Collections
{
    /// <summary>
    /// A list of items that each carry an identifier, which raises events when items are added,
    /// removed or cleared. Several items may share one identifier; Find returns the first of them
    /// and FindAll all of them. Derived classes tell the identifier of an item and set or clear the
    /// item's back reference to its owner.
    /// </summary>
    public abstract class ObservableIdCollectionBase<TItem, TId> : IList<TItem>
    {
        private List<TItem> _items = new List<TItem>();

        #region Events
        public event EventHandler<ItemEventArgs<TItem>> ItemAdded;
        public event EventHandler<ItemEventArgs<TItem>> ItemRemoved;
        public event EventHandler Cleared;
        public event EventHandler CollectionChanged;
        #endregion

        #region Abstract members
        protected abstract TId GetIdentifier(TItem item);
        #endregion

        /// <summary>
        /// Tells an added item its owner; a collection whose items know none leaves it empty.
        /// </summary>
        protected virtual void SetOwner(TItem item)
        {
        }

        /// <summary>
        /// Takes the owner from a removed item.
        /// </summary>
        protected virtual void RemoveOwner(TItem item)
        {
        }

        public int Count
        {
            get { return _items.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public TItem this[int index]
        {
            get { return _items[index]; }
            set
            {
                RemoveAt(index);
                Insert(index, value);
            }
        }

        public void Add(TItem item)
        {
            Insert(_items.Count, item);
        }

        public void Insert(int index, TItem item)
        {
            _items.Insert(index, item);
            SetOwner(item);
            OnItemAdded(item);
        }

        public bool Remove(TItem item)
        {
            int index = _items.IndexOf(item);
            if (index < 0)
                return false;
            RemoveAt(index);
            return true;
        }

        /// <summary>
        /// Removes every item with the given identifier.
        /// </summary>
        public bool Remove(TId id)
        {
            List<TItem> found = FindAll(id);
            foreach (TItem item in found)
                Remove(item);
            return found.Count > 0;
        }

        public void RemoveAt(int index)
        {
            TItem item = _items[index];
            _items.RemoveAt(index);
            RemoveOwner(item);
            OnItemRemoved(item);
        }

        /// <summary>
        /// Removes all items, raising Cleared once instead of ItemRemoved for each.
        /// </summary>
        public void Clear()
        {
            List<TItem> old = new List<TItem>(_items);
            _items.Clear();
            foreach (TItem item in old)
                RemoveOwner(item);
            if (Cleared != null)
                Cleared(this, EventArgs.Empty);
            OnCollectionChanged();
        }

        public bool Contains(TId id)
        {
            return _items.Exists(delegate(TItem item) { return Equals(GetIdentifier(item), id); });
        }

        public bool Contains(TItem item)
        {
            return _items.Contains(item);
        }

        public TItem Find(TId id)
        {
            return _items.Find(delegate(TItem item) { return Equals(GetIdentifier(item), id); });
        }

        public List<TItem> FindAll(TId id)
        {
            return _items.FindAll(delegate(TItem item) { return Equals(GetIdentifier(item), id); });
        }

        public bool Exists(Predicate<TItem> match)
        {
            return _items.Exists(match);
        }

        /// <summary>
        /// Each identifier once, in the order of its first item.
        /// </summary>
        public IEnumerable<TId> ListDistinctIdentifiers()
        {
            List<TId> result = new List<TId>();
            foreach (TItem item in _items)
            {
                TId id = GetIdentifier(item);
                if (!result.Contains(id))
                    result.Add(id);
            }
            return result;
        }

        public int IndexOf(TItem item)
        {
            return _items.IndexOf(item);
        }

        public void CopyTo(TItem[] array, int arrayIndex)
        {
            _items.CopyTo(array, arrayIndex);
        }

        public IEnumerator<TItem> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        protected virtual void OnItemAdded(TItem item)
        {
            if (ItemAdded != null)
                ItemAdded(this, new ItemEventArgs<TItem>(item));
            OnCollectionChanged();
        }

        protected virtual void OnItemRemoved(TItem item)
        {
            if (ItemRemoved != null)
                ItemRemoved(this, new ItemEventArgs<TItem>(item));
            OnCollectionChanged();
        }

        protected virtual void OnCollectionChanged()
        {
            if (CollectionChanged != null)
                CollectionChanged(this, EventArgs.Empty);
        }
    }
}
