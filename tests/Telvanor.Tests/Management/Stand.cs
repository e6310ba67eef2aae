using System;
using System.IO;
using System.Linq;
using System.Threading;
using Core;
using Core.Common;
using Core.tree;
using Core.tree.TreeBuilders;
using DataManager;
using Engine;
using Engine.Events;
using Engine.Programmers;
using Engine.Sweepers;
using Telvanor.Tests.GarmeNex;
using Telvanor.Tests.S1Adapter;
using Xunit;

namespace Telvanor.Tests.Management
{
    /// <summary>
    /// Management's start (Program.Start, once a process) and a configuration of an МШС4 with its
    /// trails, partitions, relays, a user group and a user, programmed and saved with its segment
    /// on the device stand-in's port; the stand-in runs while the stand lives.
    /// </summary>
    public sealed class Stand : IDisposable
    {
        private static DataModel model;
        private static DataController controller;

        internal readonly Line Device = Line.Device();
        public readonly string File = Path.Combine(Path.GetTempPath(), "management-" + Guid.NewGuid() + ".xml");

        public Stand()
        {
            if (model == null)
            {
                // what Management's Program.Start joins, with the plug-ins folder beside the tests
                ApplicationManager manager = ApplicationManager.Instance;
                manager.PresentSelf(ApplicationType.Control);
                manager.RegisterNetworkAdapter(new global::S1Adapter.AdapterFactory());
                model = new DataModel();
                controller = new DataController(model);
                manager.RegisterDataManager(model, controller);
                GarmeNexPlugin.Load();
                var hw = new HWEventManager4();
                manager.RegisterHardwareEventManager(hw);
                hw.Start();
                manager.RegisterEventManager(new EventManager());
                manager.RegisterProgrammer(new ArmProgrammer());
                manager.RegisterConfigurationCheker();
                manager.RegisterListenerManager(new BaseListenerManager());
                manager.RegisterViewerManager(new ViewerManager());
                manager.RegisterStartupManager(new StartupManager());
                manager.RegisterManagmentSweeper(SweeperType.Partition, new PartitionSweeper());
                manager.RegisterManagmentSweeper(SweeperType.PartitionGroup, new PartitionGroupSweeper());
                manager.RegisterManagmentSweeper(SweeperType.RelayGroup, new RelayGroupSweeper());
                manager.RegisterManagmentSweeper(SweeperType.Extinguishers, new ExtinguishersSweeper());
                Sweeper.Instance.RegisterInHWEventManager(hw);
            }
            // other tests register models and plug-ins of their own
            ApplicationManager.Instance.RegisterDataManager(model, controller);
            ApplicationManager.Instance.PresentSelf(ApplicationType.Control);
            GarmeNexPlugin.Load();

            model.NewProject(BuilderTypeEnum.MshsSystemTreeBuilder);
            model.ApplyProject();
            CustomTreeNode segment = model.GetSegments().Single();
            CustomTreeNode device = controller.AddNodes(this, segment.Guid, string.Empty, "МШС4", 1).Single();
            CustomTreeNode group = controller.AddNodes(this, segment.Guid, string.Empty, "Группа пользователей БШС-8", 1).Single();
            controller.AddNodes(this, group.Guid, string.Empty, "Пользователь БШС-8", 1).Single().Info.Name = "Иванов";
            device.Nodes.OfType<Bshes8PartitionTreeNode>().First().Info.Name = "Склад";
            // each trail is linked to the partition it guards (a partition without one has no tile)
            foreach (Bshes8TrailTreeNode trail in device.Nodes.OfType<Bshes8TrailTreeNode>())
            {
                var partition = device.Nodes.OfType<Bshes8PartitionTreeNode>().Single(p => p.Info.Number == trail.GetDeviceInfo().LocalPartition);
                ((ILinkedInfo)partition.Info).AddChildLink(partition, trail);
            }
            segment.Info.AdapterName = Device.Port;
            // programming gives the trails and relays the table IDs that the journal's records carry
            var programmer = DevFactory.Instance.GetProgrammer(device.Info.GetType(), "МШС4_version1");
            Assert.True(programmer.Programm((DeviceTreeNode)device));
            Assert.NotEmpty(programmer.GetDataMaps());
            model.SaveProject(File, new global::Core.Managment.BaseManagmentInfo());
        }

        /// <summary>Waits up to 10 s for a condition that the program's threads make true.</summary>
        public static bool Until(Func<bool> condition)
        {
            for (int i = 0; i < 200 && !condition(); i++)
            {
                System.Windows.Forms.Application.DoEvents();
                Thread.Sleep(50);
            }
            return condition();
        }

        public void Dispose()
        {
            ApplicationManager.Instance.GetEventStartupManager().Stop();
            Device.Dispose();
            System.IO.File.Delete(File);
        }
    }
}
