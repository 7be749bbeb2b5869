using Caldaza.Common.Collections;

namespace Xeml.Document
{
    /// <summary>
    /// The individuals of a pool, keyed by their Id.
    /// </summary>
    public class IndividualsCollection : ObservableIdCollectionBase<Individual, int>
    {
        protected override int GetIdentifier(Individual item)
        {
            return item.Id;
        }

        protected override void SetOwner(Individual item)
        {
            item.Collection = this;
        }

        protected override void RemoveOwner(Individual item)
        {
            item.Collection = null;
        }
    }
}
