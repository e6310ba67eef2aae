using System;
using System.Linq;
using Core;
using Core.tree;
using Core.tree.TreeBuilders;
using DataManager;
using Engine;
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
            global::Telvanor.Tests.GarmeNex.GarmeNexPlugin.Load();
            controller = new DataController(model);
            ApplicationManager.Instance.RegisterDataManager(model, controller);
            model.NewProject(BuilderTypeEnum.MshsSystemTreeBuilder);
            model.ApplyProject();
        }

        public void Dispose()
        {
            DevFactory.Instance.Dispose();
        }

        private int UserGroups()
        {
            return model.GetSegments().Single().Nodes.OfType<Bshes8HWUserGroupTreeNode>().Count();
        }

        [Fact]
        public void ACommittedTransactionKeepsItsNodesAndARolledBackOneRestoresTheTree()
        {
            // the programs register their adapter factory at start: added devices get their addresses from it
            ApplicationManager.Instance.RegisterNetworkAdapter(new global::S1Adapter.AdapterFactory());
            Guid segment = model.GetSegments().Single().Guid;

            // the Add menu's path: the controller wraps the addition in a transaction of its own
            CustomTreeNode device = controller.AddNodes(this, segment, string.Empty, "МШС4", 1).Single();
            Assert.Equal(DataModelStatus.Browse, controller.GetDataModelState());
            Assert.Equal(1, ((DeviceCustomInfo)device.Info).Addres.NodeAddres);
            Assert.Equal(12, device.Nodes.Count);

            controller.StartTransaction(this, TransactionType.Import);
            Assert.Equal(DataModelStatus.Import, controller.GetDataModelState());
            controller.AddNodes(this, segment, string.Empty, "Группа пользователей БШС-8", 2);
            device.Info.Name = "Склад";
            model.NodeEdited(this, device.Guid, "Склад");
            Assert.Equal(2, UserGroups());
            controller.RollbackTransaction(this);
            // a commit after the rollback (as the readers' finally blocks do) changes nothing
            controller.CommitTransaction(this);

            Assert.Equal(0, UserGroups());
            Assert.Equal(segment, model.GetSegments().Single().Guid);
            CustomTreeNode restored = model.GetNode(device.Guid);
            Assert.NotEqual("Склад", restored.Info.Name);
            Assert.Equal(12, restored.Nodes.Count);
            Assert.Equal(DataModelStatus.Browse, controller.GetDataModelState());
        }
    }
}
