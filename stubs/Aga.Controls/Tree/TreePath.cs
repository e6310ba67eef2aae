// Stand-in for Aga.Controls (TreeViewAdv), written for Telvanor from its callers.
using System;
using System.Linq;

namespace Aga.Controls.Tree
{
    /// <summary>
    /// The chain of model objects from the top level down to one node.
    /// An empty path stands for the invisible root.
    /// </summary>
    public class TreePath
    {
        public static readonly TreePath Empty = new TreePath();

        private readonly object[] fullPath;

        public TreePath()
        {
            fullPath = new object[0];
        }

        public TreePath(object node)
        {
            fullPath = new[] { node };
        }

        public TreePath(object[] path)
        {
            fullPath = path ?? new object[0];
        }

        public TreePath(TreePath parent, object node)
        {
            fullPath = parent.fullPath.Concat(new[] { node }).ToArray();
        }

        public object[] FullPath
        {
            get { return fullPath; }
        }

        public object FirstNode
        {
            get { return fullPath.Length > 0 ? fullPath[0] : null; }
        }

        public object LastNode
        {
            get { return fullPath.Length > 0 ? fullPath[fullPath.Length - 1] : null; }
        }

        public bool IsEmpty()
        {
            return fullPath.Length == 0;
        }
    }

    public class TreePathEventArgs : EventArgs
    {
        public TreePathEventArgs()
            : this(TreePath.Empty)
        {
        }

        public TreePathEventArgs(TreePath path)
        {
            Path = path ?? TreePath.Empty;
        }

        public TreePath Path { get; private set; }
    }

    /// <summary>
    /// Tells which children of the node at <see cref="TreePathEventArgs.Path"/> were inserted, removed or changed.
    /// </summary>
    public class TreeModelEventArgs : TreePathEventArgs
    {
        public TreeModelEventArgs(TreePath parent, object[] children)
            : this(parent, null, children)
        {
        }

        public TreeModelEventArgs(TreePath parent, int[] indices, object[] children)
            : base(parent)
        {
            Indices = indices ?? new int[0];
            Children = children ?? new object[0];
        }

        public object[] Children { get; private set; }

        public int[] Indices { get; private set; }
    }
}
