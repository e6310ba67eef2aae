namespace Core.EmbeddedInfos
{
    /// <summary>
    /// Информация, содержащая встроенные объекты (разделы, реле и т.п.).
    /// </summary>
    public interface IEmbeddedInfoContainer
    {
    }
}
