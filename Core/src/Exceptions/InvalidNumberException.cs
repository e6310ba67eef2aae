using System;

namespace Core.Exceptions
{
    /// <summary>
    /// Узлу нельзя присвоить номер (номер занят или вне допустимого диапазона).
    /// </summary>
    public class InvalidNumberException : Exception
    {
        /// <summary>
        /// The message is passed through unchanged; the rejected number is not stored.
        /// </summary>
        public InvalidNumberException(string message)
            : base(message)
        {
        }
    }
}
