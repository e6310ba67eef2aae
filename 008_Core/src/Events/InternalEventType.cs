namespace Core.Events
{
    /// <summary>
    /// Внутренние события
    /// при добавлении/удалении не забыть также обновить соответствующие списки:
    /// InfoEventsTable.Instance
    /// AllEventsTable.Instance
    /// </summary>
    public enum InternalEventType
    {
        Connect = 0,
        Disconnect = 25,
        
        ConnectionError = 20,
        ConnectionWarning = 15,
        ReadNewEwent = 4,
        IncorrectCRC = 5,
        CorrectCRC = 6,
        NotProgrammed = 7,
        GuardantKeyNotFound = 8,
        GuardantKeyFound = 9,
        CommunicationError = 10,
        CommunicationRestore = 11,
        SystemServerCommunicationError = 12,
        SystemServerCommunicationRestore = 13,
        CryptoModeError = 14,
        IsNeedSynchronize = 16,
        ConnectionAdapterError = 19,

        // код события для HWState
        OutOfLicense = 21
    };
}
