using System;
using System.Collections.Generic;
using System.Collections;

namespace Caldaza.Common.Collections
{
    /// <summary>
    /// Generic tree whose real roots hang below a hidden virtual root; the virtual root itself is
    /// never counted, indexed or enumerated.
    /// </summary>
    public class Tree<NodeType> : IEnumerable<TreeNode<NodeType>>
    {
        /// <summary>
        /// Created in the constructor and never replaced, so every node added through this tree has
        /// a parent chain ending here.
        /// </summary>
        private TreeNode<NodeType> _virtualRoot;

        public int Count
        {
            get
            {
                // Counts every node below the virtual root, so an empty tree gives 0 and a tree of
                // one root with two children gives 3.
                return _virtualRoot.RecursiveSubNodeCount;
            }
        }

        /// <summary>
        /// Gets the virtual root of the tree.
        /// The real root nodes are all direct child of the virtual root.
        /// </summary>
        public TreeNode<NodeType> VirtualRoot
        {
            get
            {
                return _virtualRoot;
            }
        }

        public Tree()
        {
            // The virtual root carries no content; its Tree is set so that Add accepts it as a
            // parent.
            _virtualRoot = new TreeNode<NodeType>();
            _virtualRoot.Tree = this;
        }

        /// <summary>
        /// Gets index of the given node in a flattened node tree.
        /// </summary>
        public int IndexOf(TreeNode<NodeType> node)
        {
            // Rebuilds the whole depth-first index map on every call, so each lookup costs time
            // proportional to the tree size.
            Dictionary<TreeNode<NodeType>, int> dict = new Dictionary<TreeNode<NodeType>, int>();
            int counter = 0;
            GetNodeIndxDict(VirtualRoot, ref dict, ref counter);
            // A node of another tree, a detached node or the virtual root is not in the map and
            // yields -1.
            if (dict.ContainsKey(node))
                return dict[node];
            else
                return -1;
        }
        /// <summary>
        /// Looks the node up by content equality, so with duplicate content the index of the first
        /// match in depth-first order is returned.
        /// </summary>
        public int IndexOf(NodeType nodecontent)
        {
            TreeNode<NodeType> node = FindNode(nodecontent);
            if (node != null)
            {
                // Throws ArgumentException rather than returning -1 when no node holds the
                // content.
                return IndexOf(node);
            }
            else
                throw new ArgumentException();
        }
        /// <summary>
        /// Gets node in the tree by the given index.
        /// This index reflects the position of the node in a flattened node tree.
        /// </summary>
        public TreeNode<NodeType> this[int indx]
        {
            get
            {
                // Index 0 is the first real root, followed by its whole subtree before the next
                // root (pre-order).
                Dictionary<int, TreeNode<NodeType>> dict = new Dictionary<int, TreeNode<NodeType>>();
                int counter = 0;
                GetIndxNodeDict(VirtualRoot, ref dict, ref counter);
                if (dict.ContainsKey(indx))
                    return dict[indx];
                else
                    throw new ArgumentOutOfRangeException("indx");
            }
        }

        /// <summary>
        /// Numbers each child before descending into it; a node in the tree twice would make
        /// Dictionary.Add throw on the duplicate key.
        /// </summary>
        private void GetNodeIndxDict(TreeNode<NodeType> startNode, ref Dictionary<TreeNode<NodeType>, int> dict, ref int counter)
        {
            for (int i = 0; i < startNode.SubNodeCount; i++)
            {
                dict.Add(startNode[i], counter++);
                GetNodeIndxDict(startNode[i], ref dict, ref counter);
            }
        }
        /// <summary>
        /// Must visit nodes in the same order as GetNodeIndxDict so that IndexOf and the indexer
        /// agree.
        /// </summary>
        private void GetIndxNodeDict(TreeNode<NodeType> startNode, ref Dictionary<int, TreeNode<NodeType>> dict, ref int counter)
        {
            for (int i = 0; i < startNode.SubNodeCount; i++)
            {
                dict.Add(counter++, startNode[i]);
                GetIndxNodeDict(startNode[i], ref dict, ref counter);
            }
        }
       


