using System;

namespace Core.DeviceTypes
{
    /// <summary>
    /// Input and output are reported by two separate methods rather than by one value.
    /// </summary>
    public interface IInputOutput
    {
        bool IsInput();
        bool IsOutput();
        Guid GetCurrentNode();
        ControlType GetControlType();
        /// <summary>
        /// The owner and child guids together identify both ends of the input or output.
        /// </summary>
        Guid GetInputOutputOwnerGuid();
        Guid GetInputOutputChildGuid();
        /// <summary>
        /// Требуется ли вывод устройства на графическую часть схемы. Встречается в БШВ-ТМ-01-2 и МШВЭ4.
        /// </summary>
        bool IsOutputForSchemas();
    }
}
