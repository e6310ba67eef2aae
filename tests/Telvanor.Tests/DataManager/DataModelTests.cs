using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Core;
using Core.Exceptions;
using Core.Managment;
using Core.tree;
using Core.tree.TreeBuilders;
using DataManager;
using DataManager.Events;
using Engine;
using Xunit;

namespace Telvanor.Tests.DataManager
{
    public class DataModelTests : IDisposable
    {
        /// <summary>
        /// The file name is unique per instance. File.Delete does nothing for a missing file, so
        /// tests that never save still dispose cleanly.
        /// </summary>
        private readonly string file = Path.Combine(Path.GetTempPath(), "telvanor-" + Guid.NewGuid() + ".xml");

        public DataModelTests()
        {
            // the programs create their settings first: tree nodes read the icon set from them
            Assert.NotNull(Telvanor.Configuration.Configuration.Instance);
            // The plug-in's registrations are cleared from DevFactory in Dispose, so each test
            // loads it again.
            global::Telvanor.Tests.GarmeNex.GarmeNexPlugin.Load();
        }

        public void Dispose()
        {
            File.Delete(file);
            DevFactory.Instance.Dispose();
        }

        [Fact]
        public void ConfigurationIsBuiltSavedAndLoadedBack()
        {
            var model = new DataModel();
            ApplicationManager.Instance.RegisterDataManager(model, new DataController(model));
            ApplicationManager.Instance.RegisterNetworkAdapter(new global::S1Adapter.AdapterFactory());
            var added = new List<Guid>();
            // The handler is attached before NewProject, so every node the builder adds is
            // recorded.
            model.NodeAdd += (s, e) => added.AddRange(e.Guids.Select(g => g.NodeGuid));
            model.NewProject(BuilderTypeEnum.MshsSystemTreeBuilder);

            CustomTreeNode root = model.GetRootNode();
            SystemTreeNode system = root.Nodes.OfType<SystemTreeNode>().Single();
            SegmentTreeNode segment = (SegmentTreeNode)model.GetSegments().Single();
            Assert.Same(system, segment.ParentNode);
            // the system's users: the configuration's root user (2047), whom the programs log in as
            CustomTreeNode users = system.Nodes.OfType<SYSUserGroupTreeNode>().Single();
            Assert.Equal(2047, ((CustomTreeNode)users.Nodes[0]).Info.Number);

            // the new system's segment comes with its МШС4 (the segment's controller, with its four trails,
            // six local partitions and two relays) and a monitoring station
            SegmentControlTreeNode device = segment.GetSegmentController();
            Assert.Equal("МШС4", device.Info.Key);
            Assert.Equal(new[] { 1, 2, 3, 4 }, device.Nodes.OfType<Bshes8TrailTreeNode>().Select(n => n.Info.Number));
            Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, device.Nodes.OfType<Bshes8PartitionTreeNode>().Select(n => n.Info.Number));
            Assert.Equal(new[] { 1, 2 }, device.Nodes.OfType<RelayOutputNode>().Select(n => n.Info.Number));
            // The segment holds the controller and the monitoring station.
            Assert.Equal(2, segment.Nodes.Count);
            // every node below the system was announced as added, once
            Assert.Equal(model.GetPlanarDataModel().Select(n => n.Guid).Except(new[] { root.Guid, system.Guid }).OrderBy(g => g), added.OrderBy(g => g));
            // a segment holds one МШС4
            Assert.Throws<MaxElementCountExceededException>(() => model.AddNode(this, segment.Guid, string.Empty, "МШС4", null));

            Guid edited = Guid.Empty;
            model.NodeEdit += (s, e) => edited = e.Guid;
            device.Info.Name = "Кухня";
            // NodeEdited raises NodeEdit with the node's GUID and updates the node's text.
            model.NodeEdited(this, device.Guid, "Кухня");
            Assert.Equal(device.Guid, edited);
            Assert.Contains("Кухня", device.Text);

            model.SaveProject(file, new BaseManagmentInfo());
            var loaded = new DataModel();
            Assert.True(loaded.LoadProject(file, new BaseManagmentInfo()));

            Assert.Equal(BuilderTypeEnum.MshsSystemTreeBuilder, loaded.GetModelType());
            // Both sides are sorted by GUID, so Zip pairs the same node from each model.
            var expected = model.GetPlanarDataModel().OrderBy(n => n.Guid).ToList();
            var actual = loaded.GetPlanarDataModel().OrderBy(n => n.Guid).ToList();
            Assert.Equal(expected.Select(n => n.Guid), actual.Select(n => n.Guid));
            // (the root user, made as a plain user node under the system's users, loads as the plug-in's user node)
            Assert.All(expected.Zip(actual, (e, a) => new { e, a }), p => Assert.IsAssignableFrom(p.e.GetType(), p.a));
            Assert.Equal(expected.Select(n => n.Info.GetType()), actual.Select(n => n.Info.GetType()));
            Assert.Equal(expected.Select(n => n.Info.Number), actual.Select(n => n.Info.Number));
            Assert.Equal(expected.Select(n => n.CustomName), actual.Select(n => n.CustomName));
            Assert.Equal("Кухня", loaded.GetNode(device.Guid).Info.Name);
            Assert.Equal(segment.Guid, loaded.GetNode(device.Guid).ParentNode.Guid);
            Assert.Single(loaded.GetSegments());
        }

