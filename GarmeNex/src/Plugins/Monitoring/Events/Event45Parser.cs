/*
 * Turns an event descriptor into display parts: the partition node is found through the
 * application's data controller and described by its key, address and optional name. The
 * description key is chosen from the low nibble of one raw byte and from whether the event is a
 * restoration, and unknown values fall back to BaseEventParser.
 */
using Core.Events;
using Core.tree;
using Engine.EventParser;
using Localization;
using System;

namespace GarmeNex.Plugins.Monitoring.Events
{
	internal class Event45Parser : BaseEventParser
	{
		#region Выходные данные

		public override string GetPartitionDescription(CustomEventDescriptor desc, CustomTreeNode node, CustomTreeNode sensorNode)
		{
			// Casts desc to SegmentEvent and looks up its PartitionGuid; a missing node gives an
			// empty string, e.g. key P, address 3, name Hall gives P 3 (Hall).
			var deviceTreeNode = Engine.ApplicationManager.Instance.GetDataController().GetNode(this, ((SegmentEvent)desc).PartitionGuid);
			if (deviceTreeNode == null) { return ""; }
			return string.IsNullOrEmpty(deviceTreeNode.CustomName)
				? $"{deviceTreeNode.CustomKey} {deviceTreeNode.CustomAddres}"
				: $"{deviceTreeNode.CustomKey} {deviceTreeNode.CustomAddres} ({deviceTreeNode.CustomName})";
		}

		public override Guid GetPartitionGuid(CustomEventDescriptor desc, CustomTreeNode node, CustomTreeNode sensorNode)
		{
			return EventParserHelper.GetPartitionGuid(desc.GetSegment(), desc.GetPartition());
		}
		public override string GetPathDescription(CustomEventDescriptor desc, CustomTreeNode node, CustomTreeNode sensorNode, HWUserTreeNode userNode)
		{
			return "";
		}

		public override string GetEventDescriptionKey(CustomEventDescriptor desc)
		{
			string key = "";
			// Masks byte 10 to its low four bits, so 0x21 gives 0x01 and a GPRS key; values 3 to
			// 15 leave key empty for the fallback.
			byte guardType = (byte)(desc.GetRawData()[10] & 0xF);
			if (desc.IsEventRestored())
			{
				switch (guardType)
				{
					case 0x00: key = "@+RestoreEventDesc45Ethernet"; break;
					case 0x01: key = "@+RestoreEventDesc45GPRS"; break;
					case 0x02: key = "@+RestoreEventDesc45DATACSD"; break;
				}
			}
			else
			{
				switch (guardType)
				{
					case 0x00: key = "@+EventDesc45Ethernet"; break;
					case 0x01: key = "@+EventDesc45GPRS"; break;
					case 0x02: key = "@+EventDesc45DATACSD"; break;
				}
			}
			if (string.IsNullOrEmpty(key))
				return base.GetEventDescriptionKey(desc);
			return key;
		}

		#endregion

	}
}
