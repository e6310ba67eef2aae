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
        /// <summary>
        /// Flags combine with |; test one with (rights &amp; UserRights.X) != 0.
        /// </summary>
        ReadOnly = 0x08,
        WriteOnly = 0x10,
        System = 0x20,
        Developer = 0x40,
        Filter = 0x80,
        Repplicator = 0x100,
        /// <summary>
        /// Работа с документами конфигурации (вкладки общих настроек и языка в настройках конфигуратора) - доступ в конфигуратор
        /// </summary>
        CONTROL_DOCUMENTS = Configuration,
        /// <summary>
        /// Equals 0x3F, the six flags from Configuration to System; Developer, Filter, Repplicator
        /// and Move are not included. CONTROL_DOCUMENTS has the same value as Configuration, so the
        /// two cannot be told apart.
        /// </summary>
        Administrator = Configuration | Managment | Service | ReadOnly | WriteOnly | System,
        /// <summary>
        /// Выбор сегментов для чтения в дереве навигации
        /// </summary>
        Move = 0x400,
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
