using System;
using System.Collections.Generic;
using System.Linq;
using Core;
using Core.Commands;
using Core.Commands.Params;
using Core.Programmers;
using Engine;
using Xunit;

namespace Telvanor.Tests.Device
{
    /// <summary>The Configurator's device jobs (11–16) against the МШС4 stand-in.</summary>
    public class DeviceJobTests
    {
        private static byte[] Rom(Stand stand, int offset, int size)
        {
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
            byte[] index = Ram(stand, 0x0B, 2);
            return Ram(stand, 4096 + 16 * ((index[0] | index[1] << 8) - 1) % 4096, 16);
        }

        private static BaseConfigThread ConfigLoader(Stand stand)
        {
            return (BaseConfigThread)Activator.CreateInstance(Stand.Plugin("GarmeNex.Commands.ConfigLoader"),
                stand.Mshs4, stand.Mshs4, stand.Adapter, (ChangeProgress)stand.Progress, null, null, null);
        }

        [Fact]
        public void ProgrammingWritesTheConfigurationsDataMapsAndAProgrammingEvent()
        {
            using (var stand = new Stand())
            {
                Assert.True(stand.Run(ConfigLoader(stand)), string.Join("\n", stand.Messages));

                DeviceCustomInfo info = stand.Mshs4.GetDeviceInfo();
                Assert.Equal("GarmeNex.Programmers.Prog_ver1", info.Programmer.GetType().FullName);
                List<DataMap> maps = info.Programmer.GetDataMaps();
                Assert.Equal(1199, maps[0].Size);
                foreach (DataMap map in maps)
                    Assert.Equal(map.GetMap(), Rom(stand, map.Offset, map.Size));
                byte[] record = LastEvent(stand);
                Assert.Equal(57, record[4]);
                Assert.Equal(0x96, record[9]);
            }
        }
    }
}
