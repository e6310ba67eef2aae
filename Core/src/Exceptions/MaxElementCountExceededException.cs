using System;

namespace Core.Exceptions
{
    /// <summary>
    /// Carries the exceeded limit, or -1 when the exception wraps another error.
    /// </summary>
    public class MaxElementCountExceededException : Exception
    {
        private bool canProceed;
        private readonly int maxCount;

        /// <summary>
        /// Превышено максимальное количество элементов
        /// </summary>
        /// <param name="message">Сообщение; "{0}" в нём заменяется на максимальное количество</param>
        /// <param name="maxCount">Максимальное количество элементов</param>
        public MaxElementCountExceededException(string message, int maxCount)
            : base(FormatMessage(message, maxCount))
        {
            this.maxCount = maxCount;
        }

        /// <summary>
        /// Добавление не удалось из-за ошибки; без сообщения берётся сообщение исходной ошибки
        /// </summary>
        /// <param name="message">Сообщение</param>
        /// <param name="innerException">Исходная ошибка</param>
        public MaxElementCountExceededException(string message, Exception innerException)
            : base(string.IsNullOrEmpty(message) && innerException != null ? innerException.Message : message, innerException)
        {
            this.maxCount = -1;
        }

        /// <summary>
        /// Максимальное количество элементов (-1, если неизвестно)
        /// </summary>
        public int MaxCount
        {
            get { return this.maxCount; }
        }

        /// <summary>
        /// Example: ("не более {0}", 64) gives "не более 64"; a null or empty message gives just
        /// "64".
        /// </summary>
        private static string FormatMessage(string message, int maxCount)
        {
            if (string.IsNullOrEmpty(message))
            {
                return maxCount.ToString();
            }
            if (message.Contains("{0}"))
            {
                // A message with "{0}" plus a stray brace or a higher index, such as "{0} {" or
                // "{1}", throws FormatException and is then used as it stands.
                try
                {
                    return string.Format(message, maxCount);
                }
                catch (FormatException)
                {
                    return message;
                }
            }
            return message;
        }

        /// <summary>
        /// Starts false; the exception never reads or sets it, so the value is left to whoever
        /// handles it.
        /// </summary>
        public bool CanProceed
        {
            get { return this.canProceed; }
            set { this.canProceed = value; }
        }
    }
}
