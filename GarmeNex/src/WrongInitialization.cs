using System;

namespace GarmeNex
{
    /// <summary>
    /// Начальные данные подставлены объекту не того типа
    /// </summary>
    public class WrongInitialization : Exception
    {
        /// <summary>
        /// This is the only constructor, so every throw passes a message and an inner exception
        /// argument.
        /// </summary>
        public WrongInitialization(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
