using System;

namespace Engine.Exceptions {
    /// <summary>Ошибка потока конфигурирования.</summary>
    public class ConfigThreadException : Exception {
        /// <summary>
        /// There is only a message constructor, so no inner exception can be attached.
        /// </summary>
        public ConfigThreadException(string message) : base(message) {
        }
    }
}
