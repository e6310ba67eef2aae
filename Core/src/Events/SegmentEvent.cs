/*
 * Wraps one 16-byte raw record tied to a segment, together with its sequence number and the
 * segment's id. It adds decoded fields such as partition, sensor, device, user, time, descriptions
 * and related Guids, which callers fill in through the setters. The constructor copies the raw
 * bytes, and the CustomEventDescriptor overrides report the decoded fields. GetHex, GetHex1 and
 * GetHex2 render the raw bytes as text or as two 64-bit integers. GetSenderGuid chooses which
 * stored Guid names the sender from the device type and event type. Clone rebuilds the event
 * through the constructor, so the copy owns its own byte array.
 */
namespace Core.Events
{
    using System;
    using System.Runtime.Serialization;

    [DataContract]
    public class SegmentEvent : CustomEventDescriptor
    {
        /// <summary>
        /// Bounds of the inclusive event-type range, 56 through 63, that IsEventProgramming reports
        /// as true.
        /// </summary>
        private const byte minProgramingEvent = 56;
        private const byte maxProgramingEvent = 63;

        [DataMember]
        private readonly byte[] data;

        [DataMember]
        private readonly int number;

        [DataMember]
        private readonly Guid segmentGuid;

        public SegmentEvent(Guid segmentGuid, int number, byte[] data)
        {
            this.number = number;
            this.segmentGuid = segmentGuid;
            // Array.Copy throws if data is null or has fewer than 16 bytes; longer arrays are cut
            // to their first 16, and the event never shares the caller's buffer.
            this.data = new byte[16];
            Array.Copy(data, this.data, 16);

            this.SegmentDescription = string.Empty;
            this.PartitionDescription = string.Empty;
            this.DeviceDescription = string.Empty;
            this.EventTime = string.Empty;
            // -1 marks that no user number has been set; the description strings start empty
            // rather than null.
            this.UserNumber = -1;
        }

        [DataMember]
        public bool AddresType { get; set; }

        [DataMember]
        public bool UserType { get; set; }

        [DataMember]
        public int UserNumber { get; set; }

        [DataMember]
        public int SensorAddres { get; set; }

        [DataMember]
        public int PartitionNumber { get; set; }

        [DataMember]
        public short NodeNumber { get; set; }

        [DataMember]
        public short DeviceType { get; set; }

        [DataMember]
        public short DeviceSubType { get; set; }

        [DataMember]
        public bool NewEvent { get; set; }

        [DataMember]
        public short EventType { get; set; }

        [DataMember]
        public string EventTime { get; set; }

        [DataMember]
        public string SegmentDescription { get; set; }

        [DataMember]
        public string PartitionDescription { get; set; }

        [DataMember]
        public string DeviceDescription { get; set; }

        [DataMember]
        public string EventDescriptionKey { get; set; }

        [DataMember]
        public string PathDescription { get; set; }

        [DataMember]
        public Guid PartitionGuid { get; set; }

        [DataMember]
        public Guid NodeGuid { get; set; }

        [DataMember]
        public Guid SensorGuid { get; set; }

        [DataMember]
        public Guid UserGuid { get; set; }

        /// <summary>
        /// Unlike the neighbouring properties, ParserID, ParserName, EventMode and IsSaveOnlyEvent
        /// carry no DataMember attribute and are not serialized.
        /// </summary>
        public int ParserID { get; set; }

        public string ParserName { get; set; }

        /// <summary>
        /// Reads bytes 0 to 7 as a little-endian 64-bit value: byte i lands at bits 8i, so
        /// data[0]=0x01 and data[1]=0x02 with the rest zero give 0x0201, or 513. With a 16-byte
        /// array the loop runs 8 times, and a byte 7 of 0x80 or more sets the sign bit and makes
        /// the result negative.
        /// </summary>
        public long GetHex1()
        {
            long Value = 0;
            for (int i = 0; i < (this.data.Length / 2); i++)
            {
                long val = (long)this.data[i];
                Value |= (val << (i * 8));
            }

            return Value;
        }

        /// <summary>
        /// Same little-endian assembly over bytes 8 to 15, so together with GetHex1 it covers all
        /// 16 raw bytes.
        /// </summary>
        public long GetHex2()
        {
            long Value = 0;
            for (int i = 0; i < (this.data.Length / 2); i++)
            {
                long val = (long)this.data[i + 8];
                Value |= (val << (i * 8));
            }

            return Value;
        }

        public override int GetEventType()
        {
            return this.EventType;
        }

        public override string GetEventTime()
        {
            return this.EventTime;
        }

        public override Guid GetSegment()
        {
            return this.segmentGuid;
        }

        public override string GetPartitionDescription()
        {
            return this.PartitionDescription;
        }

