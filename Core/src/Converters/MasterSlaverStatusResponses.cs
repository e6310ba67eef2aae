namespace Core.Converters
{
    /// <summary>
    /// Коды ответов о состоянии связи ведущий/ведомый
    /// </summary>
    public static class MasterSlaverStatusResponses
    {
        /// <summary>
        /// Активный режим связи ведущий/ведомый (коды ошибок 50-52 совпадают с ms_error_code)
        /// </summary>
        public enum MasterSlaverActiveMode : byte
        {
            /// <summary>
            /// 0 means no special mode. 50–52 are connection errors, and 53 means this device is
            /// the slave.
            /// </summary>
            None = 0,
            TimeOutTryingToConnect = 50,
            NoResponseToConnectRequest = 51,
            ConnectedDifferentConfiguration = 52,
            YouAreSlave = 53
        }
    }
}
