namespace Engine.Commands.Export
{
    using System;

    /// <summary>
    /// Встроенная XSLT-схема экспорта не найдена или не читается.
    /// </summary>
    public sealed class LoadXSLTSchema : Exception
    {
        /// <summary>
        /// Creates exception.
        /// </summary>
        /// <param name="innerException">Исходная ошибка.</param>
        public LoadXSLTSchema(Exception innerException)
            : base("Не удалось загрузить XSLT-схему экспорта: " + innerException.Message, innerException)
        {
        }
    }
}
