using System.Collections.Generic;

namespace Core.Common
{
    /// <summary>
    /// Конфигурация
    /// </summary>
    public interface IConfiguration
    {
        /// <summary>
        /// Returns the raw string; GetBoolParameter falls back to defaultValue.
        /// </summary>
        string GetParameter(string name);
        bool GetBoolParameter(string name, bool defaultValue);
        /// <summary>
        /// Устанавливает временный параметр (при перезапуске обнуляется)
        /// </summary>
        /// <param name="name">Имя параметра</param>
        /// <param name="value">Значение</param>
        void SetParameter(string name, object value);
        /// <summary>
        /// Устанавливает пользовательский параметр (сохраняется в файл)
        /// </summary>
        /// <param name="name">Имя параметра</param>
        /// <param name="value">Значение</param>
        void SetUserParameter(string name, object value);
        /// <summary>
        /// Returns every parameter as an object, so callers must cast each value themselves.
        /// </summary>
        Dictionary<string, object> GetParameters();
        /// <summary>
        /// Writes to the file; the SetUserParameter comment names this as where user parameters are
        /// kept.
        /// </summary>
        void SaveToFile();
    }
}
