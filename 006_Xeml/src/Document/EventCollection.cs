/*
 * Keeps a story's events keyed by time point, along with the owning story. SetOwner and
 * RemoveOwner set and clear each event's Collection back reference, so an event can reach this
 * collection and its Story.
 */
using System;
using Caldaza.Common.Collections;

namespace Xeml.Document
{
    /// <summary>
    /// The events of a story, keyed by their time point.
    /// </summary>
    public class EventCollection : ObservableIdCollectionBase<Event, TimeSpan>
    {
        private StoryBase _story;

        public StoryBase Story
        {
            get { return _story; }
        }

        public EventCollection(StoryBase owner)
        {
            _story = owner;
        }

        /// <summary>
        /// The key is read from the event's current TimePoint, which its setter can still change
        /// later.
        /// </summary>
        protected override TimeSpan GetIdentifier(Event item)
        {
            return item.TimePoint;
        }

        protected override void SetOwner(Event item)
        {
            item.Collection = this;
        }

        protected override void RemoveOwner(Event item)
        {
            item.Collection = null;
        }
    }
}
