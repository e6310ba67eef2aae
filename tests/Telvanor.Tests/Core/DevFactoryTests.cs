/*
 * Exercises the DevFactory registry and the helpers that build, save and edit device infos. Each
 * test registers small test types: an info with a protected constructor, a derived info, a
 * command, a programmer and an editor. It then checks that lookups by key, by type and subtype,
 * and by base type find them again. Because DevFactory.Instance is a singleton shared across
 * tests, the constructor disposes it before each test and Dispose disposes it after, so
 * registrations never leak between tests. Further tests cover XML round trips of infos through
 * InfoCreator and ObjectSaver2, loading the device and event tables, and cloning partition groups.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Core;
using Core.Commands;
using Core.Commands.Params;
using Core.Common;
using Core.DeviceTypes;
using Core.Managment;
using Core.ObjectSerializer;
using Core.Programmers;
using Core.tree;
using Xunit;

namespace Telvanor.Tests.Core
{
    [Serializable]
    public class TestDeviceInfo : DeviceCustomInfo
    {
        /// <summary>
        /// The constructor is protected, so only the factory and InfoCreator create instances;
        /// GetCustomInfoByKey returning this type shows they can.
        /// </summary>
        protected TestDeviceInfo()
        {
        }

        /// <summary>
        /// CanRun is named as the enabling property when the command is registered;
        /// GetCommandEnabled follows its value.
        /// </summary>
        public bool CanRun { get; set; }
    }

    /// <summary>
    /// It gets its own key but no node type or command of its own, so those lookups must resolve
    /// through TestDeviceInfo.
    /// </summary>
    [Serializable]
    public class DerivedDeviceInfo : TestDeviceInfo
    {
        protected DerivedDeviceInfo()
        {
        }
    }

    [Serializable]
    public class NotedDeviceInfo : TestDeviceInfo
    {
        protected NotedDeviceInfo()
        {
        }

        /// <summary>
        /// The Editor attribute points DefaultEditorShower at NoteEditor for this property.
        /// </summary>
        [Editor(typeof(NoteEditor), typeof(UITypeEditor))]
        public string Note { get; set; }
    }

    public class NoteEditor : UITypeEditor
    {
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // Appends " 2" without any UI, so the test can see the editor's result written back.
            return value + " 2";
        }
    }

    public class TestCommand : BaseCommand
    {
        public TestCommand(string key) : base(key) { }
        public override void ProcessCommand(IEnumerable<PairGuids> nodesGuid, BaseParams parameters) { }
        public override string GetIconKey() { return string.Empty; }
        public override BaseParams GetParametrs() { return new BaseParams(); }
    }

    public class TestProgrammer : BaseProgrammer
    {
        /// <summary>
        /// The remaining members return null or true; the tests check only this programmer's type.
        /// </summary>
        public override byte GetVersion() { return 3; }
        public override List<DataMap> GetReadDataMaps(DeviceTreeNode ownerNode, bool main) { return null; }
        public override List<DataMap> GetClearDataMaps() { return null; }
        public override List<DataMap> GetDataMaps() { return null; }
        public override bool Programm(DeviceTreeNode node) { return true; }
        public override bool ReadConfig(DeviceTreeNode node) { return true; }
        public override bool ReadConfig(DeviceTreeNode ksNode, DeviceTreeNode node) { return true; }
        public override bool Clear(DeviceTreeNode node) { return true; }
        public override List<DataMap> GetDataMapsFor(DeviceCustomInfo info) { return null; }
        public override void MapToObj(BaseCustomInfo ci, DataMap map) { }
    }

    public class SavedSettings
    {
        /// <summary>
        /// A public enum field lets the ObjectSaver2 round trip show that enum values load back.
        /// </summary>
        public AlertMode Mode;
    }

    public class DevFactoryTests : IDisposable
    {
        private readonly IDevFactory registry;

        /// <summary>
        /// xUnit creates a new instance per test, so disposing the singleton here hands each test
        /// an empty registry, and registry holds that fresh Instance.
        /// </summary>
        public DevFactoryTests()
        {
            DevFactory.Instance.Dispose();
            registry = DevFactory.Instance;
        }

        public void Dispose()
        {
            DevFactory.Instance.Dispose();
        }

        [Fact]
        public void PluginRegistrationsAreFoundAgain()
        {
            Guid command = Guid.NewGuid();
            // 22 and 4 are the type and subtype that GetCustomInfoByTypeSubType later matches.
            registry.RegisterCustomInfo<TestDeviceInfo>("Test device", 22, 4);
            registry.RegisterCustomInfo<DerivedDeviceInfo>("Derived device");
            registry.RegisterTreeNodeForInfo<TestDeviceInfo, SegmentDevTreeNode>();
            // Registered in the Programm category for view mode 1, with CanRun as the property
            // that decides whether it is enabled.
            registry.RegisterCustomCommand<TestDeviceInfo, TestCommand>(command, "Run", CommandType.Programm, 1, 10, "CanRun");
            registry.RegisterProgrammer<TestDeviceInfo, TestProgrammer>("МШС4_version3");

            BaseCustomInfo info = DevFactory.Instance.GetCustomInfoByKey("Test device");
            Assert.IsType<TestDeviceInfo>(info);
            Assert.Equal("Test device", info.Key);
            Assert.IsType<TestDeviceInfo>(DevFactory.Instance.GetCustomInfoByTypeSubType(22, 4));
            Assert.Equal("Derived device", DevFactory.Instance.GetKeyByCustomInfoType(typeof(DerivedDeviceInfo)));

            // a node type registered for a base info serves its subclasses
            Assert.IsType<SegmentDevTreeNode>(DevFactory.Instance.GetNodeInstanceForInfo(typeof(DerivedDeviceInfo)));
            // Relay has no node registered for it or for a base type, so the lookup throws.
            Assert.Throws<DevFactory.TreeNodeForInfoDontExisitsException>(() => DevFactory.Instance.GetNodeInstanceForInfo(typeof(Relay)));

            // commands: registered for the info and its subclasses, in their view mode only
            Assert.Equal(new[] { command }, DevFactory.Instance.GetCommandsFromCustomInfo(typeof(DerivedDeviceInfo), CommandType.Programm, 1));
            // The same command is not offered in view mode 2.
            Assert.Empty(DevFactory.Instance.GetCommandsFromCustomInfo(typeof(TestDeviceInfo), CommandType.Programm, 2));
            BaseCommand built = DevFactory.Instance.GetCommand(command);
            Assert.IsType<TestCommand>(built);
            Assert.Equal(command, built.Guid);
            var device = (TestDeviceInfo)info;
            Assert.False(DevFactory.Instance.GetCommandEnabled(command, device, 1));
            device.CanRun = true;
            Assert.True(DevFactory.Instance.GetCommandEnabled(command, device, 1));

            // programmers: by the device-types table key and firmware version, else the default one
            device.Type = 22;
            device.SubType = 4;
            device.FirmwareVersion = 3;
            Assert.IsType<TestProgrammer>(DevFactory.Instance.GetProgrammer(device));
            // No registration exists for firmware 9, so the result is null until a "default"
            // programmer is registered as the fallback.
            device.FirmwareVersion = 9;
            Assert.Null(DevFactory.Instance.GetProgrammer(device));
            registry.RegisterProgrammer<TestDeviceInfo, TestProgrammer>("default");
            Assert.IsType<TestProgrammer>(DevFactory.Instance.GetProgrammer(device));
        }

        [Fact]
        public void SavedInfoIsCreatedAgainFromItsXml()
        {
            registry.RegisterCustomInfo<TestDeviceInfo>("Test device");
            var info = (TestDeviceInfo)DevFactory.Instance.GetCustomInfoByKey("Test device");
            info.Number = 7;
            info.Name = "Вход 7";
            info.CanRun = true;

            // Save turns the info into XML, and CreateByData picks the registered type from its
            // key. It restores Number, Name and the subclass's own CanRun.
            var copy = (TestDeviceInfo)InfoCreator.CreateByData(info.Save());

            Assert.Equal("Test device", copy.Key);
            Assert.Equal(7, copy.Number);
            Assert.Equal("Вход 7", copy.Name);
            Assert.True(copy.CanRun);
        }

        [Fact]
        public void TheDefaultEditorsValueIsWrittenToTheProperty()
        {
            registry.RegisterCustomInfo<NotedDeviceInfo>("Noted device");
            var info = (NotedDeviceInfo)DevFactory.Instance.GetCustomInfoByKey("Noted device");
            info.Note = "Вход";

            // Show runs the editor found on Note and stores its result, so "Вход" becomes "Вход
            // 2".
            DefaultEditorShower.Show(info, "Note");

            Assert.Equal("Вход 2", info.Note);
        }

        private static Stream Xml(string text)
        {
            // The UTF-8 bytes carry the Cyrillic attribute values intact into the loaders.
            return new MemoryStream(Encoding.UTF8.GetBytes(text));
        }

        [Fact]
        public void TheDeviceAndEventTablesLoadEveryEntryTheyHold()
        {
            var devices = new DevicesCollection();
            // The XML comment in front of the device element must be skipped, not read as an
            // entry.
            devices.LoadFromStream(Xml("<HWDevices><!-- МШС4 --><device type='22' subtype='4' oldKey='3' group='Контроллеры' name='МШС4' key='МШС4' description='МШС4' /></HWDevices>"));
            Assert.Equal("МШС4", devices.GetDeviceDescription(22, 4).Key);

            // EventCollection's constructor is not public, and the true argument lets Activator
            // reach it.
            var events = (EventCollection)Activator.CreateInstance(typeof(EventCollection), true);
            events.LoadFromStream(Xml("<HardwareEvents><event id='200' type='1' subtype='0' group='g' newDescriptionKey='n' restoreDescriptionKey='r' scheme='1' /></HardwareEvents>"));
            Assert.Equal(200, events.GetEvent(200).ID);
        }

        [Fact]
        public void ACopyKeepsItsOwnLinksAndSavedEnumsLoadBack()
        {
            var group = new CustomPartitionGroup();
            // A link is added only to the copy; the original's empty child list shows the two do
            // not share their links.
            var copy = (CustomPartitionGroup)group.Clone();
            copy.AddChildLink(new LonPartitionGroupTreeNode(), new LonPartitionTreeNode { Info = new CustomPartitionGroup() });
            Assert.Empty(group.GetChildEntities());

            var saver = new ObjectSaver2();
            var loaded = new SavedSettings();
            // SaveObject's output goes straight into LoadObject on a new object, and AlertZone
            // comes back.
            Assert.True(saver.LoadObject(saver.SaveObject(new SavedSettings { Mode = AlertMode.AlertZone }), loaded));
            Assert.Equal(AlertMode.AlertZone, loaded.Mode);
        }
    }
}
