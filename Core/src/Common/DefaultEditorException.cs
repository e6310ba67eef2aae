using System;

namespace Core.Common
{
    /// <summary>Ошибка при загрузке или отображении дефолтного эдитора свойства пользовательской информации.</summary>
    public class DefaultEditorException : Exception
    {
        /// <summary>Initializes a new instance of the <see cref="DefaultEditorException"/> class.</summary>
        /// <param name="message">Сообщение об ошибке.</param>
        public DefaultEditorException(string message)
            : base(message)
        {
        }

        /// <summary>Initializes a new instance of the <see cref="DefaultEditorException"/> class.</summary>
        /// <param name="message">Сообщение об ошибке.</param>
        /// <param name="innerException">Исходное исключение.</param>
        public DefaultEditorException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>Initializes a new instance of the <see cref="DefaultEditorException"/> class. 
        ///             Оборачивает исключение, возникшее при работе с эдитором.</summary>
        /// <param name="innerException">Исходное исключение.</param>
        public DefaultEditorException(Exception innerException)
            : base(innerException == null ? "Default editor failure" : "Default editor failure: " + innerException.Message, innerException)
        {
        }
    }
}
