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
using Xunit;

namespace Telvanor.Tests.DataManager
{
    public class DataModelTests : IDisposable
    {
        private readonly string file = Path.Combine(Path.GetTempPath(), "telvanor-" + Guid.NewGuid() + ".xml");

        public DataModelTests()
        {
            // the programs create their settings first: tree nodes read the icon set from them
            Assert.NotNull(Telvanor.Configuration.Configuration.Instance);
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
            var added = new List<Guid>();
            model.NodeAdd += (s, e) => added.AddRange(e.Guids.Select(g => g.NodeGuid));
            model.NewProject(BuilderTypeEnum.MshsSystemTreeBuilder);

            CustomTreeNode root = model.GetRootNode();
            SystemTreeNode system = root.Nodes.OfType<SystemTreeNode>().Single();
            SegmentTreeNode segment = (SegmentTreeNode)model.GetSegments().Single();
            Assert.Same(system, segment.ParentNode);

            // an МШС4 is the segment's controller and comes with its four trails, six local partitions and two relays
            model.AddNode(this, segment.Guid, "Вход", "МШС4", null);
            SegmentControlTreeNode device = segment.GetSegmentController();
            Assert.Equal("МШС4", device.Info.Key);
            Assert.Equal(new[] { 1, 2, 3, 4 }, device.Nodes.OfType<Bshes8TrailTreeNode>().Select(n => n.Info.Number));
            Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, device.Nodes.OfType<Bshes8PartitionTreeNode>().Select(n => n.Info.Number));
            Assert.Equal(new[] { 1, 2 }, device.Nodes.OfType<RelayOutputNode>().Select(n => n.Info.Number));
            Assert.Equal(new[] { segment.Guid, device.Guid }.Concat(device.Nodes.Cast<CustomTreeNode>().Select(n => n.Guid)), added);
            // a segment holds one МШС4
            Assert.Throws<MaxElementCountExceededException>(() => model.AddNode(this, segment.Guid, string.Empty, "МШС4", null));

            Guid edited = Guid.Empty;
            model.NodeEdit += (s, e) => edited = e.Guid;
            device.Info.Name = "Кухня";
            model.NodeEdited(this, device.Guid, "Кухня");
            Assert.Equal(device.Guid, edited);
            Assert.Contains("Кухня", device.Text);

            model.SaveProject(file, new BaseManagmentInfo());
            var loaded = new DataModel();
            Assert.True(loaded.LoadProject(file, new BaseManagmentInfo()));

            Assert.Equal(BuilderTypeEnum.MshsSystemTreeBuilder, loaded.GetModelType());
            var expected = model.GetPlanarDataModel().OrderBy(n => n.Guid).ToList();
            var actual = loaded.GetPlanarDataModel().OrderBy(n => n.Guid).ToList();
            Assert.Equal(expected.Select(n => n.Guid), actual.Select(n => n.Guid));
            Assert.Equal(expected.Select(n => n.GetType()), actual.Select(n => n.GetType()));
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
            model.NewProject(BuilderTypeEnum.SystemTreeBuilder);
            model.SaveProject(file, new BaseManagmentInfo());
            string text = File.ReadAllText(file);
            int header = text.IndexOf("<header id=\"" + model.GetSegments().Single().Guid + "\">", StringComparison.Ordinal);
            int end = text.IndexOf("</header>", header, StringComparison.Ordinal) + "</header>".Length;
            File.WriteAllText(file, text.Remove(header, end - header));

            Assert.Throws<global::DataManager.Model.TreeBuilders.Loaders.StructureTreeSaver.AbsentResourceException>(
                () => new DataModel().LoadProject(file, new BaseManagmentInfo()));
        }

        [Fact]
        public void DeletingANodeTakesItsChildren()
        {
            var model = new DataModel();
            model.NewProject(BuilderTypeEnum.SystemTreeBuilder);
            CustomTreeNode segment = model.GetSegments().Single();
            model.AddNode(this, segment.Guid, string.Empty, "МШС4", null);
            CustomTreeNode deviceNode = segment.Nodes.OfType<SegmentDevTreeNode>().Single();
            Guid device = deviceNode.Guid;
            var subtree = new[] { segment.Guid, device }.Concat(deviceNode.Nodes.Cast<CustomTreeNode>().Select(n => n.Guid)).ToList();
            model.SelectNode(this, model.GetNode(device), 1);

            var before = new List<TypedGuid>();
            var after = new List<TypedGuid>();
            model.BeforeNodeDelete += (s, e) => before.AddRange(e.Guids);
            model.AfterNodeDelete += (s, e) => after.AddRange(e.Guids);
            model.DeleteNodes(this, new[] { new TypedGuid(segment.Guid, segment.GetType()) });

            Assert.All(subtree, guid => Assert.Null(model.GetNode(guid)));
            Assert.Null(model.GetSelectedNode());
            Assert.Empty(model.GetSegments());
            Assert.Empty(model.GetRootNode().Nodes[0].Nodes);
            Assert.Equal(subtree, before.Select(t => t.Guid));
            Assert.Equal(typeof(SegmentControlTreeNode), after[1].Type);
        }
    }
}
