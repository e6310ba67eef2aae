/*
 * Base for LON network adapters. Each subclass lists the name parts of the devices it serves, and
 * deletion is allowed only for an adapter that is not its segment's own adapter node.
 */
using System;
using System.Xml.Serialization;
using Localization;
using System.ComponentModel;
using Core.DeviceTypes;
namespace Core.DeviceTypes
{
    public abstract class NetworkAdapter:LonDevice
    {
        public static string TypeDescription()
        {
            return LocString.KeyToString("NetworkAdapterID110");
        }

        /// <summary>Части имен устройств, которые обслуживает адаптер этого типа</summary>
        public abstract string[] NameTemplate();
        [XmlIgnore]
        [Browsable(false)]
        public bool EnablerDelete
        {
            get
            {
                // Returns false when the owner's segment info is not a Segment or names this node
                // as its adapter; Owner.Segment must be set.
                var segment = Owner.Segment.Info as Segment;
                if (segment == null) return false;
                if (segment.GetAdapterNode() == Owner.Guid) return false;
                return true;
            }
        }
    }
}
