using System;

namespace Core.Exceptions
{
    /// <summary>
    /// Узел не удалось добавить в дерево.
    /// </summary>
    public class AddNodeException : Exception
    {
        /// <summary>
        /// The message is passed through unchanged; callers give the reason the add failed.
        /// </summary>
        public AddNodeException(string message)
            : base(message)
        {
        }
    }
}
