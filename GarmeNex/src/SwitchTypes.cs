namespace GarmeNex
{
    /// <summary>Выход, которым управляет считыватель (зона доступа)</summary>
    public enum SwitchTypes
    {
        /// <summary>
        /// The only type listed here; its underlying value is 12.
        /// </summary>
        Switch = 12
    }
}
