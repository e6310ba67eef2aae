using System;

namespace Core
{
    /// <summary>
    /// Адрес устройства сегмента (домен, подсеть, узел, NID).
    /// </summary>
    [Serializable]
    public class LonCustomAddres : IAddres
    {
        /// <summary>Строковый идентификатор типа адреса.</summary>
        public const string STRING_ID = "LonCustomAddres";
    }
}