        public override int GetPartition()
        {
            return this.PartitionNumber;
        }

        public override int GetSensorNumber()
        {
            return this.SensorAddres;
        }

        public override int GetDeviceType()
        {
            return this.DeviceType;
        }

        public override int GetDeviceSubType()
        {
            return this.DeviceSubType;
        }

        public EventMode EventMode { get; set; }

        public override int GetID()
        {
            return this.number;
        }

        public override bool IsEventRestored()
        {
            // An event counts as restored whenever NewEvent is false, which is its default until a
            // caller sets it.
            return !this.NewEvent;
        }

        public override bool IsEventProgramming()
        {
            // Both bounds are inclusive, so event types 56 and 63 are programming events while 55
            // and 64 are not.
            if (this.GetEventType() <= (int)maxProgramingEvent && this.GetEventType() >= (int)minProgramingEvent)
            {
                return true;
            }

            return false;
        }

        public override byte[] GetRawData()
        {
            // Returns the internal array itself, not a copy, so changes made by the caller alter
            // this event's bytes.
            return this.data;
        }

        [DataMember]
        public bool IsCorrect { get; set; }

        public override int GetUserNumber()
        {
            return this.UserNumber;
        }

        public override bool GetAddresType()
        {
            return this.AddresType;
        }

        public override bool GetUserAddresType()
        {
            return this.UserType;
        }

        /// <summary>
        /// Produces the event number followed by all 16 bytes as two-digit uppercase hex; number 7
        /// with bytes 01, AB and so on gives "7: 01 AB ...". It returns an empty string if the
        /// array holds fewer than 16 bytes.
        /// </summary>
        public string GetHex()
        {
            if (this.data.Length > 15)
            {
                return string.Format(
                    "{0}: {1:X2} {2:X2} {3:X2} {4:X2} {5:X2} {6:X2} {7:X2} {8:X2} {9:X2} {10:X2} {11:X2} {12:X2} {13:X2} {14:X2} {15:X2} {16:X2}",
                    this.number,
                    this.data[0],
                    this.data[1],
                    this.data[2],
                    this.data[3],
                    this.data[4],
                    this.data[5],
                    this.data[6],
                    this.data[7],
                    this.data[8],
                    this.data[9],
                    this.data[10],
                    this.data[11],
                    this.data[12],
                    this.data[13],
                    this.data[14],
                    this.data[15]);
            }

            return string.Empty;
        }

        public override Guid GetSenderGuid()
        {
            // Both bounds are exclusive, so only device types 22 to 27 take the first branch.
            // There, event type 58 yields UserGuid and any other type yields NodeGuid, while all
            // other device types yield PartitionGuid.
            if (this.GetDeviceType() > 21 && this.GetDeviceType() < 28)
            {
                if (this.EventType == 58)
                {
                    return this.UserGuid;
                }
                else
                {
                    return this.NodeGuid;
                }
            }
            else
            {
                return this.PartitionGuid;
            }
        }

        public bool IsSaveOnlyEvent { get; set; }

        public override bool IsSaveOnly()
        {
            return this.IsSaveOnlyEvent;
        }

        public override object Clone()
        {
            // The constructor copies data again, so the clone's raw bytes are independent of the
            // original; every settable property is then copied across by assignment.
            SegmentEvent clone = new SegmentEvent(this.segmentGuid, this.number, this.data);
            clone.AddresType = this.AddresType;
            clone.UserType = this.UserType;
            clone.UserNumber = this.UserNumber;
            clone.SensorAddres = this.SensorAddres;
            clone.PartitionNumber = this.PartitionNumber;
            clone.NodeNumber = this.NodeNumber;
            clone.DeviceType = this.DeviceType;
            clone.DeviceSubType = this.DeviceSubType;
            clone.NewEvent = this.NewEvent;
            clone.EventType = this.EventType;
            clone.EventTime = this.EventTime;
            clone.SegmentDescription = this.SegmentDescription;
            clone.PartitionDescription = this.PartitionDescription;
            clone.DeviceDescription = this.DeviceDescription;
            clone.EventDescriptionKey = this.EventDescriptionKey;
            clone.PathDescription = this.PathDescription;
            clone.PartitionGuid = this.PartitionGuid;
            clone.NodeGuid = this.NodeGuid;
            clone.SensorGuid = this.SensorGuid;
            clone.UserGuid = this.UserGuid;
            clone.ParserID = this.ParserID;
            clone.EventMode = this.EventMode;
            clone.IsCorrect = this.IsCorrect;
            clone.ParserName = this.ParserName;
            clone.IsSaveOnlyEvent = this.IsSaveOnlyEvent;
            return clone;
        }
    }
}
