using Caldaza.Common.Collections;
using Xeml.Document.Contracts;

namespace Xeml.Document.Ontologies
{
    /// <summary>
    /// The terms of an ontology, keyed by TermId. Terms keep no back reference to it.
    /// </summary>
    public class OntologyTermCollection : ObservableIdCollectionBase<IOntologyTerm, string>
    {
        protected override string GetIdentifier(IOntologyTerm item)
        {
            return item.TermId;
        }
    }
}
