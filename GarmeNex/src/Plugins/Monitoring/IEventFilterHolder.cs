
namespace GarmeNex.Plugins.Monitoring
{
    /// <summary>
    /// интерфейс для представления фильтра событий
    /// </summary>
    public interface IEventFilterHolder
    {
        /// <summary>
        /// Получить фильтр событий
        /// </summary>
        /// <returns></returns>
        EventFilter GetEventFilter();
    }
}
