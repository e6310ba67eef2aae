using System.Collections.Generic;
using Core.Common;

namespace DataManager.Utils
{
    /// <summary>
    /// Интерфейс обертки для доступа к информации об Hardware- и EMAO- серверах
    /// </summary>
    public interface IHWServerListRetreiver
    {
        /// <summary>
        /// Получение данных для всех HW- и EMAO- серверов в системе
        /// </summary>
        IEnumerable<Core.Common.HWServerData> GetHWServersData();
    }
}
