using Core.tree;

namespace Telvanor.GUI.Common.Utility
{
    /// <summary>
    /// Ключи локализации и типов узлов, на которые ссылается перенос на форме разделов.
    /// Без файла локализации ключ показывается как есть, поэтому ключи - читаемый текст.
    /// </summary>
    public static class AutoLoc
    {
        /// <summary>Раздел прибора (переносимый)</summary>
        public const string PARTITION = "Раздел прибора";

        /// <summary>Раздел сегмента: и подпись, и ключ, по которому сегмент создаёт раздел</summary>
        public const string LON_PARTITION = SegmentForm.LonPartitionKey;

        /// <summary>
        /// Key and caption for a device node.
        /// </summary>
        public const string DEVICE = "Устройство";

        /// <summary>Имя типа (Info.TypeName) адресного исполнительного устройства</summary>
        public const string AIU = "АИУ";

        /// <summary>
        /// {0} is a format placeholder and must stay in the key, because the key is shown as is
        /// when there is no localization file.
        /// </summary>
        public const string MAX_ELEMENT_EXCEEDED_MESSAGE2 = "Превышено максимальное количество входов в сегменте ({0})";

        public const string MAX_KPR_EXCEEDED_MESSAGE2 = "Превышено максимальное количество управлений в сегменте ({0})";
    }
}
