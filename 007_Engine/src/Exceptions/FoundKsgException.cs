using System;
using Core.DeviceTypes;

namespace Engine.Exceptions {
    public class FoundKsgException : Exception {
        public DeviceDescription descr;
        public FoundKsgException(string message, DeviceDescription descr) : base(message) {
            this.descr = descr;
        }
    }
}
