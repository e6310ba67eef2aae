/*
 * Decodes a raw event record read from a segment into a SegmentEvent, then fills in its display
 * texts and node GUIDs. GetEvent reads the event type, time and new/restore flag, then picks a
 * byte layout from the EventCollection description. It hands the record to ProcessFromScheme,
 * which unpacks the address, user, node, partition and device fields. Only when that succeeds is
 * the event marked correct and passed to ProcessDescription. ProcessDescription resolves tree
 * nodes, chooses an event parser from the factory and asks it for the partition and path texts.
 */
using System;
using Core;
using Core.DeviceTypes;
using Core.Events;
using Core.Managment;
using Core.tree;
using Core.tree.TreeBuilders;
using Engine;
using Engine.EventParser;
using Engine.Utils.TextGenerators;

namespace GarmeNex.Events
{
	internal class BaseHWEventParser : IHWEventParser
	{
		protected readonly Engine.DataController dc = Engine.ApplicationManager.Instance.GetDataController();

		public BaseHWEventParser()
		{
		}

		/// <summary>
		/// Получить событие
		/// </summary>
		/// <param name="segmentGuid">гуид сегмента</param>
		/// <param name="number">номер события</param>
		/// <param name="data">данные</param>
		/// <returns> событие</returns>
		public SegmentEvent GetEvent(Guid segmentGuid, int number, byte[] data)
		{
			var result = new SegmentEvent(segmentGuid, number, data);
			// A null record is returned without any decoding.
			if (data == null)
			{
				return result;
			}

			short eType = data[4];
			result.EventType = eType;
			
			// Type 255 is returned after storing only the type; no time or fields are decoded.
			if (eType == 255)
			{
				return result;
			}


			// DateTimeConverter reads the timestamp from the record; an invalid time is kept as
			// the converter's bad-time text instead of a date.
			var converter = new DateTimeConverter(data, DTConverterType.FromEvent);

			if (converter.BadTime)
			{
				result.EventTime = converter.BadTimeToString();
			}
			else
			{
				result.EventTime = converter.DateTime.ToShortDateString() + @" " + converter.DateTime.ToLongTimeString();
			}

			// Bit 7 of byte 3 marks a new event; otherwise the event is a restore and the restore
			// layout is used.
			result.NewEvent = ((data[3] & 0x80) > 0);

			var eventCollection = EventCollection.Instance;

			var description = eventCollection.GetEvent(eType);

			// Event types unknown to EventCollection are returned without IsCorrect being set or
			// any descriptions being filled in.
			if (description == null)
			{
				return result;
			}

			var scheme = description.Scheme;

			if (!result.NewEvent)
			{
				scheme = description.SchemeRestore;
			}

			if (!ProcessFromScheme(result, data, scheme))
			{
				return result;
			}

			// IsCorrect must be set before ProcessDescription runs, because for an event not
			// marked correct that method only clears the GUIDs and texts.
			result.IsCorrect = true;

			this.ProcessDescription(result);

			return result;
		}

		/// <summary>
		/// Returns false for a layout number outside 0x01..0x04, so GetEvent leaves the event
		/// unmarked.
		/// </summary>
		private bool ProcessFromScheme(SegmentEvent sEvent, byte[] data, int scheme)
		{
			switch (scheme)
			{
				case 0x01:
					{
						//Адрес  – один  все устройств в сегменте
						//схема события: [тип события(1б)][время(4б)][новое/сброс(1б бит0)][тип адреса(1б бит0)][адр.устройства(2б)][узел(2б)][раздел(2б)][тип(5б)+подтип(3б)][резерв(6б)]

						sEvent.AddresType = ((data[5] & 0x80) > 0);
						// The sensor address is 12 bits: the low nibble of byte 5 placed above
						// byte 6. For example, bytes 0x83 and 0x10 give address 0x310 (784) with
						// the address-type flag set.
						sEvent.SensorAddres = ((data[5] & 0x0F) << 8);
						sEvent.SensorAddres = sEvent.SensorAddres | data[6];
						// -1 marks that this layout carries no user.
						sEvent.UserNumber = -1;
					}
					break;
				case 0x02:
					{
						//JRT – сегмент  - устройство пользователя
						//схема события: [тип события(1б)][время(4б)][новое/сброс(1б)][тип польз.(1б)][№ устройства пользователя(2б)][узел(2б)][раздел(2б)][тип(5б)+подтип(3б)][резерв(6б)]

						sEvent.UserType = ((data[5] & 0x80) > 0);
						// The user number takes 15 bits: all of byte 5 except bit 7, placed above
						// byte 6.
						sEvent.UserNumber = ((data[5] & 0x7F) << 8);
						sEvent.UserNumber = sEvent.UserNumber | data[6];
					}
					break;
				case 0x03:
					{
						//Адрес  - полный  Все устройства в сегменте
						//схема события: [тип события(1б)][время(4б)][новое/сброс(1б)][тип адреса(1б бит0)][адр.устройства(2б)][тип польз.(1б)][№ устройства пользователя(2б)][tип(5б)+подтип(3б)]
            
						sEvent.AddresType = ((data[5] & 0x80) > 0);

						sEvent.UserType = ((data[10] & 0x80) > 0);

						sEvent.SensorAddres = ((data[5] & 0x0F) << 8);
						sEvent.SensorAddres = sEvent.SensorAddres | data[6];

						sEvent.UserNumber = ((data[10] & 0x7F) << 8);
						sEvent.UserNumber = sEvent.UserNumber | data[11];
					}
					break;
				case 0x04:
					{
						//JRT – полный

						sEvent.UserType = ((data[5] & 0x80) > 0);
						sEvent.UserNumber = ((data[5] & 0x7F) << 8);
						sEvent.UserNumber = sEvent.UserNumber | data[6];

						sEvent.AddresType = ((data[5] & 0x80) > 0);

						sEvent.SensorAddres = ((data[5] & 0x0F) << 8);
						sEvent.SensorAddres = sEvent.SensorAddres | data[6];
					}
					break;
				default:
					return false;
			}

			// Shared tail for every layout. The node number is byte 7 without its bit 0; that bit
			// becomes bit 8 of the partition, which is then made one-based. Byte 9 holds the
			// device type in its low 5 bits and the subtype in its top 3. Example: bytes 7, 8, 9 =
			// 0x05, 0x02, 0x38 give node 2, partition 0x102 + 1 = 259, type 24, subtype 1.
			sEvent.NodeNumber = (short)(data[7] >> 1); //Адр. узла

			sEvent.PartitionNumber = data[8];
			if ((data[7] & 0x01) > 0)
			{
				sEvent.PartitionNumber = sEvent.PartitionNumber | 0x100;
			}

			sEvent.PartitionNumber += 1;
			sEvent.DeviceType = (short)(data[9] & 0x1f); // тип устройства

			sEvent.DeviceSubType = (short)(data[9] >> 5);

			return true;
		}

