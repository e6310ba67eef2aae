using System.ComponentModel;
using Engine.MenuBuilders;

using Telvanor.GUI.Common.TreeEnvironment;

using Telvanor.GUI.Config.MenuBuilders;

namespace Telvanor.GUI.Config.Controls.AllNodes
{
    /// <summary>
    /// Вкладка "Все узлы" (режим ViewModes.AllNodes)
    /// </summary>
    [ToolboxItem(true)]
    public class AllNodesForm : CommonPropertyForm
    {
        /// <summary>
        /// This value is fixed for this tab, unlike ConfigPanel, whose mode follows the selected
        /// configuration tab.
        /// </summary>
        public override int GetViewMode()
        {
            return (int)Telvanor.GUI.Common.Consts.ViewModes.AllNodes;
        }

        /// <summary>
        /// Every call returns a new builder; no state is kept between menus.
        /// </summary>
        protected override IMenuBuilder GetMenuBuilder()
        {
            return new AllNodesMenuBuilder();
        }
    }
}
