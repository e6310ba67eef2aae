using System.Xml.Serialization;

namespace Core.Common
{
    /// <summary>
    /// Содержит данные для авторизации
    /// </summary>
    public interface IAuthData
    {
        /// <summary>
        /// Credentials are plain settable strings.
        /// </summary>
        string User { get; set; }
        string Password { get; set; }
    }
}
