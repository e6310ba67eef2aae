using System;
using System.Collections.Generic;
using System.Linq;
using Core;
using Core.DeviceTypes;
using Core.tree;

namespace Telvanor.Tests.DataManager
{
    // Infos of a small plug-in: the configuration's root, system, segment and one device type.
    [Serializable]
    public class TestRootInfo : DeviceCustomInfo
    {
        protected TestRootInfo() { }
    }

    [Serializable]
    public class TestSystemInfo : global::Core.DeviceTypes.System, IContainModelCounter
    {
        [NonSerialized]
        private readonly NumberCounter counter = new NumberCounter();
        protected TestSystemInfo() { }
        public IModelCounter GetCounter() { return counter; }
    }

    [Serializable]
    public class TestSegmentInfo : Segment
    {
        [NonSerialized]
        private readonly NumberCounter counter = new NumberCounter();
        protected TestSegmentInfo() { }
        public override IModelCounter GetCounter() { return counter; }
    }

    [Serializable]
    public class TestDeviceInfo : LonDevice
    {
        protected TestDeviceInfo() { }
    }

    public class TestVisualiser : global::Core.Visualizer.BaseVisualiser
    {
        public TestVisualiser() { Key = "test"; }
    }

    /// <summary>Gives each new object of a type the next number after those under the owner.</summary>
    public class NumberCounter : IModelCounter
    {
        private CustomTreeNode owner;
        public void Initialize(CustomTreeNode counterOwner) { owner = counterOwner; }
        public int GetNewNumber(Type type, Guid parentGuid)
        {
            if (owner == null) return 1;
            var inspector = new TreeInspector(owner);
            int max = 0;
            while (inspector.GetNext())
                if (inspector.Current != owner && type.IsInstanceOfType(inspector.Current.Info))
                    max = Math.Max(max, inspector.Current.Info.Number);
            return max + 1;
        }
        public bool ContainsType(Type infoType) { return true; }
        public int GetMaxCount(Type type) { return int.MaxValue; }
        public int GetCanAddCount(Type type, Guid guid) { return int.MaxValue; }
        public int GetCanAddCount2(Type type, Guid guid) { return int.MaxValue; }
        public int GetCanAddCount2(Type type, Guid guid, ICollection<Guid> withoutItems) { return int.MaxValue; }
        public void IncCount(Type type) { }
        public void DecCount(Type type) { }
        public List<Type> GetAddedTypes() { return new List<Type>(); }
        public Type GetInfoType() { return null; }
    }

    public static class TestPlugin
    {
        public static void Register()
        {
            DevFactory.Instance.Dispose();
            IDevFactory factory = DevFactory.Instance;
            factory.RegisterCustomInfo<TestRootInfo>("root", 253, 0);
            factory.RegisterCustomInfo<TestSystemInfo>("Система МШС", 253, 1);
            factory.RegisterCustomInfo<TestSegmentInfo>("Сегмент", 253, 2);
            factory.RegisterCustomInfo<TestDeviceInfo>("МШС4", 22, 4);
            factory.RegisterVisualiser<TestRootInfo, TestVisualiser>(global::Core.Visualizer.VisualiserTypeEnum.Form);
            factory.RegisterVisualiser<TestSystemInfo, TestVisualiser>(global::Core.Visualizer.VisualiserTypeEnum.Form);
            factory.RegisterVisualiser<TestSegmentInfo, TestVisualiser>(global::Core.Visualizer.VisualiserTypeEnum.Form);
            factory.RegisterVisualiser<TestDeviceInfo, TestVisualiser>(global::Core.Visualizer.VisualiserTypeEnum.Form);
            factory.RegisterTreeNodeForInfo<TestRootInfo, RootTreeNode>();
            factory.RegisterTreeNodeForInfo<global::Core.DeviceTypes.System, SystemTreeNode>();
            factory.RegisterTreeNodeForInfo<Segment, SegmentTreeNode>();
            factory.RegisterTreeNodeForInfo<LonDevice, SegmentDevTreeNode>();
        }
    }
}