		/// <summary>
		/// Дополнение
		/// </summary>
		/// <param name="sEvent"></param>
		protected virtual void ProcessDescription(SegmentEvent sEvent)
		{
			string pathDes = "";
			string partitionDes = "";
			var eventDes = "";

			// All GUIDs are cleared first, so an event that fails resolution carries no stale
			// references.
			sEvent.PartitionGuid = Guid.Empty;
			sEvent.NodeGuid = Guid.Empty;
			sEvent.SensorGuid = Guid.Empty;
			sEvent.UserGuid = Guid.Empty;

			if (sEvent.IsCorrect)
			{
				var treeBuilderType = this.dc.GetTreeBuilder().GetBuilderType();

				CustomTreeNode sensorNode = null;

				// A sensor node is looked up by number only when the address-type flag is clear;
				// addressed sensors are left to the parser.
				if (!sEvent.GetAddresType())
				{
					sensorNode = this.dc.GetNode(this, sEvent.GetSegment(), sEvent.GetSensorNumber());
				}

				var userNode = this.dc.GetUserById(this, sEvent.GetSegment(), sEvent.GetUserNumber());

				if (userNode != null)
				{
					sEvent.UserGuid = userNode.Guid;
				}

				IEventParser parser = null;
				var peFactory = Engine.ApplicationManager.Instance.GetEventParserFactory();

				// Parser selection prefers the resolved sensor node's info type. If there is no
				// sensor node, or the factory has no parser for it, the info type mapped from
				// device type and subtype is tried.
				if (sensorNode != null)
				{
					parser = peFactory.GetEventParser(sEvent.GetEventType(), treeBuilderType, sensorNode.Info.GetType());
					sEvent.SensorGuid = sensorNode.Guid;
				}

				if (parser == null)
				{
					var deviceType = DevFactory.Instance.GetCustomInfoTypeByTypeSubType((byte)sEvent.GetDeviceType(), (byte)sEvent.GetDeviceSubType());
					parser = peFactory.GetEventParser(sEvent.GetEventType(), treeBuilderType, deviceType);
				}

				if (parser != null)
				{
					sEvent.ParserID = peFactory.GetEventParserID(parser.GetType().Name);

					var nodeControl = this.dc.GetNode(this, sEvent.GetSegment(), sEvent.NodeNumber);

					// PartitionGuid is stored before the description calls, because the
					// partition-description overrides in these parsers read it back from the
					// event.
					sEvent.PartitionGuid = parser.GetPartitionGuid(sEvent, nodeControl, sensorNode);

					pathDes = parser.GetPathDescription(sEvent, nodeControl, sensorNode, userNode);
					partitionDes = parser.GetPartitionDescription(sEvent, nodeControl, sensorNode);

					// A non-empty partition GUID replaces whatever partition text the parser
					// returned with the decorated text of that node.
					if (sEvent.PartitionGuid != Guid.Empty)
					{
						var partitionNode = this.dc
							.GetNode(this, sEvent.PartitionGuid);
						partitionDes = TextDecorator.Run(partitionNode);
					}

					eventDes = parser.GetEventDescriptionKey(sEvent);

					if (nodeControl != null)
					{
						sEvent.NodeGuid = nodeControl.Guid;
						sEvent.DeviceDescription = nodeControl.Text;
					}

					// Device type 24 subtype 1 overrides the node text with a fixed device name.
					if ((sEvent.GetDeviceType() == 24)
						&& (sEvent.GetDeviceSubType() == 1))
					{
						sEvent.DeviceDescription = "ПУЛ-S1";
					}
				}
			}

			// The texts are written even when resolution failed, in which case they stay empty.
			sEvent.PathDescription = pathDes;
			sEvent.PartitionDescription = partitionDes;
			sEvent.EventDescriptionKey = eventDes;
		}
	}
}
