using System.Collections.Generic;
using Core.tree;

namespace Telvanor.GUI.Common.TreeEnvironment.DragDrop
{
    /// <summary>
    /// Delegate, striping each dragged node
    /// </summary>
    /// <param name="draggedNode">element to strip</param>
    /// <returns>tells to remove dranged node or not</returns>
    public delegate bool Strategy(CustomTreeNode draggedNode);

    /// <summary>
    /// Transit delegate, processing dragged and target object.
    /// For example: parent guid change
    /// </summary>
    /// <typeparam name="T1">dragged node type</typeparam>
    /// <typeparam name="T2">target node type</typeparam>
    public delegate void DragDropProcess<T1,T2>(IEnumerable<T1> DragedObj, T2 TargetObj, TreeEntity Entity);
}
