/*
 * Builds the menu for view mode 101, a literal rather than a ViewMode constant, from seven groups
 * keyed 5 to 60, without calling the inherited group setup.
 */
using Core.Commands;
using Engine.MenuBuilders;
using Localization;

namespace Telvanor.GUI.Config.MenuBuilders
{
	public class SystemTreeMenuBuilder : DefaultMenuBuilder
	{
		protected override int GetViewMode()
		{
			return 101;
		}

		protected override void AddMenuGroups()
		{
			menuGroups.Add(5, new MenuGroup(LocString.KeyToString("GROUP_NODE_SECTION"), (CommandType)9));
			menuGroups.Add(10, new MenuGroup(LocString.KeyToString("GROUP_NODE_SECTION"), (CommandType)1));
			menuGroups.Add(20, new MenuGroup(LocString.KeyToString("READ_FROM_ORION"), (CommandType)11));
			menuGroups.Add(30, new MenuGroup(LocString.KeyToString("MENU_TREE_COUNT"), (CommandType)10));
			menuGroups.Add(40, new MenuGroup(LocString.KeyToString("MANAGE_ORION"), (CommandType)12));
			// управление шлейфом (обход, тестирование, сброс тревоги): GarmeNex регистрирует их для этого дерева (101)
			menuGroups.Add(50, new MenuGroup(null, CommandType.Management));
			// Like group 50, this group has no title; these two management groups hold the two
			// largest keys.
			menuGroups.Add(60, new MenuGroup(null, CommandType.Bypass));
		}
	}
}
