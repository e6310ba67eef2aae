namespace Engine.Commands.Export
{
    using System;

    /// <summary>
    /// Ошибка XSLT-преобразования данных экспорта или записи HTML-файла.
    /// </summary>
    public sealed class HTMLTransformException : Exception
    {
        /// <summary>
        /// Creates exception.
        /// </summary>
        /// <param name="innerException">Исходная ошибка.</param>
        public HTMLTransformException(Exception innerException)
            : base("Не удалось сформировать HTML-файл экспорта: " + innerException.Message, innerException)
        {
        }
    }
}
