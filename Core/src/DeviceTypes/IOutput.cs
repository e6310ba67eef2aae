namespace Core.DeviceTypes
{
    /// <summary>
    /// Признак устройства (выхода) исполнения: реле, оповещатели, исполнительные устройства.
    /// Парный к <see cref="IInput"/>; команды управления таким устройством адресуются его реле.
    /// </summary>
    public interface IOutput
    {
    }
}
