using Core.DeviceTypes;

namespace Core.DeviceTypes
{
    /// <summary>
    /// Вид сработки устройства или входа.
    /// </summary>
    public enum ControlType
    {
        /// <summary>
        /// Every non-zero value is a separate bit, so kinds can be combined. New values need an
        /// unused power of two.
        /// </summary>
        NotDefine = 0,
        /// <summary>
        /// Пожарное
        /// </summary>
        Fire = 1,
        /// <summary>
        /// Охранное
        /// </summary>
        Guard = 2,
        /// <summary>
        /// Технологическое
        /// </summary>
        Technology = 4,
        /// <summary>
        /// Неиспользуемое
        /// </summary>
        NotUsed = 8,
        /// <summary>
        /// Управление
        /// </summary>
        Management = 16,
        Drimm = 32,
        MK = 64,
        AK = 128,
        CoAKD = 256,
        AD = 512
    }
    public interface IInput
    {
        ControlType GetControlType();
    }
}
