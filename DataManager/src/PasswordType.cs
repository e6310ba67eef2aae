namespace DataManager
{
    /// <summary>
    /// Значения типа пароля аппаратного пользователя (HWUser.PasswordType):
    /// 0 - постоянный цифровой код, 1 - бесконтактный ключ, 2 - без доступа
    /// </summary>
    public static class PasswordType
    {
        /// <summary>
        /// Value 1, the contactless key, has no constant here.
        /// </summary>
        public const byte STATIC = 0;
        public const byte DISABLED = 2;
    }
}
