// Stand-in for Aga.Controls (TreeViewAdv), written for Telvanor from its callers.
using System;
using System.Collections;
using System.Collections.ObjectModel;

namespace Aga.Controls.Tree
{
    /// <summary>
    /// An in-memory tree of <see cref="Node"/> objects that raises the model events as nodes are
    /// added, removed or changed.
    /// </summary>
    public class TreeModel : ITreeModel
    {
        private readonly Node root;

        public TreeModel()
        {
            root = new Node { Model = this };
        }

        public Node Root
        {
            get { return root; }
        }

        public Collection<Node> Nodes
        {
            get { return root.Nodes; }
        }

        public event EventHandler<TreeModelEventArgs> NodesChanged;

        public event EventHandler<TreeModelEventArgs> NodesInserted;

        public event EventHandler<TreeModelEventArgs> NodesRemoved;

        public event EventHandler<TreePathEventArgs> StructureChanged;

        public IEnumerable GetChildren(TreePath treePath)
        {
            Node node = FindNode(treePath);
            return node != null ? node.Nodes : (IEnumerable)new Node[0];
        }

        public bool IsLeaf(TreePath treePath)
        {
            Node node = FindNode(treePath);
            return node == null || node.IsLeaf;
        }

        public TreePath GetPath(Node node)
        {
            return node == null || node == root ? TreePath.Empty : node.GetPath();
        }

        private Node FindNode(TreePath path)
        {
            if (path == null || path.IsEmpty())
                return root;
            return path.LastNode as Node;
        }

        internal void OnNodesChanged(Node parent, int index, Node node)
        {
            NodesChanged?.Invoke(this, new TreeModelEventArgs(GetPath(parent), new[] { index }, new object[] { node }));
        }

        internal void OnNodeInserted(Node parent, int index, Node node)
        {
            NodesInserted?.Invoke(this, new TreeModelEventArgs(GetPath(parent), new[] { index }, new object[] { node }));
        }

        internal void OnNodeRemoved(Node parent, int index, Node node)
        {
            NodesRemoved?.Invoke(this, new TreeModelEventArgs(GetPath(parent), new[] { index }, new object[] { node }));
        }

        internal void OnStructureChanged(Node node)
        {
            StructureChanged?.Invoke(this, new TreePathEventArgs(GetPath(node)));
        }
    }
}
