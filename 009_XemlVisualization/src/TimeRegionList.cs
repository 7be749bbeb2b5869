/*
 * Keeps an ordered chain of TimeRegion objects in a linked list, where each region's start time
 * and pixel position come from the regions before it. Every add method sets the region's
 * back-reference to this list, subscribes to its resolution and length events, and then raises
 * Changed. Remove and Clear undo this. Item events are forwarded as list events: a resolution
 * change raises Changed, and a length change raises LengthChanged with the old and new totals.
 * SuspendChangeEvent and ResumeChangeEvent let callers batch several edits into one Changed
 * notification.
 */
using System;
using System.Collections.Generic;

namespace Xeml.Visualization
{
    /// <summary>
    /// Implements a list of Time regions
    /// </summary>

    public class TimeRegionList : LinkedList<TimeRegion>
    {
        #region eventi
        /// <summary>
        /// Raised after adds, removals, Clear and item resolution changes, unless suspended. The
        /// args are null.
        /// </summary>
        internal event EventHandler Changed;
        /// <summary>
        /// Raised only by Remove, not by Clear.
        /// </summary>
        public event EventHandler<RegionRemovedEventArgs> RegionRemoved;
        public event EventHandler<Caldaza.Common.PropertyHasChangedEventArgs<TimeSpan>> LengthChanged;
        #endregion

        #region proprietà

        public TimeSpan Length
        {
            // Sums every region's length, so an empty list gives zero.
            get
            {
                TimeSpan ts = TimeSpan.Zero;
                foreach (TimeRegion tr in this)
                {
                    ts += tr.Length;
                }
                return ts;
            }
        }



        /// <summary>
        /// FReturns the TimeRegion at the idx position
        /// </summary>
        public TimeRegion this[int idx]
        {
            get
            {
                // An empty list has Count - 1 = -1, so any index throws.
                if (idx < 0 || idx > this.Count - 1)
                    throw new IndexOutOfRangeException();
                // Walks forward from First, so the cost grows with idx.
                LinkedListNode<TimeRegion> cnode = this.First;
                if (idx > 0)
                    for (int i = 1; i <= idx; i++)
                    {
                        cnode = cnode.Next;
                    }
                return cnode.Value;

            }
        }
        #endregion

        #region generic list wrapper

        /// <summary>
        /// While this is true, OnChanged does nothing, so changes made in that time are not
        /// reported.
        /// </summary>
        private bool changeEventSuspended = false;

        public TimeRegionList() : base() { }

        public void AddFirst(TimeRegion item)
        {
            base.AddFirst(item);
            // Sets the field directly, unlike AddBefore and AddAfter. A region that is still in
            // another list is therefore not removed from it.
            item._collection = this;
            item.ResolutionChanged += OnItemResolutionChanged;
            item.LengthHasChanged += OnItemLengthChanged;
            OnChanged();
        }

        public void AddLast(TimeRegion item)
        {
            base.AddLast(item);
            item._collection = this;
            item.ResolutionChanged += OnItemResolutionChanged;
            item.LengthHasChanged += OnItemLengthChanged;
            OnChanged();
        }

        public void AddBefore(LinkedListNode<TimeRegion> node, TimeRegion val)
        {
            base.AddBefore(node, val);
            // The Collection setter first calls the old list's Remove when the region belonged to
            // a different list, which raises that list's RegionRemoved.
            val.Collection = this;
            val.ResolutionChanged += OnItemResolutionChanged;
            val.LengthHasChanged += OnItemLengthChanged;
            OnChanged();
        }


        public new void AddBefore(LinkedListNode<TimeRegion> node, LinkedListNode<TimeRegion> newnode)
        {
            base.AddBefore(node, newnode);
            newnode.Value.Collection = this;
            newnode.Value.ResolutionChanged += OnItemResolutionChanged;
            newnode.Value.LengthHasChanged += OnItemLengthChanged;
            OnChanged();
        }

        public void AddAfter(LinkedListNode<TimeRegion> node, TimeRegion val)
        {
            base.AddAfter(node, val);
            val.Collection = this;
            val.ResolutionChanged += OnItemResolutionChanged;
            val.LengthHasChanged += OnItemLengthChanged;
            OnChanged();
        }


        public new void AddAfter(LinkedListNode<TimeRegion> node, LinkedListNode<TimeRegion> newnode)
        {
            base.AddAfter(node, newnode);
            newnode.Value.Collection = this;
            newnode.Value.ResolutionChanged += OnItemResolutionChanged;
            newnode.Value.LengthHasChanged += OnItemLengthChanged;
            OnChanged();
        }

        public new void Remove(TimeRegion item)
        {
            // Detaching happens before RegionRemoved is raised, so handlers see a region whose
            // StartPx and EndPx return -1.
            base.Remove(item);
            item._collection = null;
            item.ResolutionChanged -= OnItemResolutionChanged;
            item.LengthHasChanged -= OnItemLengthChanged;
            if (RegionRemoved != null)
                RegionRemoved(this, new RegionRemovedEventArgs(item));
            OnChanged();
        }

        public new void Clear()
        {
            // Handlers and back-references are dropped before base.Clear, while the items can
            // still be enumerated. As after Remove, a cleared region's StartPx and EndPx return -1.
            foreach (TimeRegion tr in this)
            {
                tr._collection = null;
                tr.ResolutionChanged -= OnItemResolutionChanged;
                tr.LengthHasChanged -= OnItemLengthChanged;
            }
            base.Clear();
            OnChanged();
        }

        internal virtual void OnChanged()
        {
            if (Changed != null && !changeEventSuspended)
                Changed(this, null);
        }
        #endregion

        
        /// <summary>
        /// physical px position of the time region
        /// </summary>
        public long StartPxOf(TimeRegion tr)
        {
            LinkedListNode<TimeRegion> node = this.Find(tr);
            // -1 for a region not in this list, as its StartPx gives.
            if (node == null) return -1;
            // Adds up the PxLength of every earlier region. For example, earlier regions of 100
            // and 50 px give 150.
            long px = 0;
            while (node.Previous != null)
            {
                node = node.Previous;
                px += node.Value.PxLength;
            }
            return px;
        }

        public void SuspendChangeEvent()
        {
            this.changeEventSuspended = true;
        }
        /// <summary>
        /// Passing true raises one Changed now to cover the edits made while suspended.
        /// </summary>
        public void ResumeChangeEvent(bool fireNow)
        {
            this.changeEventSuspended = false;
            if (fireNow) this.OnChanged();
        }

        #region event handling
        private void OnItemResolutionChanged(object sender, ResolutionEventArgs e)
        {
            // TimeRegion's PxLength setter raises ResolutionChanged even when the value is
            // unchanged, so this check keeps those calls from firing Changed.
            if (e.NewValue != e.OldValue)
            {
                OnChanged();
            }
        }

        private void OnItemLengthChanged(object sender, Caldaza.Common.PropertyHasChangedEventArgs<TimeSpan> e)
        {
            if (this.LengthChanged != null)
            {
                // Length already includes the new item length, so the old total is the current
                // total minus the item's change. For example, with 24 h and 12 h regions,
                // shrinking the second to 6 h gives a total of 30 h and an old total of 30 - (6 -
                // 12) = 36 h.
                this.LengthChanged(this, new Caldaza.Common.PropertyHasChangedEventArgs<TimeSpan>(
                    this.Length - (e.NewValue - e.OldValue), this.Length));
            }
        }
        #endregion

    }
}
