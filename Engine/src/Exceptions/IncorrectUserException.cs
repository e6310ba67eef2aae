using System;

namespace Engine.Exceptions {
    /// <summary>Пользователь, от имени которого выполняется работа с устройством, ему не подходит.</summary>
    public class IncorrectUserException : Exception {
        /// <summary>
        /// There is only a message constructor, so no inner exception can be attached.
        /// </summary>
        public IncorrectUserException(string message) : base(message) {
        }
    }
}
