using System;
using System.Linq;
using System.Text;
using Core;
using Core.Events;
using Core.Programmers;
using Core.tree;
using Core.tree.TreeBuilders;
using DataManager;
using Engine;
using Xunit;

namespace Telvanor.Tests.GarmeNex
{
    /// <summary>An МШС4 with a user group and a user, added as the Configurator's Add menus add them.</summary>
    public class DeviceTests : IDisposable
    {
        private readonly DataModel model = new DataModel();
        private readonly DataController controller;
        private readonly CustomTreeNode segment;
        private readonly CustomTreeNode device;
        private readonly CustomTreeNode user;

        public DeviceTests()
        {
            Assert.NotNull(Telvanor.Configuration.Configuration.Instance);
            GarmeNexPlugin.Load();
            controller = new DataController(model);
            ApplicationManager.Instance.RegisterDataManager(model, controller);
            ApplicationManager.Instance.RegisterNetworkAdapter(new global::S1Adapter.AdapterFactory());
            model.NewProject(BuilderTypeEnum.MshsSystemTreeBuilder);
            model.ApplyProject();
            segment = model.GetSegments().Single();
            device = ((SegmentTreeNode)segment).GetSegmentController();
            CustomTreeNode group = controller.AddNodes(this, segment.Guid, string.Empty, "Группа пользователей БШС-8", 1).Single();
            user = controller.AddNodes(this, group.Guid, string.Empty, "Пользователь БШС-8", 1).Single();
        }

        public void Dispose()
        {
            DevFactory.Instance.Dispose();
        }

        private static byte[] Cp1251(string text)
        {
            return Encoding.GetEncoding(1251).GetBytes(text);
        }

        [Fact]
        public void ProgrammingDataMapsHoldTheDeviceTablesAtTheirOffsets()
        {
            Bshes8PartitionTreeNode partition = device.Nodes.OfType<Bshes8PartitionTreeNode>().First();
            partition.Info.Name = "Склад";
            user.Info.Name = "Иванов";

            var programmer = DevFactory.Instance.GetProgrammer(device.Info.GetType(), "МШС4_version1");
            Assert.True(programmer.Programm((DeviceTreeNode)device));
            var maps = programmer.GetDataMaps();

            // the parameters table, then (with ReadWriteDescriptions) the partition and user descriptions
            Assert.Equal(new[] { 0, 512, 640 }, maps.Select(m => m.Offset));
            Assert.Equal(new[] { 1200, 8 * 16, 32 * 16 }, maps.Select(m => m.GetMap().Length));

            // trails 1..4 get table IDs 128..131 and relays 1..2 IDs 132..133, as words from byte 1184
            byte[] main = maps[0].GetMap();
            Assert.Equal(new[] { 128, 129, 130, 131, 132, 133 }, Enumerable.Range(0, 6).Select(i => main[1184 + 2 * i] | main[1185 + 2 * i] << 8));
            Assert.Equal(new[] { 128, 129, 130, 131 }, device.Nodes.OfType<Bshes8TrailTreeNode>().Select(n => n.Info.TableID));

            // the eighth address is the row's last word
            Type table = programmer.GetType().Assembly.GetType("GarmeNex.TableParams.TableParams__ver1");
            var row = (DataMap)Activator.CreateInstance(table);
            table.GetMethod("SetTrailAddress").Invoke(row, new object[] { 7, 0x1234 });
            Assert.Equal(new byte[] { 0x34, 0x12 }, row.GetMap().Skip(1198));

            // a description is its cp1251 text ended by 0xDA, in the row of its partition / user number
            Assert.Equal(Cp1251("Склад").Concat(new byte[] { 0xDA }), maps[1].GetMap().Take(6));
            Assert.Equal(Cp1251("Иванов").Concat(new byte[] { 0xDA }), maps[2].GetMap().Skip(16 * user.Info.Number).Take(7));
        }

        [Fact]
        public void AJournalRecordDecodesIntoItsCodeTimeAndAddress()
        {
            // 14.03.xxx5 13:25:45 (the record holds the year's last digit: the latest year ending in 5) new, code 5 (trail alarm), address 129 (trail 2), node 1, partition 1, МШС4 (22 | 4 << 5)
            byte[] record = { 0x52, 0x6B, 0x59, 0x80 | 45, 5, 0, 129, 1 << 1, 0, 0x96, 0, 0, 0, 0, 0, 0 };
            IHWEventParser parser = ((global::Core.DeviceTypes.System)model.GetNode(segment.SystemGuid).Info).GetDeviceStateReader(null, null, segment.Guid).GetHWEventParser();
            SegmentEvent decoded = parser.GetEvent(segment.Guid, 7, record);

            Assert.True(decoded.IsCorrect);
            Assert.Equal(5, decoded.EventType);
            Assert.True(decoded.NewEvent);
            var time = new DateTime(DateTime.Now.Year - (DateTime.Now.Year + 5) % 10, 3, 14, 13, 25, 45);
            Assert.Equal(time.ToShortDateString() + " " + time.ToLongTimeString(), decoded.EventTime);
            Assert.Equal(129, decoded.GetSensorNumber());
            Assert.Equal(1, decoded.NodeNumber);
            Assert.Equal(1, decoded.GetPartition());

            // a restore record of an unknown code keeps only its code
            record[3] = 45;
            record[4] = 200;
            Assert.False(parser.GetEvent(segment.Guid, 8, record).IsCorrect);
        }
    }
}
