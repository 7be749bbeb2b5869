/*
 * Holds a story's individuals pools keyed by FqName, along with the owning Story. SetOwner and
 * RemoveOwner set and clear each pool's Collection back reference.
 */
using Caldaza.Common.Collections;

namespace Xeml.Document
{
    /// <summary>
    /// The individuals pools of a story, keyed by their FqName.
    /// </summary>
    public class IndividualsPoolCollection : ObservableIdCollectionBase<IndividualsPool, string>
    {
        private Story _story;

        public Story Story
        {
            get { return _story; }
        }

        public IndividualsPoolCollection(Story owner)
        {
            _story = owner;
        }

        /// <summary>
        /// FqName joins NameSpaceAlias and GermPlasm: alias "ga" and germ plasm "Col-0" give
        /// "ga:Col-0", and an empty alias gives just "Col-0".
        /// </summary>
        protected override string GetIdentifier(IndividualsPool item)
        {
            return item.FqName;
        }

        protected override void SetOwner(IndividualsPool item)
        {
            item.Collection = this;
        }

        protected override void RemoveOwner(IndividualsPool item)
        {
            item.Collection = null;
        }
    }
}
