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
    /// partitions and relays, a user group with two users) whose segment's adapter is the stand-in's
    /// port, set up as the Configurator's start, File New and the Add menus do.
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
            // Reading Instance first makes sure the configuration exists before anything below
            // registers with ApplicationManager.
            Assert.NotNull(Telvanor.Configuration.Configuration.Instance);
            Controller = new DataController(Model);
            ApplicationManager.Instance.RegisterDataManager(Model, Controller);
            GarmeNexPlugin.Load();
            ApplicationManager.Instance.RegisterNetworkAdapter(new global::S1Adapter.AdapterFactory());
            ApplicationManager.Instance.RegisterProgrammer(new global::Engine.Programmers.ConfiguratorProgrammer());
            // The line is opened before the project because its Port is written into the segment's
            // AdapterName further down.
            Line = Line.Device(options);
            Model.NewProject(BuilderTypeEnum.MshsSystemTreeBuilder);
            Model.ApplyProject();
            Segment = (SegmentTreeNode)Model.GetSegments().Single();
            // a new МШС system comes with its segment's МШС4
            Mshs4 = Segment.GetSegmentController();
            // Single() throws unless exactly one user group comes back; the two users are then
            // added under that group.
            CustomTreeNode group = Controller.AddNodes(this, Segment.Guid, string.Empty, "Группа пользователей БШС-8", 1).Single();
            Controller.AddNodes(this, group.Guid, string.Empty, "Пользователь БШС-8", 2);
            ((global::Core.DeviceTypes.Segment)Segment.Info).AdapterName = Line.Port;
            Adapter = ApplicationManager.Instance.GetAdapter(Segment.Guid);
        }

        public IEnumerable<DeviceTreeNode> Children(string infoType)
        {
            // Matched on the full type name as a string, since the info types live in the plug-in
            // assembly, which this project does not reference.
            return Mshs4.Nodes.OfType<DeviceTreeNode>().Where(n => n.Info.GetType().FullName == infoType);
        }

        /// <summary>A GarmeNex type (the plug-in is loaded, not referenced, as in the programs).</summary>
        public static Type Plugin(string name)
        {
            // Single() throws if GarmeNex is not loaded (or is loaded twice), and GetType with
            // true throws on an unknown name instead of returning null.
            return AppDomain.CurrentDomain.GetAssemblies().Single(a => a.GetName().Name == "GarmeNex").GetType(name, true);
        }

        /// <summary>The command the plug-in registers on an info type under that class name.</summary>
        public static BaseCommand Command(Type info, CommandType type, int viewMode, string name)
        {
            // Throws unless exactly one command with that class name is registered for the info
            // type, command type and view mode.
            Guid guid = DevFactory.Instance.GetCommandsFromCustomInfo(info, type, viewMode)
                .Single(g => DevFactory.Instance.GetCommandType(g).Name == name);
            return DevFactory.Instance.GetCommand(guid);
        }

        /// <summary>A progress dialog's ChangeProgress: keeps the overall descriptions.</summary>
        public void Progress(int allPosition, string allDescription, int currentPosition, string currentDescription)
        {
            // Calls with an empty overall description only move the current bar and add no
            // message.
            if (!string.IsNullOrEmpty(allDescription))
                Messages.Add(allPosition + " " + allDescription);
        }

        /// <summary>Runs the thread's work on this thread, as SynchronizeSegmentProgressDialog.DebugRead does.</summary>
        public bool Run(BaseConfigThread thread)
        {
            // Messages holds the descriptions of the latest run only.
            Messages.Clear();
            thread.ThreadProc();
            return thread.Result;
        }

        public void Dispose()
        {
            // The network adapter is finalised before the line it talks over is closed.
            ApplicationManager.Instance.GetNetworkAdapter().Finalise();
            Line.Dispose();
            DevFactory.Instance.Dispose();
        }
    }
}