        /// <summary>
        /// Creates a root node containing the given content.
        /// </summary>
        public TreeNode<NodeType> Add(NodeType rootContent)
        {
            TreeNode<NodeType> node = new TreeNode<NodeType>(rootContent);          
            Add(_virtualRoot, node);
            return node;
        }
        /// <summary>
        /// Adds the given node as a root node in this tree.
        /// </summary>
        public void Add(TreeNode<NodeType> rootNode)
        {
            Add(_virtualRoot, rootNode);
        }
        /// <summary>
        /// Adds a node containing the given content under the specified parent.
        /// </summary>
        /// <param name="parent">
        /// The new child node will be added to this node. 
        /// The virtual root can be used to specify that the new root node in this tree.
        /// </param>
        /// <param name="content">Content of the new node.</param>
        /// <returns>Returns the newly created node.</returns>
        public TreeNode<NodeType> Add(TreeNode<NodeType> parent, NodeType content)
        {
            TreeNode<NodeType> node = new TreeNode<NodeType>(content);
            Add(parent, node);
            return node;
        }
        /// <summary>
        /// Adds a node as a child of the given parent node
        /// </summary>
        /// <param name="parent">
        /// The given node will be added under this node.
        /// The virtual root can be used to specify that the new root node in this tree.</param>
        /// <param name="node">The node to add.</param>
        public void Add(TreeNode<NodeType> parent, TreeNode<NodeType> node)
        {
            // The parent must already belong to this tree, which includes the virtual root.
            if (parent.Tree != this)
                throw new ArgumentException("Parent is not a member of this tree", "parent");

            // A node can be added only once; a node still carrying a Tree reference is rejected,
            // while a node removed from a tree can be added again.
            if (node.Tree != null)
                throw new ArgumentException("Node is already a member of another tree", "node");

            // Parent and Tree are set before parent.Add so that NodeAdded handlers already see a
            // fully attached node.
            node.Parent = parent;
            node.Tree = this;
            parent.Add(node);
        }

        /// <summary>
        /// Removes the given node from this tree.
        /// </summary>
        /// <param name="remove">
        /// All sub nodes will be removed, too. 
        /// The virtual root can be used to reset this tree without creating a new tree instance.</param>
        public void Remove(TreeNode<NodeType> remove)
        {
            // Removing the virtual root resets the tree: every node below it is removed and the
            // virtual root stays, so Add still accepts it as a parent.
            if (IsVirtualRoot(remove))
            {
                Clear();
            }
            else
            {
                if (remove.Parent != null)
                {
                    // Raises NodeRemoved on the parent and on this tree for the removed node
                    // itself only.
                    remove.Parent.Remove(remove);
                    remove.Parent = null;
                }

                // Sub nodes are detached from the node but not from each other's lists, so their
                // parents lose them one by one; every removed node then leaves the tree.
                foreach (TreeNode<NodeType> subNode in remove.SubNodes(false))
                {
                    Remove(subNode);
                }
                remove.Tree = null;
            }
        }
        #region NodeAdded Event
        public event EventHandler<NodeEventArgs<NodeType>> NodeAdded;

        internal virtual void OnNodeAdded(TreeNode<NodeType> addedNode)
        {
            if (NodeAdded != null)
            {
                NodeAdded(this, new NodeEventArgs<NodeType>(addedNode));
            }
        }
        #endregion

        #region NodeRemoved Event
        public event EventHandler<NodeEventArgs<NodeType>> NodeRemoved;

        internal virtual void OnNodeRemoved(TreeNode<NodeType> removedNode)
        {
            if (NodeRemoved != null)
            {
                NodeRemoved(this, new NodeEventArgs<NodeType>(removedNode));
            }
        }
        #endregion
        public bool IsVirtualRoot(TreeNode<NodeType> node)
        {
            return _virtualRoot == node;
        }
        /// <summary>
        /// Removes all nodes in and below the virtual root.
        /// </summary>
        public void Clear()
        {
            // Nodes are copied first because Remove changes the child lists the enumeration is
            // built from.
            List<TreeNode<NodeType>> dNodes = new List<TreeNode<NodeType>>();
            foreach (TreeNode<NodeType> n in this)
            {
                dNodes.Add(n);
            }
            foreach (TreeNode<NodeType> n in dNodes)
            {
                Remove(n);
            }
            // Empties the virtual root's child list directly, raising no NodeRemoved event for
            // this step.
            VirtualRoot.Clear();          
        }

        public TreeNode<NodeType> FindNode(NodeType content)
        {
            // Searches all levels below the virtual root and returns the first match in
            // depth-first order, or null.
            return _virtualRoot.FindNode(content, true);
        }

        #region IEnumerable<TreeNode<NodeType>> Members
        IEnumerator<TreeNode<NodeType>> IEnumerable<TreeNode<NodeType>>.GetEnumerator()
        {
            // Enumerates a snapshot: all real roots first, then each root's descendants, which is
            // not the order used by IndexOf.
            return _virtualRoot.SubNodes(true).GetEnumerator();
        }
        #endregion
        #region IEnumerable Members
        public IEnumerator GetEnumerator()
        {
            return _virtualRoot.SubNodes(true).GetEnumerator();
        }
        #endregion
    }
}
