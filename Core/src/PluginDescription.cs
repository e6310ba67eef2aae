/*
 * Immutable record pairing a plugin Type with a device type byte and a subtype byte, all set once
 * in the constructor. They are exposed read-only, with no validation of any argument.
 */
using System;

namespace Core
{
    public class PluginDescription
    {
        private readonly Type type;
        private readonly byte deviceType;
        private readonly byte devicesubType;

        public PluginDescription(Type type, byte deviceType, byte devicesubType)
        {
            this.type = type;
            this.deviceType = deviceType;
            this.devicesubType = devicesubType;
        }

        public Type Type
        {
            get { return type; }
        }

        public byte DeviceType
        {
            get { return deviceType; }
        }
        public byte DevicesubType
        {
            get { return devicesubType; }
        }
    }
}
