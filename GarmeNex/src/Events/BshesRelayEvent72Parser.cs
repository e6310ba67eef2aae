/*
 * Builds path text for relay events from three parts: the relay's localized address label, its
 * name when one is set, and, for new events, the relay mode change decoded from the raw record.
 */
using Core.Events;
using Core.tree;
using Engine.EventParser;
using Localization;

namespace GarmeNex.Events
{
	internal class BshesRelayEvent72Parser: BshesRelayEventParser
	{
		#region EventParser_Members

		public override string GetPathDescription(CustomEventDescriptor desc, CustomTreeNode node, CustomTreeNode sensorNode, HWUserTreeNode userNode)
		{
			var result = "";

			if (sensorNode != null)
			{
				result = string.Format(LocString.KeyToString("@+RelayEventParserID1004"), sensorNode.CustomAddres);

				if (!string.IsNullOrEmpty(sensorNode.Info.Name))
				{
					result = string.Format("{0} ({1})", result, sensorNode.Info.Name);
				}

				if (!desc.IsEventRestored())
				{
					var data = desc.GetRawData();
					// Byte 10 holds the new and previous modes as two GetBits fields. A previous
					// mode of 0 prints just the new mode in quotes; otherwise the text reads "old"
					// => "new".
					var mode = EventParserHelper.GetBits(data[10], 0, 4); // новый режим
					var oldMode = EventParserHelper.GetBits(data[10], 4, 4); // старый режим

					if (oldMode == 0)
					{
						result += string.Format(" \"{0}\"", EventParserHelper.GetRelayModeText(mode));
					}
					else
					{
						result += string.Format(" \"{0}\" => \"{1}\"", EventParserHelper.GetRelayModeText(oldMode), EventParserHelper.GetRelayModeText(mode));
					}
				}
			}

			return result;
		}

		#endregion
	}
}
