/*
 * Wraps one TrafficData reading with the Guid of the segment it belongs to, so it can travel as an
 * event descriptor. Only the segment and the reading carry data and are serialized. Every other
 * event accessor returns a fixed value: type -1, ID -3, empty strings, zeros, false, an empty Guid
 * or null raw data.
 */
using System;
using System.Runtime.Serialization;

namespace Core.Events
{
    [DataContract]
    public class TrafficEvent : CustomEventDescriptor
    {
        [DataMember]
        private readonly Guid segmentGuid;
        private TrafficData value;

        /// <summary>
        /// The reading is stored as given, without copying, so later changes to that object show
        /// through Value.
        /// </summary>
        public TrafficEvent(Guid segmentGuid, TrafficData value)
        {
            this.segmentGuid = segmentGuid;
            this.Value = value;
        }

        public override Guid GetSegment()
        {
            return this.segmentGuid;
        }

        /// <summary>
        /// Serialized through the property rather than the backing field, which has no DataMember
        /// attribute.
        /// </summary>
        [DataMember]
        public TrafficData Value
        {
            get { return this.value; }
            set { this.value = value; }
        }

        #region IEvent Members

        public override int GetEventType()
        {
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
            return -3;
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

        /// <summary>
        /// Copies deeply by cloning the reading as well; a null Value makes this throw
        /// NullReferenceException.
        /// </summary>
        public override object Clone()
        {
            return new TrafficEvent(this.GetSegment(), this.Value.Clone() as TrafficData);
        }

        #endregion
    }
}
