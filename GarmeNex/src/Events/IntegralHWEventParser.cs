/*
 * Fills in the device and segment descriptions of a segment event after the base parser has
 * validated it. The device text is chosen by device-type range: a localized segment-and-node
 * pattern for types below 22, or the node's own text for types 22 to 27. The node's Info.Name is
 * appended in parentheses when one exists.
 */
using Core.DeviceTypes;
using Core.Events;
using Core.tree;
using Engine;
using Localization;

namespace GarmeNex.Events
{
    internal class IntegralHWEventParser : BaseHWEventParser
    {
        protected override void ProcessDescription(SegmentEvent sEvent)
        {
            base.ProcessDescription(sEvent);
            // Events the base parser marks as incorrect keep whatever the base set and get no
            // descriptions here.
            if (!sEvent.IsCorrect) return;

            string desc = "";

            var segmentNode = dc.GetNode(this, sEvent.GetSegment());
            DeviceDescription description = ApplicationManager.Instance.GetDevicesCollection().
                GetDeviceDescription(sEvent.GetDeviceType(), sEvent.GetDeviceSubType());
            // With no registered device description, desc stays empty, so DeviceDescription is
            // cleared to "".
            if (description != null)
            {
                var node = dc.GetNode(this, sEvent.GetSegment(), sEvent.NodeNumber);

                if (segmentNode != null)
                {
                    // Types 0 to 14 use the ID7 pattern and types 15 to 21 use the ID6 pattern.
                    // Both patterns take the segment address and the node number.
                    if (sEvent.GetDeviceType() < 15)
                        desc = string.Format(LocString.KeyToString("@+IntegralSegmentEventID7"),
                                             segmentNode.CustomAddres, sEvent.NodeNumber);

                    if (sEvent.GetDeviceType() > 14 && sEvent.GetDeviceType() < 22)
                        desc = string.Format(LocString.KeyToString("@+IntegralSegmentEventID6"),
                                             segmentNode.CustomAddres, sEvent.NodeNumber);
                }
                // Types 22 to 27 take the node's own text instead. Any other type leaves desc
                // empty unless an earlier branch set it.
                if (sEvent.GetDeviceType() > 21 && sEvent.GetDeviceType() < 28 && node != null) desc = node.Text;
                if (!string.IsNullOrEmpty(desc) && node != null && !string.IsNullOrEmpty(node.Info.Name))
                    desc = string.Format("{0} ({1})", desc, node.Info.Name);
            }
            sEvent.DeviceDescription = desc;
            // The segment description is set whenever the segment node exists, even if no device
            // description was found.
            if (segmentNode != null) sEvent.SegmentDescription = segmentNode.Text;
        }
    }
}
