namespace Core.EmbeddedInfos
{
    /// <summary>
    /// Returns the count as an int; a zero result needs its own handling.
    /// </summary>
    public interface ICustomPartitionContainer : IEmbeddedInfoContainer
    {
        /// <summary>
        /// Количество разделов
        /// </summary>
        //Возвращает максимальное количество разделов или 0 в случае ограничения по строкам таблиц
        int GetPartitionCount();
    }
}
