using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Core;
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
            TestPlugin.Register();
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

            model.AddNode(this, segment.Guid, "Вход", "МШС4", null);
            model.AddNode(this, segment.Guid, string.Empty, "МШС4", node => node.Info.Number == 2);
            var devices = segment.Nodes.OfType<SegmentDevTreeNode>().ToList();
            Assert.Equal(new[] { 1, 2 }, devices.Select(d => d.Info.Number));
            Assert.Equal(new[] { segment.Guid, devices[0].Guid, devices[1].Guid }, added);

            Guid edited = Guid.Empty;
            model.NodeEdit += (s, e) => edited = e.Guid;
            devices[1].Info.Name = "Кухня";
            model.NodeEdited(this, devices[1].Guid, "Кухня");
            Assert.Equal(devices[1].Guid, edited);
            Assert.Contains("Кухня", devices[1].Text);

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
            Assert.Equal("Кухня", loaded.GetNode(devices[1].Guid).Info.Name);
            Assert.Equal(segment.Guid, loaded.GetNode(devices[1].Guid).ParentNode.Guid);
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
            Guid device = segment.Nodes.OfType<SegmentDevTreeNode>().Single().Guid;
            model.SelectNode(this, model.GetNode(device), 1);

            var before = new List<TypedGuid>();
            var after = new List<TypedGuid>();
            model.BeforeNodeDelete += (s, e) => before.AddRange(e.Guids);
            model.AfterNodeDelete += (s, e) => after.AddRange(e.Guids);
            model.DeleteNodes(this, new[] { new TypedGuid(segment.Guid, segment.GetType()) });

            Assert.Null(model.GetNode(segment.Guid));
            Assert.Null(model.GetNode(device));
            Assert.Null(model.GetSelectedNode());
            Assert.Empty(model.GetSegments());
            Assert.Empty(model.GetRootNode().Nodes[0].Nodes);
            Assert.Equal(new[] { segment.Guid, device }, before.Select(t => t.Guid));
            Assert.Equal(typeof(SegmentDevTreeNode), after[1].Type);
        }
    }
}
