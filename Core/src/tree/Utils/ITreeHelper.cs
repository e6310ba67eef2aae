/*
 * Looks up a tree node by Guid and exposes the TreeBuilder.
 */
using System;

using Core.tree.TreeBuilders;

namespace Core.tree.Utils
{
    public interface ITreeHelper
    {
        CustomTreeNode GetNode(Guid guid);
        TreeBuilder GetTreeBuilder();
    }
}
