namespace Core.Converters
{
    /// <summary>
    /// Общие коды ответов о состоянии прибора
    /// </summary>
    public static class CommonStatusResponses
    {
        /// <summary>
        /// Код общей ошибки (0 - ошибки нет)
        /// </summary>
        public enum CommonErrorCode : byte
        {
            /// <summary>
            /// 0 means no error. Any other value names the failure reported by the device.
            /// </summary>
            None = 0,
            InactiveMode = 1,
            NotRecivedModes = 2,
            RTCModuleNotFounded = 3,
            LoadSettingsError = 4,
            SaveSettingsError = 5,
            ResetAlarmUnactive = 6,
            BlackBoxInitError = 7,
            BlackBoxNotStarted = 8,
            InvalidCommand = 9,
            InvalidParameter = 10,
            DeviceBusy = 11,
            AccessDenied = 12
        }
    }
}
