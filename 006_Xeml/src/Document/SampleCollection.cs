/*
 * Holds a story's samples keyed by their int Id, keeps the StoryBase given at construction, and
 * uses the owner hooks to set each sample's Collection to this collection or clear it to null.
 */
using Caldaza.Common.Collections;

namespace Xeml.Document
{
    /// <summary>
    /// The samples of a story, keyed by their Id.
    /// </summary>
    public class SampleCollection : ObservableIdCollectionBase<Sample, int>
    {
        private StoryBase _story;

        public StoryBase Story
        {
            get { return _story; }
        }

        public SampleCollection(StoryBase owner)
        {
            _story = owner;
        }

        /// <summary>
        /// Two samples with equal Id share one key.
        /// </summary>
        protected override int GetIdentifier(Sample item)
        {
            return item.Id;
        }

        protected override void SetOwner(Sample item)
        {
            item.Collection = this;
        }

        protected override void RemoveOwner(Sample item)
        {
            item.Collection = null;
        }
    }
}
