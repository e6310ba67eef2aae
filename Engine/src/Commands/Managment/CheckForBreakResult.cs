namespace Engine.Commands.Managment
{
    /// <summary>
    /// Outcome of a break check. Only NoBreak suppresses the notice; the other three all report the
    /// break.
    /// </summary>
    public enum CheckForBreakResult
    {
        /// <summary>
        /// Нарушение есть, информировать о нарушении
        /// </summary>
        Break,

        /// <summary>
        /// Копии команд уже были отправлены и не подтверждены, информировать о нарушении не нужно
        /// </summary>
        NoBreak,

        /// <summary>
        /// Нарушение есть, информировать о нарушении и запустить авто-проверку списка
        /// </summary>
        BreakAndAutomaticCheck,

        /// <summary>
        /// Нарушение есть, информировать о нарушении и завершить формирование обсервера
        /// </summary>
        BreakAndCancel
    }
}
