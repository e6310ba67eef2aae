using System;

namespace Core.Exceptions
{
    /// <summary>
    /// У устройства не задан адрес (информация об устройстве не содержит адреса).
    /// </summary>
    public class InvalidAddressException : Exception
    {
        /// <summary>
        /// Takes no arguments, so every instance carries the same fixed message.
        /// </summary>
        public InvalidAddressException()
            : base("У устройства не задан адрес")
        {
        }
    }
}
