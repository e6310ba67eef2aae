/*
 * Keeps Event45Parser's description keys and partition GUID but always returns an empty partition
 * description.
 */
using Core.Events;
using Core.tree;


namespace GarmeNex.Plugins.Monitoring.Events
{
	class EventBshsCNParser : Event45Parser
	{
		#region Выходные данные

		public override string GetPartitionDescription(CustomEventDescriptor desc, CustomTreeNode node, CustomTreeNode sensorNode)
		{
			return "";
		}
		#endregion
	}
}
