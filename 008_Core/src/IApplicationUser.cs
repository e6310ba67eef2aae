using System;
using System.Xml.Serialization;

using Core.Common;

namespace Core
{
    /// <summary>
    /// Возможные права доступа
    /// </summary>
    public enum UserRights
    {
        /// <summary>
        /// Доступ в конфигуратор
        /// </summary>
        Configuration = 0x01,        		
        /// <summary>
        /// Доступ в упроавление
        /// </summary>
        Managment = 0x02,
        /// <summary>
        /// Доступ в настройки
        /// </summary>
        Service = 0x04,
    }

    public interface IApplicationUser
    {        
        int GetUserID();
        string GetUserName();
        UserRights GetUserRights();
        Guid GetUserGuid();
        byte[] GetUserPassword();
    }
}
