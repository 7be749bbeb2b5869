/*
 * Holds a story's observation points keyed by time point, along with the owning story. SetOwner
 * and RemoveOwner set and clear each point's Collection back reference.
 */
using System;
using Caldaza.Common.Collections;

namespace Xeml.Document
{
    /// <summary>
    /// The observation points of a story, keyed by their time point.
    /// </summary>
    public class ObservationPointCollection : ObservableIdCollectionBase<ObservationPoint, TimeSpan>
    {
        private StoryBase _story;

        /// <summary>
        /// Partition.GetSample searches the samples of this Story. If a point has no Collection,
        /// GetSample returns null.
        /// </summary>
        public StoryBase Story
        {
            get { return _story; }
        }

        public ObservationPointCollection(StoryBase owner)
        {
            _story = owner;
        }

        protected override TimeSpan GetIdentifier(ObservationPoint item)
        {
            return item.TimePoint;
        }

        protected override void SetOwner(ObservationPoint item)
        {
            item.Collection = this;
        }

        protected override void RemoveOwner(ObservationPoint item)
        {
            item.Collection = null;
        }
    }
}
