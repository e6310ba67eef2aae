using Localization;

namespace Core
{
    /// <summary>
    /// Строковые ресурсы Core для LocalizedDescriptionAttribute (описания значений перечислений).
    /// Имя свойства - ключ ресурса; если ключ есть в текущей локализации, берется текст оттуда,
    /// иначе - текст по умолчанию. Внутренний, как класс ресурсов resx: Engine имеет свой Localization.Strings.
    /// </summary>
    internal static class Strings
    {
        /// <summary>
        /// A result equal to the key counts as no translation, and the built-in default text is
        /// used instead. Any other result, including null or empty, is returned unchanged. Nothing
        /// is cached, so each read follows the current localization.
        /// </summary>
        private static string Get(string key, string text)
        {
            string localized = LocString.KeyToString(key);
            return localized == key ? text : localized;
        }

        #region GuardEnum
        /// <summary>
        /// The property name and the key string are kept identical. Renaming one without the other
        /// makes the lookup use a different resource entry than the name suggests.
        /// </summary>
        public static string UnknownGuard { get { return Get("UnknownGuard", "Неизвестно"); } }
        public static string GuardOn { get { return Get("GuardOn", "Взятие на охрану"); } }
        public static string GuardOff { get { return Get("GuardOff", "Снятие с охраны"); } }
        #endregion

        #region ErrorLevel
        /// <summary>
        /// The default texts below are shown whenever the current localization lacks the key, so
        /// each must make sense on its own.
        /// </summary>
        public static string ErrorLevel_Info { get { return Get("ErrorLevel_Info", "Информация"); } }
        public static string ErrorLevel_Warning { get { return Get("ErrorLevel_Warning", "Предупреждение"); } }
        public static string ErrorLevel_Error { get { return Get("ErrorLevel_Error", "Ошибка"); } }
        public static string ErrorLevel_Debug { get { return Get("ErrorLevel_Debug", "Отладка"); } }
        public static string ErrorLevel_Fatal { get { return Get("ErrorLevel_Fatal", "Критическая ошибка"); } }
        #endregion

        #region CommandType
        /// <summary>
        /// Keys keep their existing spelling, such as Managment. A corrected key string would look
        /// up a different resource entry and fall back to the default.
        /// </summary>
        public static string Command_None { get { return Get("Command_None", "Нет"); } }
        public static string Command_Program { get { return Get("Command_Program", "Программирование"); } }
        public static string Command_Managment { get { return Get("Command_Managment", "Управление"); } }
        public static string Command_Control { get { return Get("Command_Control", "Контроль"); } }
        public static string Command_AddByType { get { return Get("Command_AddByType", "Добавить устройство по типу"); } }
        public static string Command_DeleteDevice { get { return Get("Command_DeleteDevice", "Удалить устройство"); } }
        public static string Command_ProgramFirmWare { get { return Get("Command_ProgramFirmWare", "Загрузка программы устройства"); } }
        public static string Command_Add { get { return Get("Command_Add", "Добавить устройство"); } }
        public static string Command_Import { get { return Get("Command_Import", "Импорт"); } }
        public static string Command_ManagmentIndicators { get { return Get("Command_ManagmentIndicators", "Индикация управления"); } }
        public static string Command_LoopCommands { get { return Get("Command_LoopCommands", "Команды шлейфа"); } }
        public static string Command_SetSensitivity { get { return Get("Command_SetSensitivity", "Настройка чувствительности"); } }
        public static string Command_AddressManagement { get { return Get("Command_AddressManagement", "Удаленное конфигурирование адресов"); } }
        public static string Command_Bypass { get { return Get("Command_Bypass", "Обход"); } }
        #endregion

