using System;
using System.Collections.Generic;

namespace Xeml.Document.Contracts
{
    /// <summary>
    /// A node of the hierarchical view of an ontology. It holds a term, or is a container that
    /// only groups other nodes under a label. Children are linked with the name of their relation.
    /// </summary>
    public class TermNode
    {
        private IOntologyTerm _term;
        private string _label;
        private TermNode _parent;
        private List<AttributedRelation<TermNode>> _childs = new List<AttributedRelation<TermNode>>();

        /// <summary>
        /// The term of the node; null for a container made by CreateContainerNode.
        /// </summary>
        public IOntologyTerm Term
        {
            get { return _term; }
        }

        /// <summary>
        /// The container's label, else the term's name.
        /// </summary>
        public string Label
        {
            get { return _term != null ? _term.Name : _label; }
        }

        public bool IsContainer { get; set; }

        /// <summary>
        /// The labels from the root down to this node, joined by dots.
        /// </summary>
        public string Path
        {
            get
            {
                if (_parent == null)
                    return Label;
                return _parent.Path + "." + Label;
            }
        }

        public List<AttributedRelation<TermNode>> Childs
        {
            get { return _childs; }
        }

        private TermNode()
        {
        }

        public static TermNode CreateNode(IOntologyTerm t)
        {
            TermNode tn = new TermNode();
            tn._term = t;
            return tn;
        }

        public static TermNode CreateContainerNode(string label)
        {
            TermNode tn = new TermNode();
            tn._label = label;
            tn.IsContainer = true;
            return tn;
        }

        /// <summary>
        /// Adds a child linked by the given relation; the child's parent becomes this node.
        /// </summary>
        public void AddSubNode(TermNode child, string attribute)
        {
            _childs.Add(new AttributedRelation<TermNode>(attribute, child));
            child._parent = this;
        }

        public void SortChildren(Comparison<AttributedRelation<TermNode>> comparison)
        {
            _childs.Sort(comparison);
        }

        /// <summary>
        /// Makes the node a root; the former parent keeps it in its child list.
        /// </summary>
        public void RemoveParent()
        {
            _parent = null;
        }

        public static int CompareTermNodeByLabel(TermNode a, TermNode b)
        {
            return string.Compare(a.Label, b.Label, StringComparison.CurrentCulture);
        }

        public static int CompareAttributedRelationByTermNodeLabel(AttributedRelation<TermNode> a, AttributedRelation<TermNode> b)
        {
            return CompareTermNodeByLabel(a.Relation, b.Relation);
        }
    }
}
