
namespace Core.Commands
{
    /// <summary>
    /// Определяет тип команды
    /// </summary>
    public enum CommandType
    {
        /// <summary>
        /// Пустой тип команды
        /// </summary>
        [LocalizedDescription("Command_None", typeof(Strings))]
        Null,

        /// <summary>
        /// Программирование
        /// </summary>
        [LocalizedDescription("Command_Program", typeof(Strings))]
        Programm,
        /// <summary>
        /// Управление
        /// </summary>
        [LocalizedDescription("Command_Managment", typeof(Strings))]
        Management,

        /// <summary>
        /// Контроль
        /// </summary>
        [LocalizedDescription("Command_Control", typeof(Strings))]
        Control,
        
        /// <summary>
        /// Добавить устройство по типу
        /// </summary>
        [LocalizedDescription("Command_AddByType", typeof(Strings))]
        AddByType=5,
        
        /// <summary>
        /// Удалить устройство
        /// </summary>
        [LocalizedDescription("Command_DeleteDevice", typeof(Strings))]
        Remove=6,

        /// <summary>
        /// Программирование устройства новыми настройками
        /// </summary>
        [LocalizedDescription("Command_ProgramFirmWare", typeof(Strings))]
        FirmWareLoad = 7,

        /// <summary>
        /// Добавить устройство
        /// </summary>
        [LocalizedDescription("Command_Add", typeof(Strings))]
        Add = 8,   

        /// <summary>
        /// Импорт wirelex
        /// </summary>
        [LocalizedDescription("Command_Import", typeof(Strings))]
        Import = 9,

        /// <summary>
        /// Null to Control take 0 to 3 implicitly and 4 is unused, so inserting a member before
        /// Control renumbers those four.
        /// </summary>
        [LocalizedDescription("Command_ManagmentIndicators", typeof(Strings))]
        ManagementIndicators = 10,

        /// <summary>
        /// Команда настройки шлейфа
        /// </summary>
        [LocalizedDescription("Command_LoopCommands", typeof(Strings))]
        SignalLineCommands = 11,

        [LocalizedDescription("Command_SetSensitivity", typeof(Strings))]
        /// <summary>
        /// Команда настройки грубости
        /// </summary>
        SetSensitivity = 12,

        [LocalizedDescription("Command_AddressManagement", typeof(Strings))]
        /// <summary>
        /// Команда удаленного конфигурирования РРОП
        /// </summary>
        AddressManagement = 13,

        /// <summary>
        /// Display text for each member is looked up in Strings by the key given in
        /// LocalizedDescription.
        /// </summary>
        [LocalizedDescription("Command_Bypass", typeof(Strings))]
        Bypass = 14,

        [LocalizedDescription("Command_StateID", typeof(Strings))]
        StateID = 15,

        [LocalizedDescription("Command_Reorder", typeof(Strings))]
        Reorder = 16,

        [LocalizedDescription("Command_ReloadStateIDs", typeof(Strings))]
        ReloadStateIDs = 17,

        /// <summary>
        /// Highest value, 18; a new member placed after it needs an explicit number to keep the
        /// numbering continuous.
        /// </summary>
        [LocalizedDescription("Command_RelayState", typeof(Strings))]
        RelayState = 18
    }
}
