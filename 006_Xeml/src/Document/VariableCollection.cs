namespace Xeml.Document
{
    /// <summary>
    /// The variables of a story.
    /// </summary>
    public class VariableCollection : TermCollection
    {
        private StoryBase _story;

        public StoryBase Story
        {
            get { return _story; }
        }

        public VariableCollection(StoryBase owner)
        {
            _story = owner;
        }
    }
}
