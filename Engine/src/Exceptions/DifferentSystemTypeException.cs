using System;

namespace Engine.Exceptions {
    /// <summary>Тип системы в файле отличается от типа системы открытого проекта.</summary>
    public class DifferentSystemTypeException : Exception {
        /// <summary>
        /// The message is fixed, and the constructor takes no details about either system type.
        /// </summary>
        public DifferentSystemTypeException() : base("The system type of the file differs from the system type of the project") {
        }
    }
}
