namespace Core.Programmers
{
    /// <summary>
    /// Программатор устройства, которое хранит контрольные суммы своих блоков памяти.
    /// </summary>
    public interface ICheckCRC
    {
        /// <summary>Получить проверяльщик контрольных сумм для устройства.</summary>
        BaseCheckerCRC GetCheckerCRC(DeviceCustomInfo info);
    }
}
