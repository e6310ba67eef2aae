using System;
using System.Linq;
using Core;
using Core.tree;
using Core.tree.TreeBuilders;
using DataManager;
using Engine;
using Telvanor.GUI.Common.TreeEnvironment.DragDrop;
using Telvanor.GUI.Common.TreeEnvironment.DragOver;
using Telvanor.GUI.Common.Visitors.HWUsers;
using Xunit;
using AdvancedView = Telvanor.GUI.Common.Visitors.PartitionGroup.AdvancedView;

namespace Telvanor.Tests.GUI
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets a fresh model with a new MSHS
    /// project. Dispose empties DevFactory because GarmeNexPlugin.Load fills it again for the next
    /// test.
    /// </summary>
    public class DragDropTests : IDisposable
    {
        private readonly DataModel model = new DataModel();

        public DragDropTests()
        {
            // Reading Instance first creates the settings before the plugin loads and the managers
            // are registered.
            Assert.NotNull(Telvanor.Configuration.Configuration.Instance);
            global::Telvanor.Tests.GarmeNex.GarmeNexPlugin.Load();
            ApplicationManager.Instance.RegisterDataManager(model, new DataController(model));
            ApplicationManager.Instance.RegisterNetworkAdapter(new global::S1Adapter.AdapterFactory());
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
            // The visitor passed in decides what a drop on this target does. The strategy only
            // carries the target and the dragged nodes.
            target.AcceptVisitor(strategy, visitor);
        }

        [Fact]
        public void APartitionDroppedOnAPartitionGroupIsLinkedToIt()
        {
            var group = new LonPartitionGroupTreeNode { Info = new CustomPartitionGroup() };
            var partition = new LonPartitionTreeNode { Info = new CustomPartitionGroup() };

            Drop(group, new AdvancedView.PartitionGroupDragDropVisitor(), partition);

            // The group records the dropped partition by its Guid, and holds nothing else.
            Assert.Equal(new[] { partition.Guid }, group.GetChildEntities().ToArray());
        }

        [Fact]
        public void APartitionDraggedOverAPartitionGroupMayBeDropped()
        {
            var group = new LonPartitionGroupTreeNode { Info = new CustomPartitionGroup() };
            var over = new DragOverStrategy();
            over.AddDraggedObject(new LonPartitionTreeNode { Info = new CustomPartitionGroup() });

            group.AcceptVisitor(over, new AdvancedView.PartitionGroupDragOverVisitor());

            // Copy set by the drag-over visitor means the drop is allowed.
            Assert.True(over.Copy);
        }

        [Fact]
        public void ANodeDroppedOnItsOwnChildIsRefusedAsACycle()
        {
            CustomTreeNode segment = model.GetSegments().Single();

            // Dropping the segment's parent onto the segment would make the parent its own
            // descendant, so the drop throws instead of linking.
            Assert.Throws<TreeEntityCycleException>(() => Drop(segment, new AdvancedView.PartitionGroupDragDropVisitor(), segment.ParentNode));
        }

        [Fact]
        public void AUserIsOfferedTheOtherUserGroupsButNotItsOwn()
        {
            // Add > Группа пользователей twice, then Add > Пользователь on the first group
            CustomTreeNode segment = model.GetSegments().Single();
            model.AddNode(this, segment.Guid, string.Empty, SegmentForm.BSHES8HWUserGroupKey, null);
            model.AddNode(this, segment.Guid, string.Empty, SegmentForm.BSHES8HWUserGroupKey, null);
            // The order of Nodes gives groups[0] as the group the user goes into. The expected {
            // false, true } follows that order: the user's own group refuses it and the other
            // accepts it.
            HWUserGroupTreeNode[] groups = segment.Nodes.OfType<HWUserGroupTreeNode>().ToArray();
            model.AddNode(this, groups[0].Guid, string.Empty, "Пользователь БШС-8", null);
            CustomTreeNode user = groups[0].Nodes.OfType<HWUserTreeNode>().Single();

            Assert.Equal(new[] { false, true }, groups.Select(group =>
            {
                var over = new DragOverStrategy();
                over.AddDraggedObject(user);
                group.AcceptVisitor(over, new HWUserDragOverVisitor());
                return over.Copy;
            }).ToArray());
        }
    }
}
