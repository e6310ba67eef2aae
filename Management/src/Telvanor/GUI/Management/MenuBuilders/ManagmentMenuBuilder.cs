/*
 * Two DefaultMenuBuilder variants set the view mode and command groups for context menus in the
 * management view and the tree-info view. Both return false for VisiblePropertiesItem. Only the
 * management builder adds the item-card action.
 */
using System.Collections.Generic;
using Telvanor.GUI.Management.MenuBuilders.Actions;
using Core.Commands;
using Engine.Commands;
using Engine.MenuBuilders;
using Localization;

namespace Telvanor.GUI.Management.MenuBuilders
{
    public class ManagmentMenuBuilder : DefaultMenuBuilder
    {
        protected override int GetViewMode()
        {
            return Core.Commands.ViewMode.Managment;
        }


        protected override void AddMenuGroups()
        {
            // The management view gets a single untitled group of Management commands.
            menuGroups.Add(10, new MenuGroup(null, CommandType.Management));
        }

        protected override bool VisiblePropertiesItem
        {
            get
            {
                return false;
            }

        }

        protected override ICollection<AdditionalCommand> GetAdditionalActions()
        {
            List<AdditionalCommand> list = new List<AdditionalCommand>();
            // A new SnowManagmentItemCard is created on each call and is the only additional
            // action.
            list.Add(new SnowManagmentItemCard());
            return list;
        }
    }

    public class TreeInfoMenuBuilder : DefaultMenuBuilder
    {
        protected override int GetViewMode()
        {
            return Core.Commands.ViewMode.TreeInfo;
        }

        protected override bool VisiblePropertiesItem
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// The keys run 10, 0x14 (20), 30, 40 and 50. The Management and RelayState groups have no
        /// localized title, while the state-ID, reorder and reload groups do.
        /// </summary>
        protected override void AddMenuGroups()
        {
            menuGroups.Add(10, new MenuGroup(null, CommandType.Management));
            menuGroups.Add(0x14, new MenuGroup(LocString.KeyToString("MENU_GROUP_CHECKE_BOXES"), CommandType.StateID));
            menuGroups.Add(30,
                           new MenuGroup(LocString.KeyToString("MAIN_MNU_ACTIONS"), CommandType.Reorder));
            menuGroups.Add(40,
                           new MenuGroup(
                               LocString.KeyToString("MENU_GROUP_RELOAD_CHECKES"),
                               CommandType.ReloadStateIDs));
            menuGroups.Add(50,
                           new MenuGroup(null, CommandType.RelayState));
        }
    }
}
