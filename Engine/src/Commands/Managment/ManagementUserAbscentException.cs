using System;

namespace Engine.Commands.Managment
{
    /// <summary>
    /// Для команды управления с авторизацией не найден пользователь или его пароль.
    /// </summary>
    public class ManagementUserAbscentException : Exception
    {
        /// <summary>
        /// Thrown by ManagmentCommand.GetArray when the user node is missing or has no UserInfo.
        /// </summary>
        public ManagementUserAbscentException()
            : base("Не найден пользователь, от имени которого выполняется команда управления")
        {
        }
    }
}
