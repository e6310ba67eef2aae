/*
 * Supplies the default menu builder with the partition group view mode; everything else is
 * inherited.
 */
using Core.Commands;
using Engine.MenuBuilders;

namespace Telvanor.GUI.Config.MenuBuilders
{
	public class PartitionGroupMenuBuilder : DefaultMenuBuilder
	{
		protected override int GetViewMode()
		{
			return Core.Commands.ViewMode.PartitionGroup;
		}
	}
}
