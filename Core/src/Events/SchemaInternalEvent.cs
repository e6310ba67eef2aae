/*
 * Represents an event about the schema itself, holding only a SchemaInternalEventType and an
 * integer Value. Every descriptor query returns a fixed neutral answer: empty segment and sender
 * Guids, an empty time, zero device data, false flags and null raw bytes.
 */
namespace Core.Events
{
    using System;
    using System.Runtime.Serialization;

    [DataContract]
    public partial class SchemaInternalEvent : CustomEventDescriptor
    {
        public override Guid GetSegment()
        {
            return Guid.Empty;
        }

        [DataMember]
        public SchemaInternalEventType EventType { get; set; }

        [DataMember]
        public int Value { get; set; }

        public override int GetEventType()
        {
            // Returns a fixed -1; unlike InternalEvent, it does not derive a code from its
            // EventType.
            return -1;
        }

        public override string GetEventTime()
        {
            return string.Empty;
        }

        public override string GetPartitionDescription()
        {
            return string.Empty;
        }

        public override int GetPartition()
        {
            return 0;
        }

        public override int GetSensorNumber()
        {
            return 0;
        }

        public override int GetDeviceType()
        {
            return 0;
        }

        public override int GetDeviceSubType()
        {
            return 0;
        }

        public override int GetID()
        {
            // -2 sets these events apart from InternalEvent, whose GetID returns -1.
            return -2;
        }

        public override bool IsEventRestored()
        {
            return false;
        }

        public override bool IsEventProgramming()
        {
            return false;
        }

        public override byte[] GetRawData()
        {
            return null;
        }

        public override int GetUserNumber()
        {
            return 0;
        }

        public override bool GetAddresType()
        {
            return false;
        }

        public override bool GetUserAddresType()
        {
            return false;
        }

        public override Guid GetSenderGuid()
        {
            return Guid.Empty;
        }

        public override bool IsSaveOnly()
        {
            return false;
        }

        public override object Clone()
        {
            // The copy gets the same EventType through the constructor and then Value, the only
            // other member declared here.
            SchemaInternalEvent clone = new SchemaInternalEvent(this.EventType);
            clone.Value = this.Value;
            return clone;
        }
    }
}
