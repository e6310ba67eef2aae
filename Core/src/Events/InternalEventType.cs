/*
 * Numbered internal event codes, each value set explicitly, so source order does not match numeric
 * order; no value repeats, and 1, 2, 3, 17, 18, 22, 23 and 24 are unused, so a new member must
 * take a number not already listed.
 */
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
        /// <summary>
        /// Connect is 0, the enum default, so an unset InternalEventType variable reads as Connect.
        /// </summary>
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
        OutOfLicense = 21,

        /// <summary>
        /// From here the codes run consecutively from 26 to 57 without gaps; the next free value
        /// above them is 58.
        /// </summary>
        Initialize = 26,
        Pause = 27,
        Stoped = 28,
        LastExchangeTimeExpired = 29,
        LastCriticalEvent = 30,
        Error = 31,
        ExtendedError = 32,
        SetSegmentStatus = 33,
        ProgrammerMessage = 34,
        StateChange = 35,
        ResetTraffic = 36,
        NotFailSum = 37,
        SEGMENT_ON = 38,
        SEGMENT_ERROR = 39,
        CONNECT_DEVICE = 40,
        DISCONNECT_DEVICE = 41,
        ConnectionTimeout = 42,
        ConnectionLost = 43,
        PortError = 44,
        BreakAllConnection = 45,
        SynchronizeRequest = 46,
        ConnectCheckError = 47,
        ConnectCheckSuccess = 48,
        SystemServerGuardantOutOfLicense = 49,
        SendDataError = 50,
        Data = 51,
        TlmStop = 52,
        ASU = 53,
        ASUReconnect = 54,
        NewNodeDataAdded = 55,
        NodeDataChanged = 56,
        LicenseStateChanged = 57
    };
}
