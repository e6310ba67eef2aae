using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Core.Events
{
    /// <summary>
    /// Базовый класс для создания объектов-дескрипторов событий
    /// </summary>
    [DataContract()]
    [KnownType("GetKnownTypes")]
    public abstract class CustomEventDescriptor : ICloneable
    {
        /// <summary>
        /// This method is named in the KnownType attribute so the data contract serializer accepts
        /// these subclasses where the base type is declared. A new subclass must be listed here to
        /// be serialized that way.
        /// </summary>
        public static IEnumerable<Type> GetKnownTypes()
        {
            yield return typeof(InternalEvent);
            yield return typeof(SegmentEvent);
            yield return typeof(TrafficEvent);
            yield return typeof(SchemaInternalEvent);
        }

        /// <summary>
        /// Тип события
        /// </summary>
        /// <returns>int</returns>
        public abstract int GetEventType();
        /// <summary>
        /// Время формирования события
        /// </summary>
        /// <returns>string</returns>
        public abstract string GetEventTime();
        /// <summary>
        /// Сегмент формирования события
        /// </summary>
        /// <returns>Guid</returns>
        public abstract Guid GetSegment();
        /// <summary>
        /// Описание раздела, если событие связано с разделами
        /// </summary>
        /// <returns>string</returns>
        public abstract string GetPartitionDescription();
        /// <summary>
        /// Номер раздела, если событие связано с разделами
        /// </summary>
        /// <returns>int</returns>
        public abstract int GetPartition();
        public abstract int GetSensorNumber();
        /// <summary>
        /// Тип устройства
        /// </summary>
        /// <returns>int</returns>
        public abstract int GetDeviceType();
        /// <summary>
        /// Подтип устройства
        /// </summary>
        /// <returns>int</returns>
        public abstract int GetDeviceSubType();
        /// <summary>
        /// Номер события
        /// </summary>
        /// <returns>int</returns>
        public abstract int GetID();

        public abstract bool IsEventRestored();

        public abstract bool IsEventProgramming();

        public abstract byte[] GetRawData();

        public abstract int GetUserNumber();

        public abstract bool GetAddresType();

        public abstract bool GetUserAddresType();

        public abstract Guid GetSenderGuid();

        public abstract bool IsSaveOnly();

        /// <summary>
        /// Returns null rather than throwing when the clone is not a T. On these types this
        /// instance method takes precedence over IClonableExtensions.Clone.
        /// </summary>
        public T Clone<T>() where T : CustomEventDescriptor
        {
            return this.Clone() as T;
        }

        public abstract object Clone();

        /// <summary>
        /// Строка с номером типа(в представлении на кодировочной табличке)
        /// </summary>
        /// <returns>string - код типа устройства</returns>
        public override string ToString()
        {
            // Event type in uppercase hex without a prefix, so 26 gives "1A".
            return String.Format("{0:X}", GetEventType());
        }
    }
}
