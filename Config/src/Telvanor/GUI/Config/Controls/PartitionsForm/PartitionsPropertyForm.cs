using System.ComponentModel;
using Core.tree.TreeBuilders;
using Engine.MenuBuilders;

using Telvanor.GUI.Common.TreeEnvironment;
using Telvanor.GUI.Common.Visitors.Partitions;

using Telvanor.GUI.Config.MenuBuilders;

using BshsSystem = Telvanor.GUI.Common.Visitors.Partitions.BshsSystem;
using MshsSystem = Telvanor.GUI.Common.Visitors.Partitions.MshsSystem;

namespace Telvanor.GUI.Config.Controls.PartitionsForm
{
    /// <summary>
    /// Вкладка "Разделы": разделы сегментов и их шлейфы
    /// </summary>
    [ToolboxItem(true)]
    public class PartitionsPropertyForm : CommonPropertyForm
    {
        public PartitionsPropertyForm()
            : base()
        {
            // The drag visitors are set only here and are never replaced in SetVisitor; they serve
            // every model type.
            dragOverVisitor = new PartitionsFormDragOverVisitor();
            dragDropVisitor = new PartitionsFormDragDropVisitor(dataController, GetVisitor, nodes, GetViewMode(), NodeDeleter);
            descriptionVisitor = new DescriptionVisitor(GetViewMode(), dataController);
        }

        public override int GetViewMode()
        {
            return (int)Telvanor.GUI.Common.Consts.ViewModes.PartitionsConfig;
        }

        protected override void SetVisitor()
        {
            switch (dataModel.GetModelType())
            {
                // Each archive type pairs its own tree visitor with its own description visitor.
                // Change the two together.
                case BuilderTypeEnum.ArchiveBshs:
                    SetNewVisitor(new BshsSystem.Visitor(treeModel, nodes, dataController, GetHolder()));
                    descriptionVisitor = new BshsSystem.DescriptionVisitor(GetViewMode(), dataController);
                    break;
                case BuilderTypeEnum.ArchiveMshs:
                    SetNewVisitor(new MshsSystem.Visitor(treeModel, nodes, dataController, GetHolder()));
                    descriptionVisitor = new MshsSystem.DescriptionVisitor(GetViewMode(), dataController);
                    break;
                // The default case resets the description visitor too, so leaving an archive model
                // also drops that archive's description visitor.
                default:
                    SetNewVisitor(new Visitor(treeModel, nodes, dataController, GetHolder()));
                    descriptionVisitor = new DescriptionVisitor(GetViewMode(), dataController);
                    break;
            }
        }

        protected override IMenuBuilder GetMenuBuilder()
        {
            return new PartitionMenuBuilder();
        }
    }
}
