using System;
using System.Collections.Generic;

namespace Xeml.Document.Contracts
{
    /// <summary>
    /// A term of an ontology. It emits document terms and supervises those it is asked to:
    /// their properties are validated against the term and can be overwritten from it.
    /// </summary>
    public interface IOntologyTerm
    {
        string TermId { get; }
        string Name { get; }
        string NameSpace { get; }
        string NameSpaceAlias { get; }
        string Definition { get; }
        TermAttributeCollection Attributes { get; }

        /// <summary>
        /// A cached default document term of this ontology term.
        /// </summary>
        Term Prototype { get; }

        /// <summary>
        /// Creates a new document term from this ontology term.
        /// </summary>
        Term EmitDefaultObject(bool supervised);
        void Supervise(Term t);
        void RejectSupervision(Term t);
        void ValidateSupervisedProperties();
        void PushSupervisedProperties();
        IEnumerable<Term> SupervisedObjects { get; }
        event EventHandler<ValidationMessage> Validation;
    }
}
