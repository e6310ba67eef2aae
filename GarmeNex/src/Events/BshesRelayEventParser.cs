/*
 * Relay event parser that ties the event to the first element above the relay in its
 * related-elements chain and describes that element with TextDecorator.
 */
using System;
using System.Linq;
using Core;
using Core.Events;
using Core.tree;
using Engine;
using Engine.EventParser;
using Engine.Utils.TextGenerators;
using Localization;

namespace GarmeNex.Events
{
	internal class BshesRelayEventParser: BaseBshesEventParser
	{
		#region EventParser_Members

		public override string GetPartitionDescription(CustomEventDescriptor desc, CustomTreeNode node, CustomTreeNode sensorNode)
		{
			var parentNode = Engine.ApplicationManager.Instance.GetDataController().GetNode(this, ((SegmentEvent)desc).PartitionGuid);

			if (parentNode == null)
			{
				return "";
			}

			return TextDecorator.Run(parentNode);
		}

		public override Guid GetPartitionGuid(CustomEventDescriptor desc, CustomTreeNode node, CustomTreeNode sensorNode)
		{
			// Without a sensor node, or when the relay has no related element above it, no
			// partition is reported.
			if (sensorNode == null)
			{
				return Guid.Empty;
			}

			if (sensorNode.Info.GetRelatedElementsUp().Any())
			{
				return sensorNode.Info.GetRelatedElementsUp().First();
			}

			return Guid.Empty;
		}

		#endregion
	}
}
