/*
 * Turns a decoded segment event into display text for the event log: a partition text, a partition
 * GUID, and a path text that names the sensor, relay, output or user behind the event.
 * BaseBshesEventParser builds the path text in stages keyed on the event type and on how the
 * sensor and user are addressed. Later stages either append to the earlier text or replace it.
 * AlarmEventParser finds the path by searching the segment controller's child nodes for a trail or
 * relay output derived from the sensor number. Both partition-description methods read
 * PartitionGuid from the event, so the caller must set it first, as
 * BaseHWEventParser.ProcessDescription does.
 */
using System;
using System.Windows.Forms;
using Core;
using Core.DeviceTypes;
using Core.Events;
using Core.tree;
using Core.Managment;
using Engine;
using Localization;
using Engine.EventParser;
using Engine.Utils.TextGenerators;

namespace GarmeNex.Events
{
	internal class BaseBshesEventParser: BaseEventParser
	{
		#region EventParser_Members

		public override string GetPartitionDescription(CustomEventDescriptor desc, CustomTreeNode node, CustomTreeNode sensorNode)
		{
			// Partitions above 8 and event types 72 and 75 get no partition text; GetPartitionGuid
			// applies the same exclusions, so the two results stay consistent.
			if (desc.GetPartition() > 8)
			{
				return "";
			}

			if (desc.GetEventType() == 72 || desc.GetEventType() == 75)
			{
				return "";
			}

			// The cast requires desc to be a SegmentEvent, otherwise it throws
			// InvalidCastException; PartitionGuid must already have been filled in by the caller.
			var partitionNode = Engine.ApplicationManager.Instance.GetDataController().GetNode(this, ((SegmentEvent)desc).PartitionGuid);

			if (partitionNode == null)
			{
				return "";
			}

			// With a custom name the text reads key, address and the name in parentheses; without
			// one it reads only key and address.
			if (!string.IsNullOrEmpty(partitionNode.CustomName))
			{
				return string.Format("{0} {1} ({2})", partitionNode.CustomKey, partitionNode.CustomAddres, partitionNode.CustomName);
			}

			return string.Format("{0} {1}", partitionNode.CustomKey, partitionNode.CustomAddres);
		}

		public override Guid GetPartitionGuid(CustomEventDescriptor desc, CustomTreeNode node, CustomTreeNode sensorNode)
		{
			if (desc.GetPartition() > 8 || desc.GetEventType() == 72 || desc.GetEventType() == 75)
			{
				return Guid.Empty;
			}

			return EventParserHelper.GetPartitionGuid(desc.GetSegment(), desc.GetPartition());
		}

