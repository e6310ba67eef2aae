// Stand-in for Aga.Controls (TreeViewAdv), written for Telvanor from its callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Aga.Controls.Tree
{
    /// <summary>
    /// Shows another model with the children of every node ordered by <see cref="Comparer"/>
    /// (a stable sort: equal items keep the inner model's order).
    /// </summary>
    public class SortedTreeModel : ITreeModel
    {
        private readonly ITreeModel innerModel;
        private IComparer comparer;

        public SortedTreeModel(ITreeModel innerModel)
        {
            this.innerModel = innerModel ?? throw new ArgumentNullException(nameof(innerModel));
            innerModel.NodesChanged += (s, e) => NodesChanged?.Invoke(this, new TreeModelEventArgs(e.Path, e.Children));
            // An insertion or removal may reorder the siblings, so the parent's children are read again.
            innerModel.NodesInserted += (s, e) => OnStructureChanged(e.Path);
            innerModel.NodesRemoved += (s, e) => OnStructureChanged(e.Path);
            innerModel.StructureChanged += (s, e) => OnStructureChanged(e.Path);
        }

        public ITreeModel InnerModel
        {
            get { return innerModel; }
        }

        public IComparer Comparer
        {
            get { return comparer; }
            set
            {
                comparer = value;
                OnStructureChanged(TreePath.Empty);
            }
        }

        public event EventHandler<TreeModelEventArgs> NodesChanged;

        public event EventHandler<TreeModelEventArgs> NodesInserted;

        public event EventHandler<TreeModelEventArgs> NodesRemoved;

        public event EventHandler<TreePathEventArgs> StructureChanged;

        public IEnumerable GetChildren(TreePath treePath)
        {
            // A null from the inner model's GetChildren throws here in this stub, unlike Aga's
            // SortedTreeModel, which passes the null on.
            IEnumerable<object> children = innerModel.GetChildren(treePath).Cast<object>();
            if (comparer == null)
                return children.ToList();
            return children.OrderBy(item => item, new ComparerAdapter(comparer)).ToList();
        }

        public bool IsLeaf(TreePath treePath)
        {
            return innerModel.IsLeaf(treePath);
        }

        private void OnStructureChanged(TreePath path)
        {
            StructureChanged?.Invoke(this, new TreePathEventArgs(path));
        }

        private sealed class ComparerAdapter : IComparer<object>
        {
            private readonly IComparer inner;

            public ComparerAdapter(IComparer inner)
            {
                this.inner = inner;
            }

            public int Compare(object x, object y)
            {
                return inner.Compare(x, y);
            }
        }
    }
}
