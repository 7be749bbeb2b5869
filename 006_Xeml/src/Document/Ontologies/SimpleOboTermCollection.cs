using Caldaza.Common.Collections;

namespace Xeml.Document.Ontologies
{
    /// <summary>
    /// OBO terms keyed by TermId; an added term's Collection points at this collection.
    /// </summary>
    public class SimpleOboTermCollection : ObservableIdCollectionBase<SimpleOboTerm, string>
    {
        protected override string GetIdentifier(SimpleOboTerm item)
        {
            return item.TermId;
        }

        protected override void SetOwner(SimpleOboTerm item)
        {
            item.Collection = this;
        }

        protected override void RemoveOwner(SimpleOboTerm item)
        {
            item.Collection = null;
        }
    }
}
