/*
 * Supplies the default menu builder with the hardware users view mode and nothing more.
 */
using Core.Commands;
using Engine.MenuBuilders;

namespace Telvanor.GUI.Config.MenuBuilders
{
	public class HWUserPropertyMenuBuilder : DefaultMenuBuilder
	{
		protected override int GetViewMode()
		{
			return Core.Commands.ViewMode.HWUsers;
		}
	}
}
