/*
 * Supplies the LonInterface choices for a segment: Guid.Empty plus each direct child of the owning
 * segment node whose info is a NetworkAdapter, shown by its node text. ConvertTo rebuilds the
 * choices on each call and resets the property to Guid.Empty when the stored Guid is no longer
 * among them.
 */
using System.Collections.Generic;
using Core.Common;
using Core.DeviceTypes;
using Engine;
using Localization;
using System;
using Core.tree;

namespace GarmeNex.segment
{
    internal sealed class NetInterfaceConverter : CustomTypeToStringConverter<Guid>
    {
        public override void FillModes()
        {
        }

        public override void FillModes(Core.BaseCustomInfo info)
        {
            modes.Clear();
            modes.Add(Guid.Empty, LocString.KeyToString("@+segment_CustomInfoID627"));
            var ownerNode = info != null ? info.Owner : null;
            // An info with no owner, or with an owner that is not a SegmentTreeNode, gets only the
            // empty choice.
            if (!(ownerNode is SegmentTreeNode)) return;
            var node = (SegmentTreeNode) ownerNode;
            foreach (var item in node.Nodes)
            {
                var childNode = item as CustomTreeNode;
                if (childNode != null)
                {
                    if (childNode.Info is NetworkAdapter)
                        modes.Add(childNode.Guid, childNode.Text);
                }
            }
        }

        public override object ConvertTo(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (value is Guid && destinationType == typeof(string))
            {
                if (context != null)
                    FillModes(context.Instance as Core.BaseCustomInfo);
                foreach (KeyValuePair<Guid, string> pair in modes)
                {
                    if (pair.Key.Equals(value))
                    {
                        return pair.Value;
                    }
                }
                // This write goes through the LonInterface setter, so in server mode it also
                // clears the adapter name; values that are not a Guid fall through to the
                // empty-choice text.
                if (context != null && context.Instance is CustomInfo)
                    ((CustomInfo)(context.Instance)).LonInterface = Guid.Empty;
            }
            return LocString.KeyToString("@+segment_CustomInfoID627");
        }
    }
}
