namespace Core
{
    /// <summary>
    /// Результат запуска процедуры <see cref="StateReader.Start"/>.
    /// </summary>
    public class StateReaderStartResult
    {
        /// <summary>
        /// IsStarted and Message are fixed by the constructor.
        /// </summary>
        private bool isStarted;
        private string message;
        /// <summary>
        /// This is not a constructor argument. It starts false and changes only through the public
        /// IncorrectCRC setter.
        /// </summary>
        private bool incorrectCRC;

        public StateReaderStartResult(bool isStarted, string message)
        {
            this.isStarted = isStarted;
            this.message = message;
        }

        /// <summary>
        /// Получает признак того, что процедура <see cref="StateReader.Start"/> смогла стартовать процедуру чтения состояний.
        /// </summary>
        public bool IsStarted { get => isStarted; private set => isStarted = value; }

        /// <summary>
        /// Получает сообщение об ошибке в случае неуспешного старта.
        /// </summary>
        public string Message { get => message; private set => message = value; }

        public bool IncorrectCRC { get => incorrectCRC; set => incorrectCRC = value; }
    }
}
