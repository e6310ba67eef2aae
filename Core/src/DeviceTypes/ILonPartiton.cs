namespace Core.DeviceTypes
{
    /// <summary>
    /// Раздел сегмента: общий тип для нумерации разделов (GetNewNumber).
    /// </summary>
    public interface ILonPartiton
    {
    }
}
