namespace Engine.Commands.Export
{
    using System;

    /// <summary>
    /// Ошибка при обходе дерева конфигурации или сборе данных для экспорта.
    /// </summary>
    public sealed class BuildTreeException : Exception
    {
        /// <summary>
        /// Creates exception.
        /// </summary>
        /// <param name="innerException">Исходная ошибка.</param>
        public BuildTreeException(Exception innerException)
            : base("Не удалось собрать список устройств для экспорта: " + innerException.Message, innerException)
        {
        }
    }
}
