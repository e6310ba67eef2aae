/*
 * Variant of AlarmEventParser whose path text is the decorated text of a trail or relay output
 * found under the segment controller, matched by offsets from the sensor number.
 */
using Core.Events;
using GarmeNex.Events;
using System.Windows.Forms;
using Core.tree;
using Engine.Utils.TextGenerators;

namespace GarmeNex.Events
{
	internal class BshesEvent31Parser : AlarmEventParser
	{
		#region EventParser_Members

		public override string GetPathDescription(CustomEventDescriptor desc, CustomTreeNode node,
			CustomTreeNode sensorNode, HWUserTreeNode userNode)
		{
			var result = "";

			if (desc.GetSensorNumber() > 0)
			{
				CustomTreeNode trNode = null;

				var sNode = this.dc.GetSegmentControllerNode(this, desc.GetSegment());

				if (sNode == null)
				{
					return result;
				}

				foreach (CustomTreeNode cTreeNode in sNode.Nodes)
				{
					if (cTreeNode is Bshes8TrailTreeNode)
					{
						// A trail matches sensor number minus 127 and a relay output matches minus
						// 131; for example, sensor 128 selects trail 1. The first match ends the
						// loop, and an empty string is returned when nothing matches.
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
