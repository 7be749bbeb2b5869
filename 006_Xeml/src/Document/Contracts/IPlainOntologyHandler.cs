using System.Collections.Generic;

namespace Xeml.Document.Contracts
{
    /// <summary>
    /// Handler of an ontology of plain terms without values (organism structure).
    /// </summary>
    public interface IPlainOntologyHandler : IOntologyHandler
    {
        IEnumerable<IOntologyTerm> Terms { get; }
        IOntologyTerm Find(Term t);
        IOntologyTerm Find(string termId);
    }
}
