using System;

namespace Telvanor.GUI.Common.TreeEnvironment.DragDrop
{
    /// <summary>
    /// Перенос сделал бы узел потомком самого себя (цикл в дереве)
    /// </summary>
    public class TreeEntityCycleException : Exception
    {
        /// <summary>
        /// The message is passed through as given, so the caller composes the whole text.
        /// </summary>
        public TreeEntityCycleException(string message)
            : base(message)
        {
        }
    }
}
