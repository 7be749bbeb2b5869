using Caldaza.Common.Collections;

namespace Xeml.Document
{
    /// <summary>
    /// Samples of a story that are combined from other samples, keyed by their Id. The samples
    /// stay in the collections that own them.
    /// </summary>
    public class SuperSampleCollection : ObservableIdCollectionBase<Sample, int>
    {
        private StoryBase _story;

        public StoryBase Story
        {
            get { return _story; }
        }

        public SuperSampleCollection(StoryBase owner)
        {
            _story = owner;
        }

        protected override int GetIdentifier(Sample item)
        {
            return item.Id;
        }
    }
}
