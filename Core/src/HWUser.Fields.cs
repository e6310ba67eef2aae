namespace Core
{
    /// <summary>
    /// Пользователь на основном контроллере: поля
    /// </summary>
    public partial class HWUser
    {
        #region область полей

        /// <summary>
        /// Тип устройства-владельца пользователя
        /// </summary>
        protected byte ownerType;

        /// <summary>
        /// Подтип устройства-владельца пользователя
        /// </summary>
        protected byte ownerSubType;

        /// <summary>
        /// Номер группы пользователей
        /// </summary>
        protected int groupNumber;

        /// <summary>
        /// Номер пользователя
        /// </summary>
        protected int userNumber;

        /// <summary>
        /// Тип пароля
        /// </summary>
        protected byte passwordType;

        /// <summary>
        /// Код пользователя (null, пока не задан или не прочитан)
        /// </summary>
        protected byte[] password;

        /// <summary>
        /// Тип пользователя (1 - системный)
        /// </summary>
        protected byte userType;

        /// <summary>
        /// Логин
        /// </summary>
        protected string login;

        /// <summary>
        /// Признак изменения (кода пользователя)
        /// </summary>
        protected bool isChanged;

        #endregion
    }
}
