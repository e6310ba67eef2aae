/*
 * Describes an event raised inside the program rather than decoded from device bytes. It carries a
 * segment id, a typed kind, a timestamp and a free-text message, plus display and persistence
 * flags. It answers the CustomEventDescriptor queries with fixed neutral values for every
 * device-related question, so code that consumes descriptors can treat it like any other event.
 * Clone builds an independent copy through the three-argument constructor.
 */
namespace Core.Events
{
    using System;
    using System.Globalization;
    using System.Runtime.Serialization;

    [DataContract]
    public class InternalEvent : CustomEventDescriptor
    {
        /// <summary>
        /// Private but marked DataMember, so the data contract serializer still writes and reads
        /// it; GetSegment returns it.
        /// </summary>
        [DataMember]
        private readonly Guid segmentGuid;

        [DataMember]
        private readonly DateTime eventDateTime;

        /// <summary>
        /// Sets the defaults a new event starts with: empty message, hidden, not done, savable and
        /// counter 0. Value, ParserID and EventDescriptionKey keep their type defaults.
        /// </summary>
        public InternalEvent(Guid segmentGuid, InternalEventType eventType, DateTime eventDateTime)
        {
            this.segmentGuid = segmentGuid;
            this.EventType = eventType;
            this.Message = string.Empty;
            this.eventDateTime = eventDateTime;
            this.Visible = false;
            this.Done = false;
            this.Savable = true;
            this.EventManagerCounter = 0;
        }

        public InternalEvent(Guid segmentGuid, InternalEventType eventType, DateTime eventDateTime, string message)
            : this(segmentGuid, eventType, eventDateTime)
        {
            // A null message is stored as empty, so Message never starts out null; later
            // assignments through the setter are not checked.
            this.Message = message ?? string.Empty;
        }

        [DataMember]
        public string EventDescriptionKey { get; set; }

        [DataMember]
        public int ParserID { get; set; }

        [DataMember]
        public bool Visible { get; set; }

        [DataMember]
        public bool Savable { get; set; }

        [DataMember]
        public bool Done { get; set; }

        public override Guid GetSegment()
        {
            return this.segmentGuid;
        }

        [DataMember]
        public InternalEventType EventType { get; set; }

        [DataMember]
        public int Value { get; set; }

        [DataMember]
        public string Message { get; set; }

        /// <summary>
        /// Has no DataMember attribute, so it is not part of the serialized contract.
        /// </summary>
        [Obsolete]
        public int EventManagerCounter { get; set; }

        public override object Clone()
        {
            // The constructor resets EventManagerCounter to 0 and it is not copied afterwards, so
            // a clone always starts with a counter of 0.
            InternalEvent clone = new InternalEvent(this.segmentGuid, this.EventType, this.eventDateTime);
            clone.Message = this.Message;
            clone.Visible = this.Visible;
            clone.Done = this.Done;
            clone.Savable = this.Savable;
            clone.Value = this.Value;
            clone.EventDescriptionKey = this.EventDescriptionKey;
            clone.ParserID = this.ParserID;
            return clone;
        }

        public override int GetEventType()
        {
            // Adds the enum's integer value to Consts.InternalEventTypeCode; an enum member with
            // value 3 gives that constant plus 3.
            return Consts.InternalEventTypeCode + (int)this.EventType;
        }

        public override string GetEventTime()
        {
            // Formatted with the current culture, so the same instant yields different text on
            // machines with different regional settings.
            return this.eventDateTime.ToString(CultureInfo.CurrentCulture);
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

        public override int GetID() //Если id равен -1 событие InternalEvent
        {
            return -1;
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
    }
}