        [Fact]
        public void ConfigurationWithoutADevicesHeaderIsRefused()
        {
            var model = new DataModel();
            ApplicationManager.Instance.RegisterDataManager(model, new DataController(model));
            ApplicationManager.Instance.RegisterNetworkAdapter(new global::S1Adapter.AdapterFactory());
            model.NewProject(BuilderTypeEnum.SystemTreeBuilder);
            model.SaveProject(file, new BaseManagmentInfo());
            string text = File.ReadAllText(file);
            // The header is found by the segment's GUID with an ordinal search.
            int header = text.IndexOf("<header id=\"" + model.GetSegments().Single().Guid + "\">", StringComparison.Ordinal);
            // The end position is the start of the closing tag plus its 9 characters, so the whole
            // element is removed.
            int end = text.IndexOf("</header>", header, StringComparison.Ordinal) + "</header>".Length;
            File.WriteAllText(file, text.Remove(header, end - header));

            // A missing header makes LoadProject throw rather than return false.
            Assert.Throws<global::DataManager.Model.TreeBuilders.Loaders.StructureTreeSaver.AbsentResourceException>(
                () => new DataModel().LoadProject(file, new BaseManagmentInfo()));
        }

        [Fact]
        public void AFileThatIsNotAConfigurationIsNotOpenedAndTheOpenOneStays()
        {
            var model = new DataModel();
            var controller = new DataController(model);
            ApplicationManager.Instance.RegisterDataManager(model, controller);
            ApplicationManager.Instance.RegisterNetworkAdapter(new global::S1Adapter.AdapterFactory());
            model.NewProject(BuilderTypeEnum.MshsSystemTreeBuilder);
            CustomTreeNode root = model.GetRootNode();
            int count = model.GetPlanarDataModel().Count();

            // File > Open of a text file and of another program's XML file (no declaration, another root)
            foreach (string text in new[] { "not a configuration", "<settings><Language>ru</Language></settings>" })
            {
                File.WriteAllText(file, text);
                // The controller refuses the file, and the open model keeps the same root and node
                // count.
                Assert.False(controller.LoadProject(file, new BaseManagmentInfo()));
                Assert.Same(root, model.GetRootNode());
                Assert.Equal(count, model.GetPlanarDataModel().Count());
            }
        }

        [Fact]
        public void DeletingANodeTakesItsChildren()
        {
            var model = new DataModel();
            ApplicationManager.Instance.RegisterDataManager(model, new DataController(model));
            ApplicationManager.Instance.RegisterNetworkAdapter(new global::S1Adapter.AdapterFactory());
            model.NewProject(BuilderTypeEnum.SystemTreeBuilder);
            SegmentTreeNode segment = (SegmentTreeNode)model.GetSegments().Single();
            Guid device = segment.GetSegmentController().Guid;
            var subtree = new List<Guid>();
            // The subtree is collected before the delete, because afterwards the nodes can no
            // longer be found.
            var inspector = new TreeInspector(segment);
            while (inspector.GetNext())
                subtree.Add(inspector.Current.Guid);
            // A node inside the subtree is selected, so the test can check that deleting it clears
            // the selection.
            model.SelectNode(this, model.GetNode(device), 1);

            var before = new List<TypedGuid>();
            var after = new List<TypedGuid>();
            model.BeforeNodeDelete += (s, e) => before.AddRange(e.Guids);
            model.AfterNodeDelete += (s, e) => after.AddRange(e.Guids);
            model.DeleteNodes(this, new[] { new TypedGuid(segment.Guid, segment.GetType()) });

            Assert.All(subtree, guid => Assert.Null(model.GetNode(guid)));
            Assert.Null(model.GetSelectedNode());
            Assert.Empty(model.GetSegments());
            // After the delete, only the user group is left under the system.
            Assert.IsType<SYSUserGroupTreeNode>(Assert.Single(model.GetRootNode().Nodes[0].Nodes));
            Assert.Equal(subtree.OrderBy(g => g), before.Select(t => t.Guid).OrderBy(g => g));
            // The second GUID reported after the delete is the controller's, so the order of the
            // events is part of what is checked.
            Assert.Equal(typeof(SegmentControlTreeNode), after[1].Type);
        }
    }
}
