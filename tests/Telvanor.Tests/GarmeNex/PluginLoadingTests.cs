using System;
using System.Linq;
using Core;
using Core.Commands;
using Core.tree.TreeBuilders;
using Engine.EventParser;
using Xunit;

namespace Telvanor.Tests.GarmeNex
{
    public class PluginLoadingTests : IDisposable
    {
        public PluginLoadingTests()
        {
            GarmeNexPlugin.Load();
        }

        /// <summary>
        /// Empties DevFactory so the next test's Load starts from nothing.
        /// </summary>
        public void Dispose()
        {
            DevFactory.Instance.Dispose();
        }

        [Fact]
        public void TheBuiltPluginRegistersItsInfosCommandsProgrammersAndParsers()
        {
            // Type 22, subtype 4 is the pair that DeviceTests' journal record gives for МШС4.
            BaseCustomInfo device = DevFactory.Instance.GetCustomInfoByTypeSubType(22, 4);
            Assert.Equal("GarmeNex.Info", device.GetType().FullName);
            Assert.NotEmpty(DevFactory.Instance.GetCommandsFromCustomInfo(device.GetType(), CommandType.Programm, 1));

            Assert.Equal("GarmeNex.Programmers.Prog_ver1",
                DevFactory.Instance.GetProgrammer(device.GetType(), "МШС4_version1").GetType().FullName);
            // the Engine threads ask for the segment programmer by the device programmer's version
            Type segment = DevFactory.Instance.GetCustomInfoByKey("Сегмент").GetType();
            Assert.Equal("GarmeNex.segment.Prog_ver1", DevFactory.Instance.GetProgrammer(segment, "Сегмент_version1").GetType().FullName);
            // an unknown firmware gets no programmer: the shared base programmer is abstract
            Assert.Null(DevFactory.Instance.GetProgrammer(device.GetType(), "default"));

            // Event codes 5 and 74 have parsers for GUARD; code 80 has none and gets null.
            Assert.Equal("AlarmEventParser", EventParserFactory.Instance.GetEventParser(5, BuilderTypeEnum.GUARD, null).GetType().Name);
            Assert.Equal("Event74Parser", EventParserFactory.Instance.GetEventParser(74, BuilderTypeEnum.GUARD, null).GetType().Name);
            Assert.Null(EventParserFactory.Instance.GetEventParser(80, BuilderTypeEnum.GUARD, null));
        }
    }
}
