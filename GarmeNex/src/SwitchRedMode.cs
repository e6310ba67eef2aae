namespace GarmeNex
{
    /// <summary>Режим красного индикатора прибора (см. SwitchRedModeConverter)</summary>
    public enum SwitchRedMode
    {
        /// <summary>
        /// The only mode listed here; its underlying value is 3, not 0.
        /// </summary>
        atBoardWithTraits = 3
    }
}
