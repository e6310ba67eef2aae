namespace Core.DeviceTypes
{
    /// <summary>
    /// Признак устройства (входа) управления: такие устройства включаются в раздел
    /// наравне с входами (<see cref="IInput"/>) и считаются счётчиком управлений сегмента.
    /// </summary>
    public interface IManagment
    {
    }
}
