using System.Collections.Generic;

namespace Xeml.Document.Contracts
{
    /// <summary>
    /// Handler of an ontology whose terms carry one value per context (positioning).
    /// </summary>
    public interface IVariableOntologyHandler : IOntologyHandler, IHierarchicalView
    {
        IEnumerable<IVariableOntologyTerm> Terms { get; }
        IVariableOntologyTerm Find(Term t);
        IVariableOntologyTerm Find(string termId);
    }
}