		public override string GetPathDescription(CustomEventDescriptor desc, CustomTreeNode node,
			CustomTreeNode sensorNode, HWUserTreeNode userNode)
		{
			// str is built in order: the sensor part first, then parts specific to event types 58,
			// 72, 75 and 61, then the user part, which may replace everything before it.
			var str = "";

			var deviceType = desc.GetDeviceType();
			var deviceSubtype = desc.GetDeviceSubType();

			if (desc.GetSensorNumber() > 0)
			{
				// When the address-type flag is set, the sensor is not looked up in the tree.
				// Instead the sensor number is split into two GetBits fields and printed with the
				// device description name for the event's type and subtype.
				if (desc.GetAddresType())
				{
					// новый
					var description = Engine.ApplicationManager.Instance.GetDevicesCollection().GetDeviceDescription(deviceType, deviceSubtype);
					int sensorNumber = desc.GetSensorNumber();

					int num2 = EventParserHelper.GetBits(sensorNumber, 0, 4);
					int num3 = EventParserHelper.GetBits(sensorNumber, 4, 6);

					// Event type 59 uses a localized format with both fields instead of the device
					// name.
					if (desc.GetEventType() == 59)
					{
						str += string.Format(LocString.KeyToString("@+BaseBshesEventParserID267"),
												  num2, num3);
					}
					else
					{
						str += string.Format("{0}.{1} {2} *", num2, num3, description.Name);
					}
				}
				else if (sensorNode != null)
				{
					// A relay under a BaseStreletcInfo parent is labelled through the parent's
					// ExpNum and Number; the count returned by HasOwnRelays decides whether the
					// relay's own number is added.
					if ((sensorNode.Info is Relay) || (sensorNode.Info.GetType().IsSubclassOf(typeof(Relay))))
					{
						if ((sensorNode.ParentNode.Info is BaseStreletcInfo) || (sensorNode.ParentNode.Info.GetType().IsSubclassOf(typeof(BaseStreletcInfo))))
						{
							var parentNodeInfo = (BaseStreletcInfo)sensorNode.ParentNode.Info;
							int expNum = parentNodeInfo.ExpNum;

							int cnt;
							parentNodeInfo.HasOwnRelays(out cnt);

							// With more than one own relay, the relay number is needed to tell
							// them apart, so the four-value localized format is used; with a
							// single relay, the sensor's own key is enough.
							if (cnt > 1)
							{
								str += string.Format(LocString.KeyToString("@+BaseBshesEventParserID73"),
													  expNum, parentNodeInfo.Number, sensorNode.ParentNode.CustomKey,
													  sensorNode.Info.Number);
							}
							else
							{
								str += string.Format("{0}.{1} {2}", expNum, parentNodeInfo.Number, sensorNode.CustomKey);
							}
						}
						else
						{
							str += string.Format(LocString.KeyToString("@+BaseBshesEventParserID361"), sensorNode.Info.Number);
						}
					}
					else if ((sensorNode.ParentNode.Info is BaseStreletcInfo) ||
								(sensorNode.ParentNode.Info.GetType().IsSubclassOf(typeof(BaseStreletcInfo))))
					{
						var nodeParentInfo = (BaseStreletcInfo)sensorNode.ParentNode.Info;
						var number = sensorNode.Info.Number;

						// An AlertTreeNode shows its parent's number instead of its own.
						if (sensorNode is AlertTreeNode)
						{
							number = nodeParentInfo.Number;
						}

						var expNum = nodeParentInfo.ExpNum;

						str += string.Format("{0}.{1} {2}", expNum, number, sensorNode.CustomKey);
					}
					else
					{
						str += string.Format("{0} {1}", sensorNode.Info.Number, sensorNode.CustomKey);
					}
				}
				else
					str = LocString.KeyToString("@+BaseIntegralEventParserID615");
			}

			// Type 58 discards the sensor text and shows the localized user label followed by the
			// raw sensor number.
			if (desc.GetEventType() == 58)
			{
				str = LocString.KeyToString("@+Пользователь") + desc.GetSensorNumber();
			}

			if (desc.GetEventType() == 72)
			{
				var data = desc.GetRawData();

				// Byte 10 of the raw data packs the new relay mode and the previous one as two
				// GetBits fields. A previous mode of 0 prints only the new mode; otherwise the
				// text reads "old" => "new".
				int mode = EventParserHelper.GetBits(data[10], 0, 4); // новый режим
				int oldMode = EventParserHelper.GetBits(data[10], 4, 4); // старый режим

				if (sensorNode != null)
				{
					// The localized placeholder text is replaced by the sensor's key, so the relay
					// is named.
					str = str.Replace(LocString.KeyToString("@+BaseBshesEventParserID358"), sensorNode.CustomKey);
				}

				// For restored events no mode text is appended.
				if (!desc.IsEventRestored())
				{
					if (oldMode == 0)
					{
						str += string.Format(" \"{0}\"", EventParserHelper.GetRelayModeText(mode));
					}
					else
					{
						str += string.Format(" \"{0}\" => \"{1}\"", EventParserHelper.GetRelayModeText(oldMode), EventParserHelper.GetRelayModeText(mode));
					}
				}
			}

			if (desc.GetEventType() == 75)
			{
				var data = desc.GetRawData();
				// A value taken from byte 10 is appended for new events only.
				int number = EventParserHelper.GetBits(data[10], 0, 4);
				if (!desc.IsEventRestored())
				{
					str += string.Format(LocString.KeyToString("@+BaseBshesEventParserID35"), number);
				}
			}

			if (desc.GetEventType() == 61)
			{
				// Four bytes starting at offset 10 hold an additional timestamp. It is decoded by
				// DateTimeConverter in the same event format as the event time and appended as a
				// short date plus a long time.
				byte[] dateTimeBytes = new byte[4];

				Array.Copy(desc.GetRawData(), 10, dateTimeBytes, 0, 4);

				var date = new DateTimeConverter(dateTimeBytes, DTConverterType.FromEvent);

				var dateStr = string.Format(string.Format("{0} {1}", date.DateTime.ToShortDateString(), date.DateTime.ToLongTimeString()));

				str += string.Format(LocString.KeyToString("@+BaseIntegralEventParserID1087"), dateStr);
			}
			// A user given by address overwrites str entirely. The user number is split into three
			// GetBits fields, and a middle field of 0 selects the localized two-value format.
			if (desc.GetUserAddresType())
			{
				int userNumber = desc.GetUserNumber();
				int num8 = EventParserHelper.GetBits(userNumber, 0, 4);
				int segmentNumber = EventParserHelper.GetBits(userNumber, 4, 6);
				int num10 = EventParserHelper.GetBits(userNumber, 10, 5);
				if (segmentNumber == 0)
				{
					str = string.Format(LocString.KeyToString("@+BaseBshesEventParserID1010"), num8, num10);
				}
				else
				{
					var deviceDescription = Engine.ApplicationManager.Instance.GetDevicesCollection().GetDeviceDescription(deviceType, deviceSubtype);
					str = string.Format("{0}.{1} {2}", num8, segmentNumber, deviceDescription.Name);
					// Any device other than type 4 subtype 0 also gets the third field appended
					// through a localized format.
					if ((deviceType != 4) || (deviceSubtype != 0))
					{
						str = string.Format(LocString.KeyToString("@+DelaysEventParserID70"), str, num10);
					}
				}
			}
			else if (userNode != null && desc.GetEventType() != 58)
			{
				// A known user node ends the method early: the decorated user text is returned and
				// all text built so far is dropped. Type 58 is excluded, so its user label
				// survives.
				return Engine.Utils.TextGenerators.TextDecorator.Run(userNode);
			}
			else
			{
				// A user number of -1, which scheme 0x01 in BaseHWEventParser assigns, means there
				// is no user, so nothing is appended.
				if ((desc.GetUserNumber() != -1) && (desc.GetEventType() != 58))
				{
					str += string.Format(LocString.KeyToString("@+DelaysEventParserID901"), desc.GetUserNumber(), EventParserHelper.GetUserName(desc.GetSegment(), desc.GetUserNumber()));
				}
			}

			return str;
		}
		#endregion
	}

