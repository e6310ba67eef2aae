using System;
using System.ComponentModel;
using DataManager.Events;
using Engine.MenuBuilders;

using Telvanor.GUI.Common.TreeEnvironment;
using Telvanor.GUI.Common.Visitors.SystemTree.DeviceTab;
using Telvanor.GUI.Common.Visitors.SystemTree.HWUserTab;
using Telvanor.GUI.Common.Visitors.SystemTree.PartitionGroupTab;
using Telvanor.GUI.Common.Visitors.SystemTree.PartitionsTab;
using Telvanor.GUI.Common.Visitors.SystemTree.RelaysTab;

using Telvanor.GUI.Config.MenuBuilders;

namespace Telvanor.GUI.Config.Forms
{
    /// <summary>
    /// Дерево системы формы TreeForm: показывает систему в разрезе текущей вкладки конфигурации
    /// (устройства, разделы, группы разделов, выходы, пользователи); режим вида - 100 + номер вкладки
    /// </summary>
    [ToolboxItem(true)]
    public class ConfigPanel : CommonPropertyForm
    {
        /// <summary>
        /// The panel starts on tab 1, which gives view mode 101 and the device visitors until the
        /// first TabChangeEvent.
        /// </summary>
        private int currentTab = 1;

        public override int GetViewMode()
        {
            // Example: tab 4 gives 104. RelayPropertyForm highlights only for modes of 100 and
            // above.
            return 100 + currentTab;
        }

        protected override void SetVisitor()
        {
            switch (currentTab)
            {
                // Tabs 2 and 3 choose between the full and plain partition visitors through
                // IsAdvancedMode. The description visitor is the same either way.
                case 2:
                    SetNewVisitor(IsAdvancedMode
                        ? (CommonControlVisitor)new FullStrelecPartitionVisitor(treeModel, nodes, dataController, GetHolder())
                        : new StrelecPartitionVisitor(treeModel, nodes, dataController, GetHolder()));
                    descriptionVisitor = new Telvanor.GUI.Common.Visitors.Partitions.DescriptionVisitor(GetViewMode(), dataController);
                    break;
                case 3:
                    SetNewVisitor(IsAdvancedMode
                        ? (CommonControlVisitor)new FullLonPartitionVisitor(treeModel, nodes, dataController, GetHolder())
                        : new LonPartitionVisitor(treeModel, nodes, dataController, GetHolder()));
                    descriptionVisitor = new LonPartitionDescriptionVisitor(GetViewMode(), dataController);
                    break;
                case 4:
                    SetNewVisitor(new RelayVisitor(treeModel, nodes, dataController, GetHolder()));
                    descriptionVisitor = new Telvanor.GUI.Common.Visitors.Relays.DescriptionVisitor(GetViewMode(), dataController);
                    break;
                case 5:
                    SetNewVisitor(new HWUserVisitor(treeModel, nodes, dataController, GetHolder()));
                    descriptionVisitor = new Telvanor.GUI.Common.Visitors.HWUsers.DescriptionVisitor(GetViewMode(), dataController);
                    break;
                // Tab 1 and any index outside 2 to 5 fall back to the device visitors.
                default:
                    SetNewVisitor(new DeviceVisitor(treeModel, nodes, dataController, GetHolder()));
                    descriptionVisitor = new DeviceDescriptionVisitor(GetViewMode(), dataController);
                    break;
            }
        }

        /// <summary>Узел выбран во вкладке конфигурации: дерево показывает его подробно (режим 100 + вкладка)</summary>
        protected override void NodeSelected(object sender, DataEvent e)
        {
            // Selections raised by this panel itself get the base handling; only selections from
            // other views rebuild the tree.
            if (sender == this)
            {
                base.NodeSelected(sender, e);
                return;
            }
            // If the node is not found for this panel, the tree is emptied rather than left
            // showing nodes from the previous selection.
            if (dataController.GetNode(this, e.Guid) == null)
            {
                nodes.Clear();
                treeModel.Nodes.Clear();
                return;
            }
            // The menu is prepared after the tree rebuild so that it matches the new nodes.
            TreeUpdate(this, e, true);
            PrepareMenu();
        }

        /// <summary>Вкладка конфигурации сменилась: дерево перестраивается в её разрезе</summary>
        protected override void TabChangeEvent(int tabIndex)
        {
            // The tab is stored before the root check. Even when there is no root yet, the next
            // rebuild uses the new tab.
            currentTab = tabIndex;
            if (dataController.GetRootNode(this) == null)
            {
                return;
            }
            // The rebuild starts from the root. GetViewMode already reflects the new tab when the
            // visitors are created.
            TreeUpdate(this, new DataEvent(dataController.GetRootNode(this).Guid, Guid.Empty), true);
            PrepareMenu();
        }

        protected override IMenuBuilder GetMenuBuilder()
        {
            return new SystemTreeMenuBuilder();
        }
    }
}
