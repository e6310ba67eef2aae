namespace GarmeNex
{
    /// <summary>Команда управления выходами (35) и ее типы</summary>
    public enum BSheSManagmentCommand
    {
        TurnRelayOff = 0,
        TurnRelayOn = 1,
        TurnRelaysOff = 2,
        TurnRelaysOn = 3,
        /// <summary>
        /// Group command code. Values 0 to 3 are its types.
        /// </summary>
        ManagmentGroup = 35
    }
}