	/// <summary>
	/// Parser whose path text comes from a trail or relay output node found under the segment
	/// controller, rather than from the sensor node passed in.
	/// </summary>
	internal class AlarmEventParser: BaseEventParser
	{
		/// <summary>
		/// Data controller captured once when the parser is constructed and reused by the lookups
		/// below.
		/// </summary>
		protected readonly Engine.DataController dc = Engine.ApplicationManager.Instance.GetDataController();
		#region EventParser_Members

		public override string GetPartitionDescription(CustomEventDescriptor desc, CustomTreeNode node, CustomTreeNode sensorNode)
		{
			// Unlike BaseBshesEventParser, there are no partition-number or event-type exclusions
			// here; any partition node found for PartitionGuid is described.
			var partitionNode = Engine.ApplicationManager.Instance.GetDataController().GetNode(this, ((SegmentEvent)desc).PartitionGuid);

			if (partitionNode == null)
			{
				return "";
			}

			if (!string.IsNullOrEmpty(partitionNode.CustomName))
			{
				return string.Format("{0} {1} ({2})", partitionNode.CustomKey, partitionNode.CustomAddres, partitionNode.CustomName);
			}

			return string.Format("{0} {1}", partitionNode.CustomKey, partitionNode.CustomAddres);
		}

		public override Guid GetPartitionGuid(CustomEventDescriptor desc, CustomTreeNode node, CustomTreeNode sensorNode)
		{
			// For an addressed sensor whose key equals the localized key, no partition is
			// reported; every other case maps segment and partition through EventParserHelper.
			if (desc.GetSensorNumber() > 0 && !desc.GetAddresType()) // адресная
			{
				if (sensorNode != null && sensorNode.CustomKey == LocString.KeyToString("@+RROPID1003"))
				{
					return Guid.Empty;
				}
			}

			return EventParserHelper.GetPartitionGuid(desc.GetSegment(), desc.GetPartition());
		}

		public override string GetPathDescription(CustomEventDescriptor desc, CustomTreeNode node, CustomTreeNode sensorNode, HWUserTreeNode userNode)
		{
			var result = "";

			if (desc.GetSensorNumber() > 0)
			{
				CustomTreeNode trNode = null;

				// Without a segment controller node there is nothing to search, so the empty text
				// is returned.
				var sNode = this.dc.GetSegmentControllerNode(this, desc.GetSegment());

				if (sNode == null)
				{
					return result;
				}

				foreach (CustomTreeNode cTreeNode in sNode.Nodes)
				{
					// Sensor numbers are offset: a trail matches sensor number minus 127 and a
					// relay output matches minus 131, so sensor 130 finds trail 3 and sensor 133
					// finds relay output 2. A trail that does not match is skipped without being
					// tested as a relay output, and the first match ends the search.
					if (cTreeNode is Bshes8TrailTreeNode)
					{
						if (cTreeNode.Info.Number != (desc.GetSensorNumber() - 127))
						{
							continue;
						}
						trNode = cTreeNode;
						break;
					}

					var nodeRelayOutput = cTreeNode as RelayOutputNode;

					if ((nodeRelayOutput != null) && (nodeRelayOutput.Info.Number == (desc.GetSensorNumber() - 131)))
					{
						trNode = nodeRelayOutput;
						break;
					}
				}

				// If nothing matches, the result stays empty.
				if (trNode != null)
				{
					result = EventsTextDecorator.Run(trNode);
				}
			}

			return result;
		}
		#endregion
	}
}
