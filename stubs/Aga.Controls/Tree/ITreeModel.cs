// Stand-in for Aga.Controls (TreeViewAdv), written for Telvanor from its callers.
using System;
using System.Collections;

namespace Aga.Controls.Tree
{
    /// <summary>
    /// What a <see cref="TreeViewAdv"/> shows: the children of each path, and events when they change.
    /// </summary>
    public interface ITreeModel
    {
        IEnumerable GetChildren(TreePath treePath);

        bool IsLeaf(TreePath treePath);

        event EventHandler<TreeModelEventArgs> NodesChanged;

        event EventHandler<TreeModelEventArgs> NodesInserted;

        event EventHandler<TreeModelEventArgs> NodesRemoved;

        event EventHandler<TreePathEventArgs> StructureChanged;
    }
}
