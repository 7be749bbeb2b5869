using Xeml.Document.Contracts;

namespace Xeml.Document
{
    /// <summary>
    /// A story holds a set of observation scores and their sampling protocols</summary>
    public class Story : StoryBase
    {
        private IndividualsPoolCollection _pools;

        public IndividualsPoolCollection Pools
        {
            get { return _pools; }
            private set { _pools = value; }
        }

        public Story()
        {
            // The pool collection gets this story as its owner, and the setter is private, so it
            // is never replaced after construction.
            Pools = new IndividualsPoolCollection(this);
        }

        public override string ToString()
        {
            return _label;
        }
    }
}