        #region ManagmentItemCondition
        /// <summary>
        /// Several values here and in the next region share a default text, for example MIC_Warning
        /// and MI_WarningGuard. Separate keys let a localization tell them apart.
        /// </summary>
        public static string MIC_Disable { get { return Get("MIC_Disable", "Отключен"); } }
        public static string MIC_Online { get { return Get("MIC_Online", "На связи"); } }
        public static string MIC_OfflineNormal { get { return Get("MIC_OfflineNormal", "Нет связи"); } }
        public static string MIC_OfflineWarning { get { return Get("MIC_OfflineWarning", "Нет связи, тревога"); } }
        public static string MIC_Disrepairs { get { return Get("MIC_Disrepairs", "Неисправность"); } }
        public static string MIC_Delay { get { return Get("MIC_Delay", "Задержка"); } }
        public static string MIC_Block { get { return Get("MIC_Block", "Блокировка"); } }
        public static string MIC_Activation { get { return Get("MIC_Activation", "Активация"); } }
        public static string MIC_FireAttenstion { get { return Get("MIC_FireAttenstion", "Внимание, пожар"); } }
        public static string MIC_Warning { get { return Get("MIC_Warning", "Тревога"); } }
        #endregion

        #region ManagmentItemEvent
        /// <summary>
        /// MI_WarningFireAttension and MIC_FireAttenstion are spelled differently, and each key
        /// must match its own resource entry exactly.
        /// </summary>
        public static string MI_WarningGuard { get { return Get("MI_WarningGuard", "Тревога"); } }
        public static string MI_WarningPanic { get { return Get("MI_WarningPanic", "Паника"); } }
        public static string MI_WarningCompulsion { get { return Get("MI_WarningCompulsion", "Принуждение"); } }
        public static string MI_WarningFire { get { return Get("MI_WarningFire", "Пожар"); } }
        public static string MI_WarningFireAttension { get { return Get("MI_WarningFireAttension", "Внимание, пожар"); } }
        public static string MI_WarningTechnological { get { return Get("MI_WarningTechnological", "Технологическая тревога"); } }
        public static string MI_Break { get { return Get("MI_Break", "Взлом"); } }
        public static string MI_DelaysGuardOn { get { return Get("MI_DelaysGuardOn", "Задержка взятия на охрану"); } }
        public static string MI_DelaysDelay { get { return Get("MI_DelaysDelay", "Задержка"); } }
        public static string MI_DelaysReGuard { get { return Get("MI_DelaysReGuard", "Перевзятие на охрану"); } }
        public static string MI_DisrepairsDisrepair { get { return Get("MI_DisrepairsDisrepair", "Неисправность"); } }
        public static string MI_DisrepairsBreaking { get { return Get("MI_DisrepairsBreaking", "Обрыв"); } }
        public static string MI_DisrepairsRound { get { return Get("MI_DisrepairsRound", "Короткое замыкание"); } }
        public static string MI_Activation { get { return Get("MI_Activation", "Активация"); } }
        public static string MI_Block { get { return Get("MI_Block", "Блокировка"); } }
        public static string MI_ExtiguisherZoneFire { get { return Get("MI_ExtiguisherZoneFire", "Пожар в зоне пожаротушения"); } }
        #endregion

        #region ManagmentView
        public static string ManagmentViewNumber { get { return Get("ManagmentViewNumber", "Номера"); } }
        public static string ManagmentViewDescription { get { return Get("ManagmentViewDescription", "Описания"); } }
        #endregion

        #region PartitionTypes
        /// <summary>
        /// The lookup depends on the key string with its PartitionTyphes prefix, not on the region
        /// name.
        /// </summary>
        public static string PartitionTyphes_PartitionContainer { get { return Get("PartitionTyphes_PartitionContainer", "Состоит из разделов"); } }
        public static string PartitionTyphes_DeviceContainer { get { return Get("PartitionTyphes_DeviceContainer", "Состоит из устройств"); } }
        public static string PartitionTyphes_EmptyPartition { get { return Get("PartitionTyphes_EmptyPartition", "Резервный (пустой раздел)"); } }
        #endregion
    }
}
