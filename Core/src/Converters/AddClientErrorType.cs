namespace Core.Converters
{
    /// <summary>
    /// Причина отказа в подключении клиента
    /// </summary>
    public enum AddClientErrorType : byte
    {
        /// <summary>Нет свободного индекса для клиента</summary>
        NoVacantIndex = 1,
        /// <summary>Достигнуто максимальное число клиентов</summary>
        MaximumClients = 2,
        /// <summary>Клиент не может быть обслужен</summary>
        UnableToAssistClient = 3,
        /// <summary>Ошибка соединения</summary>
        ConnectionFail = 4
    }
}
