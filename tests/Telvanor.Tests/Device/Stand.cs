using System;
using System.Collections.Generic;
using System.Linq;
using Core;
using Core.Commands;
using Core.tree;
using Core.tree.TreeBuilders;
using DataManager;
using Engine;
using Telvanor.Tests.GarmeNex;
using Telvanor.Tests.S1Adapter;
using Xunit;

namespace Telvanor.Tests.Device
{
    /// <summary>
    /// The device stand-in on its line, and a configuration (system, segment, МШС4 with its trails,
    /// partitions and relays, a user group with users) whose segment's adapter is the stand-in's port,
    /// set up as the Configurator's start, File New and the Add menus do.
    /// </summary>
    internal sealed class Stand : IDisposable
    {
        public readonly Line Line;
        public readonly DataModel Model = new DataModel();
        public readonly DataController Controller;
        public readonly SegmentTreeNode Segment;
        public readonly DeviceTreeNode Mshs4;
        public readonly IAdapter Adapter;
        public readonly List<string> Messages = new List<string>();

        public Stand(string options = "")
        {
            Assert.NotNull(Telvanor.Configuration.Configuration.Instance);
            Controller = new DataController(Model);
            ApplicationManager.Instance.RegisterDataManager(Model, Controller);
            GarmeNexPlugin.Load();
            ApplicationManager.Instance.RegisterNetworkAdapter(new global::S1Adapter.AdapterFactory());
            Line = Line.Device(options);
            Model.NewProject(BuilderTypeEnum.MshsSystemTreeBuilder);
            Model.ApplyProject();
            Segment = (SegmentTreeNode)Model.GetSegments().Single();
            Mshs4 = AddMshs4();
            Model.AddNode(this, Segment.Guid, string.Empty, "Группа пользователей БШС-8", null);
            ((global::Core.DeviceTypes.Segment)Segment.Info).AdapterName = Line.Port;
            Adapter = ApplicationManager.Instance.GetAdapter(Segment.Guid);
        }

        // the МШС4 with the children its GetSubInfos lists (4 trails, 6 partitions, 2 relays)
        // TODO: Model.AddNode(this, Segment.Guid, "", "МШС4", null) once it builds these (wt-gn2)
        private DeviceTreeNode AddMshs4()
        {
            var mshs4 = (DeviceTreeNode)Node("МШС4", 1, Segment);
            for (int i = 1; i <= 4; i++)
                ((DeviceCustomInfo)Node("Telvenia4Trail", i, mshs4).Info).LocalPartition = i;
            for (int i = 1; i <= 6; i++)
                Node("Telvenia4Partition", i, mshs4);
            for (int i = 1; i <= 2; i++)
                Node("StandartMheS_4Relay", i, mshs4);
            var holder = new System.Windows.Forms.TreeNode();
            holder.Nodes.Add(mshs4);
            Model.AddNodes(Segment.Guid, holder.Nodes);
            return mshs4;
        }

        private static CustomTreeNode Node(string key, int number, CustomTreeNode parent)
        {
            BaseCustomInfo info = DevFactory.Instance.GetCustomInfoByKey(key);
            CustomTreeNode node = DevFactory.Instance.GetNodeInstanceForInfo(info.GetType());
            node.Info = info;
            info.Number = number;
            if (parent is SegmentTreeNode)
                return node;
            parent.Nodes.Add(node);
            node.ParentNode = parent;
            node.ParentGuid = parent.Guid;
            node.Segment = parent.Segment;
            node.SegmentGuid = parent.SegmentGuid;
            node.System = parent.System;
            node.SystemGuid = parent.SystemGuid;
            return node;
        }

        public IEnumerable<DeviceTreeNode> Children(string infoType)
        {
            return Mshs4.Nodes.OfType<DeviceTreeNode>().Where(n => n.Info.GetType().FullName == infoType);
        }

        /// <summary>A GarmeNex type (the plug-in is loaded, not referenced, as in the programs).</summary>
        public static Type Plugin(string name)
        {
            return AppDomain.CurrentDomain.GetAssemblies().Single(a => a.GetName().Name == "GarmeNex").GetType(name, true);
        }

        /// <summary>The command the plug-in registers on an info type under that class name.</summary>
        public static BaseCommand Command(Type info, CommandType type, int viewMode, string name)
        {
            Guid guid = DevFactory.Instance.GetCommandsFromCustomInfo(info, type, viewMode)
                .Single(g => DevFactory.Instance.GetCommandType(g).Name == name);
            return DevFactory.Instance.GetCommand(guid);
        }

        /// <summary>A progress dialog's ChangeProgress: keeps the overall descriptions.</summary>
        public void Progress(int allPosition, string allDescription, int currentPosition, string currentDescription)
        {
            if (!string.IsNullOrEmpty(allDescription))
                Messages.Add(allPosition + " " + allDescription);
        }

        /// <summary>Runs the thread's work on this thread, as SynchronizeSegmentProgressDialog.DebugRead does.</summary>
        public bool Run(BaseConfigThread thread)
        {
            Messages.Clear();
            thread.ThreadProc();
            return thread.Result;
        }

        public void Dispose()
        {
            ApplicationManager.Instance.GetNetworkAdapter().Finalise();
            Line.Dispose();
            DevFactory.Instance.Dispose();
        }
    }
}
