using System;

namespace Core.Common.Descriptions
{
    /// <summary>Для режима отображения не зарегистрирован визитор, строящий описание ноды</summary>
    public class NoRegisteredVisitorException : Exception
    {
        /// <summary>Режим, для которого визитор не найден</summary>
        private readonly int viewMode;

        /// <summary>Создаёт исключение</summary>
        /// <param name="viewMode">Режим, для которого визитор не найден</param>
        /// <param name="innerException">Исходное исключение</param>
        public NoRegisteredVisitorException(int viewMode, Exception innerException)
            : base(string.Format("No description visitor is registered for view mode {0}", viewMode), innerException)
        {
            // The mode is kept so handlers can read it. For mode 3 the message ends with "view
            // mode 3".
            this.viewMode = viewMode;
        }

        /// <summary>Режим, для которого визитор не найден</summary>
        public int ViewMode
        {
            get { return this.viewMode; }
        }
    }
}
