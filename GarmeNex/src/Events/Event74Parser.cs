/*
 * Parser whose path text is the decorated user node and whose partition is the relay output, under
 * the control node, that carries the event's partition number; its partition description reads
 * that GUID back from the event.
 */
using System;
using System.Linq;
using Core.tree;
using Engine;
using Localization;
using Core.Events;
using Engine.EventParser;
using Engine.Utils.TextGenerators;

namespace GarmeNex.Events
{
	internal class Event74Parser: BaseBshesEventParser
	{
		protected readonly Engine.DataController dc = Engine.ApplicationManager.Instance.GetDataController();

		#region EventParser_Members

		public override string GetPathDescription(Core.Events.CustomEventDescriptor desc, Core.tree.CustomTreeNode node, Core.tree.CustomTreeNode sensorNode, Core.tree.HWUserTreeNode userNode)
		{
			if (userNode == null)
			{
				return "";
			}

			return TextDecorator.Run(userNode);
		}

		/// <summary>
		/// Expects node to be non-null, since its children are enumerated. Returns the first
		/// RelayOutputNode child whose number equals the event's partition, otherwise Guid.Empty.
		/// </summary>
		public override Guid GetPartitionGuid(CustomEventDescriptor desc, CustomTreeNode node, CustomTreeNode sensorNode)
		{
			// сначала ищем своё исполнительное реле.
			var relays = node.Nodes.OfType<RelayOutputNode>();

			foreach (var relayOutputNode in relays)
			{
				if (relayOutputNode.Info.Number == desc.GetPartition())
				{
					return relayOutputNode.Guid;
				}
			}

			return Guid.Empty;
		}

		/// <summary>
		/// Uses the same key, address and optional name format as BaseBshesEventParser;
		/// BaseHWEventParser.ProcessDescription replaces this text whenever PartitionGuid is
		/// non-empty.
		/// </summary>
		public override string GetPartitionDescription(CustomEventDescriptor desc, CustomTreeNode node, CustomTreeNode sensorNode)
		{
			var parentNode = this.dc.GetNode(this, ((SegmentEvent)desc).PartitionGuid);

			if (parentNode == null)
			{
				return "";
			}

			if (!string.IsNullOrEmpty(parentNode.CustomName))
			{
				return string.Format("{0} {1} ({2})", parentNode.CustomKey, parentNode.CustomAddres, parentNode.CustomName);
			}

			return string.Format("{0} {1}", parentNode.CustomKey, parentNode.CustomAddres);
		}

		#endregion
	}
}
