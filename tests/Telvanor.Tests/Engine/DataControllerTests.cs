using System;
using System.Linq;
using Core;
using Core.tree;
using Core.tree.TreeBuilders;
using DataManager;
using Engine;
using Telvanor.Tests.DataManager;
using Xunit;

namespace Telvanor.Tests.Engine
{
    public class DataControllerTests : IDisposable
    {
        private readonly DataModel model = new DataModel();
        private readonly DataController controller;

        public DataControllerTests()
        {
            Assert.NotNull(Telvanor.Configuration.Configuration.Instance);
            TestPlugin.Register();
            controller = new DataController(model);
            ApplicationManager.Instance.RegisterDataManager(model, controller);
            model.NewProject(BuilderTypeEnum.MshsSystemTreeBuilder);
            model.ApplyProject();
        }

        public void Dispose()
        {
            DevFactory.Instance.Dispose();
        }

        private int Devices()
        {
            return model.GetSegments().Single().Nodes.OfType<SegmentDevTreeNode>().Count();
        }

        [Fact]
        public void ACommittedTransactionKeepsItsNodesAndARolledBackOneRestoresTheTree()
        {
            Guid segment = model.GetSegments().Single().Guid;

            controller.StartTransaction(this, TransactionType.Add);
            Assert.Equal(DataModelStatus.Add, controller.GetDataModelState());
            model.AddNode(this, segment, string.Empty, "МШС4", null);
            model.AddNode(this, segment, string.Empty, "МШС4", null);
            controller.CommitTransaction(this);
            Assert.Equal(2, Devices());
            Assert.Equal(DataModelStatus.Browse, controller.GetDataModelState());

            controller.StartTransaction(this, TransactionType.Import);
            model.AddNode(this, segment, string.Empty, "МШС4", null);
            var first = model.GetSegments().Single().Nodes.OfType<SegmentDevTreeNode>().First();
            first.Info.Name = "Склад";
            model.NodeEdited(this, first.Guid, "Склад");
            Assert.Equal(3, Devices());
            controller.RollbackTransaction(this);
            // a commit after the rollback (as the readers' finally blocks do) changes nothing
            controller.CommitTransaction(this);

            Assert.Equal(2, Devices());
            Assert.Equal(segment, model.GetSegments().Single().Guid);
            Assert.Equal(new[] { 1, 2 }, model.GetSegments().Single().Nodes.OfType<SegmentDevTreeNode>().Select(n => n.Info.Number));
            Assert.NotEqual("Склад", model.GetNode(first.Guid).Info.Name);
            Assert.Equal(DataModelStatus.Browse, controller.GetDataModelState());
        }
    }
}
