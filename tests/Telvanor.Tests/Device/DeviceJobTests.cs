/*
 * Drives the Configurator's device jobs against an МШС4 node on the Stand fixture. The fixture
 * supplies a segment, a data controller, an adapter on a line and a list of progress messages.
 * Each test builds its own Stand in a using block and runs a job through stand.Run, often after
 * ConfigLoader has programmed the device first. It then reads the device's ROM and RAM back
 * through the adapter and compares them with what the job should have written or read. Plugin
 * types are found by name through Stand.Plugin and built or configured by reflection. Tree
 * contents are compared as sorted text lines so that node order does not matter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core;
using Core.Commands;
using Core.Commands.Params;
using Core.Programmers;
using Core.tree;
using Core.tree.TreeBuilders;
using Engine;
using Xunit;

namespace Telvanor.Tests.Device
{
    /// <summary>The Configurator's device jobs (11–16) against the МШС4 stand-in.</summary>
    public class DeviceJobTests
    {
        private static byte[] Rom(Stand stand, int offset, int size)
        {
            // ROM is read in pieces of at most 64 bytes, and the last piece takes only what
            // remains. For example, offset 0 and size 1200 give 18 reads of 64 bytes plus one of
            // 48.
            var data = new List<byte>();
            for (int at = offset; at < offset + size; at += 64)
                data.AddRange(stand.Adapter.ReadROM(stand.Mshs4.GetDeviceInfo().Addres, Math.Min(64, offset + size - at), at).Data);
            return data.ToArray();
        }

        private static byte[] Ram(Stand stand, int offset, int size)
        {
            return stand.Adapter.ReadRAM(stand.Mshs4.GetDeviceInfo().Addres, size, offset).Data;
        }

        // the last record of the device's event journal
        private static byte[] LastEvent(Stand stand)
        {
            // RAM 0x0B holds the journal index as two little-endian bytes, and records of 16 bytes
            // sit in a 4096-byte area starting at RAM 4096. Since * and % share precedence, 16 ×
            // (index − 1) wraps at 4096 before 4096 is added. Index 1 reads 4096, index 2 reads
            // 4112, and index 257 wraps back to 4096.
            byte[] index = Ram(stand, 0x0B, 2);
            return Ram(stand, 4096 + 16 * ((index[0] | index[1] << 8) - 1) % 4096, 16);
        }

        private static BaseConfigThread ConfigLoader(Stand stand)
        {
            // Activator picks a constructor from the runtime types of the arguments, so the
            // progress callback is cast to ChangeProgress to give it a delegate type. The МШС4
            // node is passed in two parameter places.
            return (BaseConfigThread)Activator.CreateInstance(Stand.Plugin("GarmeNex.Commands.ConfigLoader"),
                stand.Mshs4, stand.Mshs4, stand.Adapter, (ChangeProgress)stand.Progress, null, null, null);
        }

        [Fact]
        public void ProgrammingWritesTheConfigurationsDataMapsAndAProgrammingEvent()
        {
            using (var stand = new Stand())
            {
                // Run returns the job's success, and on failure the collected messages become the
                // assertion text.
                Assert.True(stand.Run(ConfigLoader(stand)), string.Join("\n", stand.Messages));

                DeviceCustomInfo info = stand.Mshs4.GetDeviceInfo();
                Assert.Equal("GarmeNex.Programmers.Prog_ver1", info.Programmer.GetType().FullName);
                List<DataMap> maps = info.Programmer.GetDataMaps();
                // The first data map spans 1200 bytes, and every map's bytes must sit in ROM at
                // that map's own offset.
                Assert.Equal(1200, maps[0].Size);
                foreach (DataMap map in maps)
                    Assert.Equal(map.GetMap(), Rom(stand, map.Offset, map.Size));
                // The programming job leaves its event as the newest journal record; only bytes 4
                // and 9 are compared.
                byte[] record = LastEvent(stand);
                Assert.Equal(57, record[4]);
                Assert.Equal(0x96, record[9]);
            }
        }

        private static void Set(CustomTreeNode node, string property, object value)
        {
            // The info types come from the plugin, so properties are set by name. A name the type
            // lacks makes GetProperty return null and the call throw.
            node.Info.GetType().GetProperty(property).SetValue(node.Info, value);
        }

        // the segment's items: the МШС4's trails, partitions and relays, the user groups and users, with what the device keeps of them
        private static List<string> Items(SegmentTreeNode segment)
        {
            var items = new List<string>();
            var walk = new TreeInspector(segment);
            while (walk.GetNext())
            {
                BaseCustomInfo info = walk.Current.Info;
                // Only the listed properties the type actually has are shown. Byte arrays become
                // hex text so that passwords compare by content.
                var shown = new[] { "TrailType", "LocalPartition", "OffDelay", "OnDelay", "LocalRelayType", "LocalDelayDuration", "Password" }
                    .Select(p => info.GetType().GetProperty(p)).Where(p => p != null)
                    .Select(p => p.GetValue(info)).Select(v => v is byte[] ? BitConverter.ToString((byte[])v) : v);
                items.Add(info.GetType().FullName + " " + info.Number + " " + info.Name + ": " + string.Join(", ", shown));
            }
            // Sorting makes the comparison independent of the order in which the tree is walked.
            items.Sort();
            return items;
        }

        private static List<CustomTreeNode> Devices(SegmentTreeNode segment)
        {
            // Only the segment's direct children whose info is a device count.
            return segment.Nodes.Cast<CustomTreeNode>().Where(n => n.Info is DeviceCustomInfo).ToList();
        }

        [Fact]
        public void AProgrammedConfigurationReadsBackIntoAFreshOne()
        {
            using (var stand = new Stand())
            {
                // the user's configuration: trails, partitions, relays and users of their own
                Func<string, List<CustomTreeNode>> of = name => stand.Mshs4.Nodes.Cast<CustomTreeNode>().Where(n => n.Info.GetType().FullName == "GarmeNex." + name).ToList();
                List<CustomTreeNode> trails = of("Trail.Info"), partitions = of("Partition.Info");
                // These edits give the programmed configuration values that the read must
                // reproduce.
                Set(trails[1], "LocalPartition", 3);
                Set(trails[2], "TrailType", (byte)1);
                Set(partitions[2], "Name", "Склад");
                Set(partitions[2], "OffDelay", (byte)5);
                Set(of("Relays.Info")[0], "LocalRelayType", (byte)1);
                List<CustomTreeNode> users = stand.Controller.GetUsers(stand, stand.Segment.Guid).ToList();
                Set(users[1], "Name", "Петров");
                Set(users[0], "Password", new byte[] { 1, 2, 3, 4, 5, 6 });
                Set(users[1], "Password", new byte[] { 9, 8, 7, 6, 5, 4 });
                // the segment's monitoring station (a LON address, not on this line) is not part of it
                stand.Controller.DeleteNode(stand, Devices(stand.Segment).Single(n => n != stand.Mshs4).Guid);
                Assert.True(stand.Run(ConfigLoader(stand)), string.Join("\n", stand.Messages));
                List<string> programmed = Items(stand.Segment);

                // File New, the segment pointed at the device, its МШС4 removed: the segment is configured from the device
                stand.Model.NewProject(BuilderTypeEnum.MshsSystemTreeBuilder);
                stand.Model.ApplyProject();
                var segment = (SegmentTreeNode)stand.Model.GetSegments().Single();
                ((global::Core.DeviceTypes.Segment)segment.Info).AdapterName = stand.Line.Port;
                foreach (CustomTreeNode device in Devices(segment))
                    stand.Controller.DeleteNode(stand, device.Guid);
                Assert.Empty(Devices(segment));

                // The adapter comes from ApplicationManager for the new segment. Equality with the
                // snapshot shows the read rebuilt every item with the programmed values.
                var reader = new SegmentConfigReader(segment, ApplicationManager.Instance.GetAdapter(segment.Guid), null, stand.Progress, false);
                Assert.True(stand.Run(reader), string.Join("\n", stand.Messages));
                Assert.Equal(programmed, Items(segment));
            }
        }

        [Fact]
        public void SynchronizingTheSegmentBringsBackWhatTheDeviceHolds()
        {
            using (var stand = new Stand())
            {
                List<CustomTreeNode> users = stand.Controller.GetUsers(stand, stand.Segment.Guid).ToList();
                users.ForEach(user => Set(user, "Password", new byte[] { 1, 1, 1, 1, 255, 255 }));
                Assert.True(stand.Run(ConfigLoader(stand)), string.Join("\n", stand.Messages));
                List<string> programmed = Items(stand.Segment);
                CustomTreeNode trail = stand.Mshs4.Nodes.Cast<CustomTreeNode>().First(n => n.Info.GetType().FullName == "GarmeNex.Trail.Info");
                Set(trail, "TrailType", (byte)1);
                Set(users[0], "Password", new byte[] { 5, 5, 5, 5, 255, 255 });
                // The local edits must change the items; otherwise the final equality would prove
                // nothing.
                Assert.NotEqual(programmed, Items(stand.Segment));

                // as SynchronizeSegment runs it: inside the data controller's transaction
                stand.Controller.StartTransaction(stand, TransactionType.Import);
                Assert.True(stand.Run(new SegmentConfigSynchronizer(stand.Segment, stand.Adapter, null, stand.Progress, false)), string.Join("\n", stand.Messages));
                stand.Controller.CommitTransaction(stand);
                Assert.Equal(programmed, Items(stand.Segment));
            }
        }

        [Fact]
        public void ReadingTheSettingsBringsBackTheDevicesValueAndItsIdentity()
        {
            using (var stand = new Stand())
            {
                CustomTreeNode trail = stand.Children("GarmeNex.Trail.Info").First();
                Set(trail, "TrailType", (byte)1);
                Assert.True(stand.Run(ConfigLoader(stand)), string.Join("\n", stand.Messages));
                // The trail is programmed with type 1 and then set back to 0 locally, so only a
                // read from the device can restore 1.
                Set(trail, "TrailType", (byte)0);

                // as ReadSettings runs it on the МШС4, the segment's controller
                Assert.True(stand.Run(new SettingsReader(stand.Mshs4, stand.Mshs4, stand.Adapter, stand.Progress)), string.Join("\n", stand.Messages));
                Assert.Equal((byte)1, trail.Info.GetType().GetProperty("TrailType").GetValue(trail.Info));
                IAddres address = stand.Mshs4.GetDeviceInfo().Addres;     // its NID: the device's type byte at its address
                Assert.Equal(new byte[] { 0x96, 0, 0, address.ShortDomenAddres, address.SegmentAddres, 1 }, address.GetNID());
            }
        }

        [Fact]
        public void ReadingMemoryInRowsOfFortyBytesBringsBackEachRowWhole()
        {
            using (var stand = new Stand())
            {
                Assert.True(stand.Run(ConfigLoader(stand)), string.Join("\n", stand.Messages));

                // as ReadMemory's dialog reads the ROM from the trails' table: its copy count (the row's size) set to 40
                var reader = new ConfigReader(stand.Mshs4.GetDeviceInfo(), stand.Adapter, stand.Progress);
                // The read starts at 0x80 and covers 2 rows of 40 bytes, 80 bytes in all, which is
                // the range compared with ROM below.
                reader.GetMaximumOperations(DataMapType.IntROM, 0x80, 2, 40);
                stand.Run(reader);
                Assert.Equal(Rom(stand, 0x80, 80), reader.DataTable.GetMap());
            }
        }

        [Fact]
        public void ClearingWritesTheProgrammersClearMaps()
        {
            using (var stand = new Stand())
            {
                Assert.True(stand.Run(ConfigLoader(stand)));
                var cleaner = new ConfigCleaner(stand.Mshs4, stand.Mshs4, stand.Adapter, stand.Progress, null);
                Assert.True(stand.Run(cleaner), string.Join("\n", stand.Messages));

                // The programmer is fetched by its "МШС4_version1" key and cleared directly as
                // well as through ConfigCleaner. Its clear maps start at 0, at 0x4B0 (1200, where
                // the first data map ends) and at 0x530.
                BaseProgrammer programmer = DevFactory.Instance.GetProgrammer(stand.Mshs4.Info.GetType(), "МШС4_version1");
                Assert.True(programmer.Clear(stand.Mshs4));
                List<DataMap> maps = programmer.GetClearDataMaps();
                Assert.Equal(new[] { 0, 0x4B0, 0x530 }, maps.Select(m => m.Offset));
                foreach (DataMap map in maps)
                    Assert.Equal(map.GetMap(), Rom(stand, map.Offset, map.Size));
            }
        }

        [Fact]
        public void SyncTimeSetsAClockThatIsAnHourOff()
        {
            // The --skew 3600 argument makes the Stand start the device's clock an hour away from
            // the host clock.
            using (var stand = new Stand("--skew 3600"))
            {
                Stand.Command(stand.Mshs4.Info.GetType(), CommandType.Programm, 1, "SyncTime").ProcessCommand(stand.Mshs4.Guid, null);

                // The six bytes at RAM 13 are the year after 2000, the month and day counted from
                // 0 (hence +1), then the hour, minute and second. After SyncTime they must be
                // within 3 seconds of now.
                byte[] c = Ram(stand, 13, 6);
                var clock = new DateTime(2000 + c[0], c[1] + 1, c[2] + 1, c[3], c[4], c[5]);
                Assert.InRange((clock - DateTime.Now).TotalSeconds, -3, 3);
            }
        }

        [Fact]
        public void BypassTestingAndAlarmResetOfATrailReachTheDevice()
        {
            using (var stand = new Stand())
            {
                Assert.True(stand.Run(ConfigLoader(stand)));      // gives the trails their table IDs
                // ElementAt(1) takes the second trail.
                DeviceTreeNode trail = stand.Children("GarmeNex.Trail.Info").ElementAt(1);
                Type info = trail.Info.GetType();
                // BypassOn and BypassOff are looked up as Bypass commands and the others as
                // Management commands, all in view mode 8.
                Func<string, BaseCommand> command = name => Stand.Command(info, name == "BypassOn" || name == "BypassOff" ? CommandType.Bypass : CommandType.Management, 8, name);

                command("BypassOn").ProcessCommand(trail.Guid, null);
                // Bytes 4 to 6 of the newest journal record are compared after each command that
                // logs an event.
                Assert.Equal(new byte[] { 16, 0, 129 }, LastEvent(stand).Skip(4).Take(3));
                Assert.Equal(0x02, Ram(stand, 7, 1)[0]);       // the stand-in's bypass bits
                command("BypassOff").ProcessCommand(trail.Guid, null);
                Assert.Equal(0x00, Ram(stand, 7, 1)[0]);
                command("Testing").ProcessCommand(trail.Guid, null);
                Assert.Equal(0x02, Ram(stand, 8, 1)[0]);       // testing bits
                command("AlarmReset").ProcessCommand(trail.Guid, null);
                Assert.Equal(new byte[] { 5, 0, 129 }, LastEvent(stand).Skip(4).Take(3));
                Assert.Equal(0, LastEvent(stand)[3] & 0x80);   // a restore
            }
        }

        // Intel-HEX lines: a 0x80 record (МШС4, revision 2), an extended address 0x0001, two data records, the end
        private static string Hex(int type, int address, params byte[] data)
        {
            // Builds one Intel HEX record: the byte count, address high and low bytes, the record
            // type, the data, then a checksum. The checksum makes all the bytes sum to zero mod
            // 256, and the cast keeps the low byte of the negative sum. For example, Hex(1, 0)
            // gives 00 00 00 01, sum 1 and checksum FF, so the record is ":00000001FF".
            var line = new List<byte> { (byte)data.Length, (byte)(address >> 8), (byte)address, (byte)type };
            line.AddRange(data);
            line.Add((byte)-line.Sum(b => b));
            return ":" + string.Concat(line.Select(b => b.ToString("X2")));
        }

        [Fact]
        public void AHexProgramIsWrittenAtItsAddressesAndTheProgramVersionReads()
        {
            using (var stand = new Stand())
            {
                byte[] code = Enumerable.Range(0, 32).Select(i => (byte)(0xA0 + i)).ToArray();
                // The type 4 record sets the upper address to 0x0001. Data at 0x0100 and 0x0110
                // therefore lands at 0x10100 and 0x10110, where the 32 bytes are read back.
                string file = string.Join("\r\n", Hex(0x80, 0, 0x96, 2), Hex(4, 0, 0x00, 0x01),
                    Hex(0, 0x0100, code.Take(16).ToArray()), Hex(0, 0x0110, code.Skip(16).ToArray()), Hex(1, 0));
                // the HexLoaderDialog's widget, given the segment's adapter and the device's address
                object widget = Activator.CreateInstance(Stand.Plugin("GarmeNex.HexLoader.StatePanelWidget"));
                // The loader receives only the widget, the callback and the file's ASCII bytes, so
                // the widget must hold the adapter and address before the loader is built.
                widget.GetType().GetMethod("SetAdapter").Invoke(widget, new object[] { stand.Adapter });
                widget.GetType().GetMethod("SetAddres").Invoke(widget, new object[] { stand.Mshs4.GetDeviceInfo().Addres });
                var loader = (BaseConfigThread)Activator.CreateInstance(Stand.Plugin("GarmeNex.HexLoader.Loader"),
                    widget, (ChangeProgress)stand.Progress, System.Text.Encoding.ASCII.GetBytes(file));

                Assert.True(stand.Run(loader), string.Join("\n", stand.Messages));
                // The last progress message of a completed load starts with "100 ".
                Assert.StartsWith("100 ", stand.Messages.Last());
                Assert.Equal(code, Rom(stand, 0x10100, 32));

                // the program version: the command's message box, which a test host (not interactive) logs instead
                var log = new log4net.Appender.MemoryAppender();
                log4net.Config.BasicConfigurator.Configure(log);
                ApplicationManager.Instance.GetLogger().Enabled = true;
                try
                {
                    Stand.Command(stand.Mshs4.Info.GetType(), CommandType.FirmWareLoad, 1, "GetProgrammVersion").ProcessCommand(stand.Mshs4.Guid, null);
                }
                finally
                {
                    ApplicationManager.Instance.GetLogger().Enabled = false;
                    log4net.LogManager.ResetConfiguration();
                }
                string shown = string.Join("\n", log.GetEvents().Select(e => e.RenderedMessage));
                Assert.Contains("версия программы: 1", shown);
            }
        }

        [Fact]
        public void ProgrammingADeviceOfAnotherTypeStopsWithItsMessage()
        {
            using (var stand = new Stand())
            {
                // the device on the line answers as another type (ПУЛ-S1: 24 | 1 << 5)
                Assert.True(stand.Adapter.WriteRAM(stand.Mshs4.GetDeviceInfo().Addres, new byte[] { 0x38, 0x01 }, 2, 0));
                // Reading the two bytes back confirms the device now answers with them before
                // programming starts.
                Assert.Equal(new byte[] { 0x38, 0x01 }, Ram(stand, 0, 2));

                // The job must fail, and its last message must start with "-1 " and name the МШС4
                // node's text.
                Assert.False(stand.Run(ConfigLoader(stand)), string.Join("\n", stand.Messages));
                Assert.StartsWith("-1 ", stand.Messages.Last());
                Assert.Contains(stand.Mshs4.Text, stand.Messages.Last());
                Assert.Equal(0xFF, Rom(stand, 0, 1)[0]);       // nothing written
            }
        }
    }
}
