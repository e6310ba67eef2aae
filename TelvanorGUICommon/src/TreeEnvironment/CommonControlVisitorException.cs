using System;
using Core.tree;

namespace Telvanor.GUI.Common.TreeEnvironment
{
    /// <summary>
    /// Посетитель дерева не смог построить текст узла для режима отображения
    /// </summary>
    public class CommonControlVisitorException : Exception
    {
        /// <summary>
        /// Raised when the description visitor left NodeText null. The message names the node guid,
        /// its runtime type and the view mode.
        /// </summary>
        public CommonControlVisitorException(CustomTreeNode node, int viewMode)
            : base(string.Format("No text for node {0} ({1}) in view mode {2}",
                                 node.Guid, node.GetType().Name, viewMode))
        {
        }
    }
}
