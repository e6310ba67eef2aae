/*
 * Supplies the adapter name choices for a segment: an empty entry plus every name in the segment's
 * DeviceList that contains one of the name templates of the network adapter that LonInterface
 * points to. ConvertTo rebuilds this list on each call and maps a stored name to its display text.
 */
using System.Collections.Generic;
using Core.Common;
using Localization;
using System;
using Core.DeviceTypes;
using Engine;

namespace GarmeNex.segment
{
    internal class AdapterNameConverterString : CustomTypeToStringConverter<string>
    {
        public override void FillModes()
        {
        }

        public override void FillModes(Core.BaseCustomInfo info)
        {
            modes.Clear();
            modes.Add(string.Empty, LocString.KeyToString("@+segment_CustomInfoID627"));
            var interfaceID = ((CustomInfo) info).LonInterface;
            // Without a chosen interface, or with no tree node for it, only the empty entry is
            // offered.
            if (interfaceID == Guid.Empty) return;
            var node = ApplicationManager.Instance.GetDataController().GetNode(this, interfaceID);
            if (node == null) return;
            var adapter = node.Info as NetworkAdapter;
            var hwData = ApplicationManager.Instance.GetDataController().GetHWServerDataById(((CustomInfo)info).HWServer);
            string address = "local";
            // With no hardware server record, the device list is fetched for the local address and
            // stored on the info; otherwise the list already held in DeviceList is used as is.
            if (hwData != null)
            {
                address = string.Format("{0}:{1}", hwData.Name, hwData.Port);
            }
            else
                ((CustomInfo) info).DeviceList = ApplicationManager.Instance.GetDeviceList(address, node.SegmentGuid);
            foreach (var template in adapter.NameTemplate())
            {
                foreach (KeyValuePair<string, string> dev in ((CustomInfo)info).DeviceList)
                {
                    // This is a substring match, so a device name is offered if it contains the
                    // template anywhere; a name that matches several templates is added only once.
                    if (dev.Key.IndexOf(template) == -1) continue;
                    if (!modes.ContainsKey(dev.Key))
                    {
                        modes.Add(dev.Key, dev.Key);
                    }
                }
            }
        }

        public override object ConvertTo(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (value is string && destinationType == typeof(string))
            {
                if (context != null)
                    FillModes(context.Instance as Core.BaseCustomInfo);
                foreach (KeyValuePair<string, string> k in modes)
                {
                    if (k.Key.Equals(value))
                    {
                        return k.Value;
                    }
                }
                // A name missing from the rebuilt list is shown as stored, while a value that is
                // not a string shows the empty-choice text.
                return value;
            }
            return LocString.KeyToString("@+segment_CustomInfoID627");
        }
    }
}
