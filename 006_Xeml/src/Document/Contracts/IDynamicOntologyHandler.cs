using System.Collections.Generic;

namespace Xeml.Document.Contracts
{
    /// <summary>
    /// Handler of an ontology whose terms are variables with values over time (environment).
    /// </summary>
    public interface IDynamicOntologyHandler : IOntologyHandler, IHierarchicalView
    {
        IEnumerable<IDynamicOntologyTerm> Terms { get; }
        IDynamicOntologyTerm Find(Term t);
        IDynamicOntologyTerm Find(string termId);
    }
}
