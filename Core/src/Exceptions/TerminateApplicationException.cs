using System;

namespace Core.Exceptions
{
    /// <summary>
    /// Ошибка, после которой работа приложения невозможна: приложение должно завершиться.
    /// </summary>
    public class TerminateApplicationException : Exception
    {
        /// <summary>
        /// The message is fixed; handlers act on the type alone.
        /// </summary>
        public TerminateApplicationException()
            : base("The application cannot continue and must be terminated")
        {
        }
    }
}
