using System.Collections.Generic;
using System.Windows.Forms;

namespace Core.tree
{
    /// <summary>
    /// Обход поддерева в глубину, начиная с самого узла.
    /// </summary>
    public class TreeInspector
    {
        /// <summary>
        /// A stack gives pre-order: a node comes before its children.
        /// </summary>
        private readonly Stack<TreeNode> pending = new Stack<TreeNode>();

        public TreeInspector(TreeNode root)
        {
            if (root != null)
                pending.Push(root);
        }

        /// <summary>Текущий узел (null, если это не CustomTreeNode).</summary>
        public CustomTreeNode Current { get; private set; }

        public bool GetNext()
        {
            if (pending.Count == 0)
            {
                Current = null;
                return false;
            }
            TreeNode node = pending.Pop();
            // Children are pushed in reverse so the first child pops first, keeping the on-screen
            // order.
            for (int i = node.Nodes.Count - 1; i >= 0; i--)
                pending.Push(node.Nodes[i]);
            // Nodes of other types are still walked with their children, but Current is null for
            // them.
            Current = node as CustomTreeNode;
            return true;
        }
    }
}
