// Stand-in for Aga.Controls (TreeViewAdv), written for Telvanor from its callers.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;

namespace Aga.Controls.Tree
{
    /// <summary>
    /// An item of a <see cref="TreeModel"/>: a text, an image and child nodes.
    /// Changes are reported through the model that holds the node.
    /// </summary>
    public class Node
    {
        private readonly NodeCollection nodes;
        private Node parent;
        private string text;
        private Image image;

        // Set only on the root node that a TreeModel owns.
        internal TreeModel Model;

        public Node()
            : this(string.Empty)
        {
        }

        public Node(string text)
        {
            this.text = text;
            nodes = new NodeCollection(this);
        }

        public Collection<Node> Nodes
        {
            get { return nodes; }
        }

        public Node Parent
        {
            get { return parent; }
            set
            {
                if (value == parent)
                    return;
                if (parent != null)
                    parent.Nodes.Remove(this);
                if (value != null)
                    value.Nodes.Add(this);
            }
        }

        public virtual string Text
        {
            get { return text; }
            set
            {
                if (text == value)
                    return;
                text = value;
                NotifyChanged();
            }
        }

        public Image Image
        {
            get { return image; }
            set
            {
                if (image == value)
                    return;
                image = value;
                NotifyChanged();
            }
        }

        public virtual bool IsLeaf
        {
            get { return false; }
        }

        public override string ToString()
        {
            return Text;
        }

        private void NotifyChanged()
        {
            if (parent == null)
                return;
            TreeModel model = parent.FindModel();
            if (model != null)
                model.OnNodesChanged(parent, parent.Nodes.IndexOf(this), this);
        }

        internal TreeModel FindModel()
        {
            Node node = this;
            while (node.parent != null)
                node = node.parent;
            return node.Model;
        }

        /// <summary>The nodes from the top level down to this one (the model's root excluded).</summary>
        internal TreePath GetPath()
        {
            var chain = new List<object>();
            for (Node node = this; node != null && node.Model == null; node = node.parent)
                chain.Insert(0, node);
            return new TreePath(chain.ToArray());
        }

        private sealed class NodeCollection : Collection<Node>
        {
            private readonly Node owner;

            public NodeCollection(Node owner)
            {
                this.owner = owner;
            }

            /// <summary>
            /// A null item fails here with a NullReferenceException in this stub, where
            /// Aga.Controls checks first and throws ArgumentNullException.
            /// </summary>
            protected override void InsertItem(int index, Node item)
            {
                if (item.parent != null)
                {
                    if (item.parent == owner)
                    {
                        int old = IndexOf(item);
                        RemoveItem(old);
                        if (old < index)
                            index--;
                    }
                    else
                    {
                        item.parent.Nodes.Remove(item);
                    }
                }
                item.parent = owner;
                base.InsertItem(index, item);
                TreeModel model = owner.FindModel();
                if (model != null)
                    model.OnNodeInserted(owner, index, item);
            }

            protected override void RemoveItem(int index)
            {
                Node item = this[index];
                item.parent = null;
                base.RemoveItem(index);
                TreeModel model = owner.FindModel();
                if (model != null)
                    model.OnNodeRemoved(owner, index, item);
            }

            protected override void SetItem(int index, Node item)
            {
                RemoveItem(index);
                InsertItem(index, item);
            }

            protected override void ClearItems()
            {
                foreach (Node item in this)
                    item.parent = null;
                base.ClearItems();
                TreeModel model = owner.FindModel();
                if (model != null)
                    model.OnStructureChanged(owner);
            }
        }
    }
}
