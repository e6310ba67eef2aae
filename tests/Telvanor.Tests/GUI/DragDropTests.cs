using System;
using System.Linq;
using Core;
using Core.tree;
using Core.tree.TreeBuilders;
using DataManager;
using Engine;
using Telvanor.GUI.Common.TreeEnvironment.DragDrop;
using Xunit;
using AdvancedView = Telvanor.GUI.Common.Visitors.PartitionGroup.AdvancedView;

namespace Telvanor.Tests.GUI
{
    public class DragDropTests : IDisposable
    {
        private readonly DataModel model = new DataModel();

        public DragDropTests()
        {
            Assert.NotNull(Telvanor.Configuration.Configuration.Instance);
            global::Telvanor.Tests.GarmeNex.GarmeNexPlugin.Load();
            ApplicationManager.Instance.RegisterDataManager(model, new DataController(model));
            model.NewProject(BuilderTypeEnum.MshsSystemTreeBuilder);
            model.ApplyProject();
        }

        public void Dispose()
        {
            DevFactory.Instance.Dispose();
        }

        // as CommonPropertyForm's DragDrop handler runs a drop: a strategy for the target, the dragged nodes, the form's visitor
        private static void Drop(CustomTreeNode target, DragDropVisitor visitor, params CustomTreeNode[] dragged)
        {
            var strategy = new DragDropStrategy(target, null);
            foreach (var node in dragged)
                strategy.AddDraggedObject(node);
            target.AcceptVisitor(strategy, visitor);
        }

        [Fact]
        public void APartitionDroppedOnAPartitionGroupIsLinkedToIt()
        {
            var group = new LonPartitionGroupTreeNode { Info = new CustomPartitionGroup() };
            var partition = new LonPartitionTreeNode { Info = new CustomPartitionGroup() };

            Drop(group, new AdvancedView.PartitionGroupDragDropVisitor(), partition);

            Assert.Equal(new[] { partition.Guid }, group.GetChildEntities().ToArray());
        }

        [Fact]
        public void ANodeDroppedOnItsOwnChildIsRefusedAsACycle()
        {
            CustomTreeNode segment = model.GetSegments().Single();

            Assert.Throws<TreeEntityCycleException>(() => Drop(segment, new AdvancedView.PartitionGroupDragDropVisitor(), segment.ParentNode));
        }
    }
}
