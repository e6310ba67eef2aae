namespace GarmeNex
{
    /// <summary>Выход, связанный с группой пользователей (зона доступа считывателя)</summary>
    public enum TypeELRO
    {
        /// <summary>
        /// The value is explicit, so adding members never shifts it.
        /// </summary>
        UserGroup = 12
    }
}
