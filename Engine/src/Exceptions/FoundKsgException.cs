/*
 * Exception that can carry a DeviceDescription in its public descr field. The parameterless
 * constructor uses a fixed message and leaves descr null.
 */
using System;
using Core.DeviceTypes;

namespace Engine.Exceptions {
    public class FoundKsgException : Exception {
        public DeviceDescription descr;
        public FoundKsgException() : base("Найден другой коммуникационный контроллер сегмента") {
        }
        public FoundKsgException(string message, DeviceDescription descr) : base(message) {
            this.descr = descr;
        }
    }
}
