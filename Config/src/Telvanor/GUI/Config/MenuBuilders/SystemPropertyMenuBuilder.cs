/*
 * Builds the system properties view menu from four groups keyed 5, 10, 20 and 30, replacing the
 * inherited group setup.
 */
using Core.Commands;
using Engine.MenuBuilders;
using Localization;

namespace Telvanor.GUI.Config.MenuBuilders
{
	public class SystemPropertyMenuBuilder : DefaultMenuBuilder
	{
		protected override int GetViewMode()
		{
			return Core.Commands.ViewMode.SystemProperties;
		}

		protected override void AddMenuGroups()
		{
			// Keys 5 and 10 share one title but carry different command types.
			menuGroups.Add(5, new MenuGroup(LocString.KeyToString("GROUP_NODE_SECTION"), (CommandType)9));
			menuGroups.Add(10, new MenuGroup(LocString.KeyToString("GROUP_NODE_SECTION"), (CommandType)1));
			menuGroups.Add(20, new MenuGroup(LocString.KeyToString("PARTITION_GROUP"), (CommandType)2));
			menuGroups.Add(30, new MenuGroup(LocString.KeyToString("CREATE_GROUP"), (CommandType)7));
		}
	}
}
