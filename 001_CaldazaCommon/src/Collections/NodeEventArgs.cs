/*
 * Event data holding one tree node; both NodeAdded and NodeRemoved use it, so AddedNode also
 * carries removed nodes.
 */
using System;

namespace Caldaza.Common.Collections
{
    public class NodeEventArgs<NodeType> : EventArgs
    {
        private TreeNode<NodeType> _addedNode;

        public TreeNode<NodeType> AddedNode
        {
            get { return _addedNode; }
        }

        public NodeEventArgs(TreeNode<NodeType> addedNode)
        {
            _addedNode = addedNode;
        }
    }
}
