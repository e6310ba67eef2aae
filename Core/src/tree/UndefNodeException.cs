using System;

namespace Core.tree
{
    /// <summary>
    /// Узел неизвестного типа: посетитель его не обрабатывает.
    /// </summary>
    public class UndefNodeException : Exception
    {
        /// <summary>
        /// The message is fixed and there is no inner exception.
        /// </summary>
        public UndefNodeException()
            : base("Неизвестный тип узла")
        {
        }
    }
}
