namespace Engine.Guardant
{
    /// <summary>
    /// KeyFound is 0, so a field of this type that was never assigned reads as KeyFound.
    /// </summary>
    public enum GuardantKeyState
    {
        /// <summary>
        /// Ключ найден
        /// </summary>
        KeyFound = 0,

        /// <summary>
        /// Ключ не найден
        /// </summary>
        KeyNotFound = 1,

        /// <summary>
        /// Выход за рамки лицензии
        /// </summary>
        OutOfLicense = 2,

        /// <summary>
        /// Программа работает в демо-режиме
        /// </summary>
        Demo = 3,

        /// <summary>
        /// Ошибка при работе с ключом
        /// </summary>
        Error = 4
    }
}
