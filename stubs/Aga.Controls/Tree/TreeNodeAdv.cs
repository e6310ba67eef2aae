// Stand-in for Aga.Controls (TreeViewAdv), written for Telvanor from its callers.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Aga.Controls.Tree
{
    /// <summary>
    /// The view's node for one model object (<see cref="Tag"/>): its place in the tree and its
    /// expanded and selected state.
    /// </summary>
    public sealed class TreeNodeAdv
    {
        private readonly TreeViewAdv tree;
        internal readonly List<TreeNodeAdv> children = new List<TreeNodeAdv>();
        private readonly ReadOnlyCollection<TreeNodeAdv> readOnlyChildren;
        internal bool isSelected;
        internal bool isExpanded;
        internal bool isLeaf;
        internal int row;
        internal int rowStamp;
        internal int readStamp;

        internal TreeNodeAdv(TreeViewAdv tree, object tag)
        {
            this.tree = tree;
            Tag = tag;
            readOnlyChildren = children.AsReadOnly();
        }

        public object Tag { get; private set; }

        public TreeViewAdv Tree
        {
            get { return tree; }
        }

        /// <summary>The parent node; the top-level nodes have the tree's <see cref="TreeViewAdv.Root"/>.</summary>
        public TreeNodeAdv Parent { get; internal set; }

        public ReadOnlyCollection<TreeNodeAdv> Children
        {
            get
            {
                tree.SyncWithModel();
                return readOnlyChildren;
            }
        }

        public int Index
        {
            get { return Parent != null ? Parent.children.IndexOf(this) : -1; }
        }

        /// <summary>The index among the rows on show, or -1 when a collapsed parent hides the node.</summary>
        public int Row
        {
            get { return tree.GetRow(this); }
        }

        internal int Level
        {
            get
            {
                int level = 0;
                for (TreeNodeAdv node = Parent; node != null; node = node.Parent)
                    level++;
                return level;
            }
        }

        /// <summary>True when the node has children to show or hide.</summary>
        internal bool CanExpand
        {
            get { return !isLeaf && children.Count > 0; }
        }

        public bool IsSelected
        {
            get { return isSelected; }
            set { tree.SetSelected(this, value); }
        }

        public bool IsExpanded
        {
            get { return isExpanded; }
            set { tree.SetExpanded(this, value, true); }
        }

        public void Expand()
        {
            IsExpanded = true;
        }

        /// <summary>Collapses the node, and with <paramref name="ignoreChildren"/> false all nodes under it too.</summary>
        public void Collapse(bool ignoreChildren)
        {
            tree.SetExpanded(this, false, ignoreChildren);
        }

        public override string ToString()
        {
            return Tag != null ? Tag.ToString() : base.ToString();
        }
    }
}
