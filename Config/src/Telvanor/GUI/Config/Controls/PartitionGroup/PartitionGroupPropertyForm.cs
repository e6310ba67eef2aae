using System.ComponentModel;
using Core.tree.TreeBuilders;
using Engine.MenuBuilders;

using Telvanor.GUI.Common.TreeEnvironment;

using Telvanor.GUI.Config.MenuBuilders;

using AdvancedView = Telvanor.GUI.Common.Visitors.PartitionGroup.AdvancedView;
using BshsSystem = Telvanor.GUI.Common.Visitors.PartitionGroup.BshsSystem;
using StandartView = Telvanor.GUI.Common.Visitors.PartitionGroup.StandartView;

namespace Telvanor.GUI.Config.Controls.PartitionGroup
{
    /// <summary>
    /// Вкладка "Группы разделов": группы разделов и связанные с ними разделы
    /// (с подгруппами - расширенный вид)
    /// </summary>
    [ToolboxItem(true)]
    public class PartitionGroupPropertyForm : CommonPropertyForm
    {
        public PartitionGroupPropertyForm()
            : base()
        {
            // The model type at construction picks the initial drag visitors. SetVisitor picks
            // them again, so they follow later changes of model type.
            SetDragVisitors(dataModel.GetModelType());
        }

        public override int GetViewMode()
        {
            return (int)Telvanor.GUI.Common.Consts.ViewModes.PartitionGroupsConfig;
        }

        private void SetDragVisitors(BuilderTypeEnum modelType)
        {
            // Only PartitionSubgroupsView gets the advanced drag and description visitors. Every
            // other type, ArchiveBshs included, gets the standard ones.
            if (modelType == BuilderTypeEnum.PartitionSubgroupsView)
            {
                dragOverVisitor = new AdvancedView.PartitionGroupDragOverVisitor();
                dragDropVisitor = new AdvancedView.PartitionGroupDragDropVisitor();
                descriptionVisitor = new AdvancedView.DescriptionVisitor(GetViewMode(), dataController);
            }
            else
            {
                dragOverVisitor = new StandartView.PartitionGroupDragOverVisitor();
                dragDropVisitor = new StandartView.PartitionGroupDragDropVisitor();
                descriptionVisitor = new StandartView.DescriptionVisitor(GetViewMode(), dataController);
            }
        }

        protected override void SetVisitor()
        {
            BuilderTypeEnum modelType = dataModel.GetModelType();
            // This must run before the switch, which sets only the tree visitor. The drag and
            // description visitors must already match the model type at that point.
            SetDragVisitors(modelType);
            switch (modelType)
            {
                // ArchiveBshs gets its own tree visitor but keeps the standard drag and
                // description visitors chosen just above.
                case BuilderTypeEnum.ArchiveBshs:
                    SetNewVisitor(new BshsSystem.Visitor(treeModel, nodes, dataController, GetHolder()));
                    break;
                case BuilderTypeEnum.PartitionSubgroupsView:
                    SetNewVisitor(new AdvancedView.Visitor(treeModel, nodes, dataController, GetHolder()));
                    break;
                default:
                    SetNewVisitor(new StandartView.Visitor(treeModel, nodes, dataController, GetHolder()));
                    break;
            }
        }

        protected override IMenuBuilder GetMenuBuilder()
        {
            return new PartitionGroupMenuBuilder();
        }
    }
}
