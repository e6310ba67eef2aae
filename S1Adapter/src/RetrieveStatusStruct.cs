/*
 * Keeps three status counters for transmission errors, layer 2 receptions and layer 3
 * transmissions, each starting at zero and exposed as an int by a getter.
 */
using System;

namespace S1Adapter
{
    using ul = System.UInt32;
    using us = System.UInt16;
    using uc = System.Byte;
    using Core;

    public partial class RetrieveStatusStruct: IRetrieveStatus
    {
        /// <summary>
        /// A new instance reports zero for every counter.
        /// </summary>
        public RetrieveStatusStruct()
        {
            this.transmissionErrors = 0;
            this.layer2Received = 0;
            this.layer3Transmitted = 0;
        }

        public int GetLayer2Received()
        {
            return this.layer2Received;
        }

        public int GetTransmissionErrors()
        {
            return this.transmissionErrors;
        }

        public int GetLayer3Transmitted()
        {
            return this.layer3Transmitted;
        }
    }
}
