/*
 * Supplies the default menu builder with the partitions view mode and inherits everything else.
 */
using Core.Commands;
using Engine.MenuBuilders;

namespace Telvanor.GUI.Config.MenuBuilders
{
	public class PartitionMenuBuilder : DefaultMenuBuilder
	{
		protected override int GetViewMode()
		{
			return Core.Commands.ViewMode.Partitions;
		}
	}
}
