using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Caldaza.Common.Collections
{
    /// <summary>
    /// Node of a Tree; Add gives the added node its Parent and, with all nodes below it, the Tree
    /// of the node it is added to.
    /// </summary>
    public class TreeNode<NodeType>
    {
        #region Content
        private NodeType content;
        #endregion
        #region SubNodes
        private List<TreeNode<NodeType>> _subNodes;
        #endregion

        #region Parent Property
        private TreeNode<NodeType> _parent;

        #endregion
        #region Root Property
        /// <summary>
        /// Gets the root node of the tree the current node belongs to.
        /// </summary>
        public TreeNode<NodeType> Root
        {
            get
            {
                // Walks up until the parent is the virtual root; throws NullReferenceException for
                // a node with no Tree or no parent, including the virtual root itself.
                if (_parent != Tree.VirtualRoot)
                {
                    return _parent.Root;
                }
                else
                {
                    return this;
                }
            }
        }
        #endregion
        #region Tree Property
        /// <summary>
        /// Gets the Tree the current node belongs to.
        /// </summary>
        internal Tree<NodeType> Tree;
        #endregion
        #region IsVirtualRoot Property
        /// <summary>
        /// Gets a value indication whether the current node is the virtual root node in the tree.
        /// </summary>
        public bool IsVirtualRoot
        {
            get
            {
                return this == this.Tree.VirtualRoot;
            }
        }
        #endregion
        #region IsRoot Property
        /// <summary>
        /// Gets a value indication whether the current node is the root node in the tree.
        /// </summary>
        public bool IsRoot
        {
            get
            {
                // Only direct children of the virtual root count as roots.
                return this.Tree.VirtualRoot.ContainsChild(this);
            }
        }
        #endregion
        #region SubNodeCount Property
        /// <summary>
        /// Gets the number of sub nodes of the current node.
        /// </summary>
        public int SubNodeCount
        {
            get
            {
                return _subNodes.Count;
            }
        }
        #endregion
        #region Total SubNodeCount
        /// <summary>
        /// Every descendant at every depth, not counting this node; a leaf gives 0.
        /// </summary>
        public int RecursiveSubNodeCount
        {
            get
            {
                int num = SubNodeCount;
                foreach (TreeNode<NodeType> subNode in _subNodes)
                {
                    num += subNode.RecursiveSubNodeCount;
                }
                return num;
            }
        }
        #endregion
        #region indexer
        /// <summary>
        /// Gets the sub node at the specified index.
        /// </summary>
        public TreeNode<NodeType> this[int indx]
        {
            get
            {
                return _subNodes[indx];
            }
        }
        #endregion
        #region Parent Property
        /// <summary>
        /// Gets the parent node the current node belongs to.
        /// </summary>
        public TreeNode<NodeType> Parent
        {
            get
            {
                return _parent;
            }
            internal set
            {
                _parent = value;
            }
        }
        #endregion
        #region Level Property
        /// <summary>
        /// Gets the level in the tree the current node is located.
        /// </summary>
        public int Level
        {
            get
            {
                // -2 marks a node with no tree, -1 the virtual root, 0 a real root and 1 its
                // children.
                if (this.Tree == null)
                    return -2;
                else
                {
                    // virtual root 
                    if (this.Tree.IsVirtualRoot(this))
                        return -1;
                    else
                        return _parent.Level + 1;
                }

            }
        }
        #endregion
        #region Index Property
        /// <summary>
        /// Gets the index position between all nodes in the tree.
        /// </summary>
        public int Index
        {
            get
            {
                // Costs a full walk of the tree on every read and throws when the node has no
                // Tree.
                return this.Tree.IndexOf(this);
            }
        }
        #endregion
        #region Content Property
        /// <summary>
        /// Gets the tree node content.
        /// </summary>
        public NodeType Content
        {
            get
            {
                return content;
            }
            set
            {
                content = value;
            }
        }

        #endregion
        #region CTors
        /// <summary>
        /// Creates an empty node
        /// </summary>
        public TreeNode()
        {
            // The child list exists from construction on, so SubNodeCount and enumeration never
            // see null.
            _subNodes = new List<TreeNode<NodeType>>();
        }
        /// <summary>
        /// Creates a node with the given content.
        /// </summary>
        /// <param name="content">The content of the node.</param>
        public TreeNode(NodeType content)
            : this()
        {
            this.content = content;
        }
        #endregion

        /// <summary>
        /// Gets a value indicating whether the given node is a direct successor of the current node.
        /// </summary>
        /// <param name="node">
        /// Node to be tested.
        /// </param>
        /// <returns>
        /// True if the given node is a direct successor of the current node; 
        /// false if the given node is no direct successor of the current node.
        /// </returns>
        public bool ContainsChild(TreeNode<NodeType> node)
        {
            return _subNodes.Contains(node);
        }
        public TreeNode<NodeType> FindNode(NodeType content, bool recursive)
        {
            TreeNode<NodeType> result = null;
            foreach (TreeNode<NodeType> child in _subNodes)
            {
                // Compared through object.Equals, so a child with null content is passed over
                // (or matches a null search content).
                if (Equals(child.Content, content))
                {
                    result = child;
                    break;
                }
                if (recursive)
                    result = child.FindNode(content, true);
                if (result != null)
                {
                    break;
                }
            }
            return result;
        }
        /// <summary>
        /// Gravbs the index of the given node in the scope of the sub nodes of the current node .
        /// </summary>
        public int LocalIndexOf(TreeNode<NodeType> node)
        {
            return _subNodes.IndexOf(node);
        }
        /// <summary>
        /// Returns a copy, so later changes to the tree do not affect the result. Recursive order
        /// lists all direct children first, then each child's descendants.
        /// </summary>
        public ReadOnlyCollection<TreeNode<NodeType>> SubNodes(bool recursive)
        {
            List<TreeNode<NodeType>> readonlyList = new List<TreeNode<NodeType>>();
            readonlyList.AddRange(_subNodes);
            if (recursive)
            {
                foreach (TreeNode<NodeType> subNode in _subNodes)
                {
                    readonlyList.AddRange(subNode.SubNodes(true));
                }
            }
            return new ReadOnlyCollection<TreeNode<NodeType>>(readonlyList);
        }
        /// <summary>
        /// Drops the children without events and without resetting their Parent or Tree.
        /// </summary>
        internal void Clear()
        {
            _subNodes.Clear();
        }
        /// <summary>
        /// Creates a new node with the given content and addes it to the current node 
        /// as a child node.
        /// </summary>
        /// <param name="content">Content of the new node.</param>
        public void Add(NodeType content)
        {
            TreeNode<NodeType> node = new TreeNode<NodeType>(content);
            Add(node);
        }
        /// <summary>
        /// Adds the given node to the current node 
        /// as a child node.
        /// </summary>
        /// <param name="node">Node to be added.</param>
        public void Add(TreeNode<NodeType> node)
        {
            // No duplicate or cycle check is made; the same node can be added twice.
            node.Parent = this;
            node.Tree = this.Tree;
            foreach (TreeNode<NodeType> subNode in node.SubNodes(true))
            {
                subNode.Tree = this.Tree;
            }
            _subNodes.Add(node);
            OnNodeAdded(node);
        }
        /// <summary>
        /// Removes the given node from the current node
        /// </summary>
        public void Remove(TreeNode<NodeType> node)
        {
            // Raises NodeRemoved even when the node was not a child.
            _subNodes.Remove(node);
            OnNodeRemoved(node);
        }

        #region NodeAdded Event
        public event EventHandler<NodeEventArgs<NodeType>> NodeAdded;
        protected virtual void OnNodeAdded(TreeNode<NodeType> addedNode)
        {
            if (NodeAdded != null)
            {
                NodeAdded(this, new NodeEventArgs<NodeType>(addedNode));
            }
            // notify the container tree
            if (this.Tree != null)
                this.Tree.OnNodeAdded(addedNode);
        }
        #endregion

        #region NodeRemoved Event
        public event EventHandler<NodeEventArgs<NodeType>> NodeRemoved;
        protected virtual void OnNodeRemoved(TreeNode<NodeType> removedNode)
        {
            if (NodeRemoved != null)
            {
                NodeRemoved(this, new NodeEventArgs<NodeType>(removedNode));
            }

            if (this.Tree != null)
                this.Tree.OnNodeRemoved(removedNode);
        }
        #endregion
    }
}
