/*
 * Copies a SegmentState and tags it with the Guid of its segment, so the state can be serialized
 * by data contract together with that identity.
 */
using System;
using System.Runtime.Serialization;

namespace Core.Managment
{
    [DataContract()]
    public class ExchangeSegmentState : SegmentState
    {
        /// <summary>
        /// идентификатор сегмента
        /// </summary>
        [DataMember()]
        private Guid segmentGuid;

        /// <summary>
        /// Copies the connection, CRC, key and server error fields from the given state.
        /// SystemServerError is set to false no matter what the source holds.
        /// </summary>
        public ExchangeSegmentState(Guid segmentGuid, SegmentState segmentState)
            :base(segmentState.IsStarted, segmentState.IncorrectCRC)
        {
            this.segmentGuid = segmentGuid;
            connectionError = segmentState.ConnectionError;
            errorMessage = segmentState.ErrorMessage;
            this.ConnectionWarning = segmentState.ConnectionWarning;
            this.guardantKeyNotFound = segmentState.GuardantKeyNotFound;
            this.hardwareServerError = segmentState.HardwareServerError;
            this.IncorrectCRC = segmentState.IncorrectCRC;
            this.SystemServerError = false;
        }

        public Guid Guid
        {
            get { return segmentGuid; }
        }
    }
}
