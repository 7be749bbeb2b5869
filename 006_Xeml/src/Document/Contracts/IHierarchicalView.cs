using System.Collections.Generic;

namespace Xeml.Document.Contracts
{
    /// <summary>
    /// The terms of an ontology as a tree of nodes.
    /// </summary>
    public interface IHierarchicalView
    {
        /// <summary>
        /// The root nodes.
        /// </summary>
        IEnumerable<TermNode> Nodes { get; }
        TermNode FindNode(IOntologyTerm t);
        TermNode FindNode(string termId);
    }
}
