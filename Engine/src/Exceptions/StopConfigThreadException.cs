using System;

namespace Engine.Exceptions {
    /// <summary>Поток конфигурирования остановлен пользователем.</summary>
    public class StopConfigThreadException : Exception {
        /// <summary>
        /// Derives from Exception, not ConfigThreadException, so a catch for that type will not
        /// catch it.
        /// </summary>
        public StopConfigThreadException() : base("Config thread stopped") {
        }
    }
}
