namespace GarmeNex
{
    /// <summary>Типы выходов (реле) МШС4</summary>
    public enum RelayTypes
    {
        /// <summary>
        /// Values 0–12 are the relay type codes offered by the LocalRelayType1 and LocalRelayType2
        /// editors.
        /// </summary>
        Relay_Disable_0 = 0,
        Relay_Sirena_1 = 1,
        Relay_MalfunctionSignaling_2 = 2,
        Relay_OnAlarm_3 = 3,
        Relay_OnFire_4 = 4,
        Relay_TI_5 = 5,
        Relay_OutOfGuardAlarm_6 = 6,
        Relay_OT_7 = 7,
        Relay_ORS_8 = 8,
        Relay_Reset_9 = 9,
        Relay_ResetTrafficLight_10 = 10,
        Relay_ObNapEkv_11 = 11,
        Relay_rowDisrepairRestart_12 = 12
    }
}
