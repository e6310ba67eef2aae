using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Aga.Controls.Tree;
using Aga.Controls.Tree.NodeControls;
using DataManager;
using Engine;
using Telvanor.GUI.Management.Forms;
using Telvanor.GUI.Management.Forms.NavigationTree;
using Xunit;

namespace Telvanor.Tests.Management
{
    public class NavigationTests
    {
        /// <summary>
        /// Job 27: the navigation tree lists the system and its segment, each row named by a text in
        /// its first column (the one a narrow panel shows), beside its check box. Opening a file that is
        /// not a configuration leaves the open one, its polling, the title and the last configuration.
        /// </summary>
        [Fact]
        public void TheNavigationTreesFirstColumnNamesEachRow()
        {
            using (var stand = new Stand())
            using (var form = new MainForm())
            using (var host = new Form())
            {
                stand.Open(form);
                // The unique name keeps runs from clashing; the file is well-formed XML but not a
                // configuration.
                string title = form.Text, other = Path.Combine(Path.GetTempPath(), "other-" + Guid.NewGuid() + ".xml");
                File.WriteAllText(other, "<other/>");
                stand.Open(form, file: other);
                File.Delete(other);
                // A refused file must leave the title, the event polling and the last
                // configuration parameter as they were.
                Assert.Equal(title, form.Text);
                Assert.True(ApplicationManager.Instance.GetEventStartupManager().IsStarted());
                Assert.Equal(stand.File, Telvanor.Configuration.Configuration.Instance.GetParameter("LastConfiguration"));
                // the pane stays subscribed to the model it is built on: one of its own, read from the same file
                var model = new DataModel();
                // This replaces the registered data manager. Each Stand re-registers its own on
                // construction, so later tests are unaffected.
                ApplicationManager.Instance.RegisterDataManager(model, new DataController(model));
                var navigation = new NavigationFormControl { Dock = DockStyle.Fill };
                host.Controls.Add(navigation);
                host.Show();
                // as MainForm.OpenConfiguration reads a configuration
                model.LoadProject(stand.File, ApplicationManager.Instance.ManagmentInfo);
                // The order follows the open: load, mark the model Ready, then rebuild its tree.
                model.SetState(this, DataModelStatus.Ready);
                model.RebuildTree(this);

                TreeViewAdv tree = navigation.Tree;
                var names = tree.AllNodes.Select(node => string.Concat(tree.NodeControls.OfType<NodeTextBox>()
                    .Where(box => box.ParentColumn == tree.Columns[0])
                    .Select(box => node.Tag.GetType().GetProperty(box.DataPropertyName)?.GetValue(node.Tag, null)))).ToList();
                // Two rows: the system and its single segment.
                Assert.Equal(2, names.Count);
                Assert.All(names, name => Assert.False(string.IsNullOrWhiteSpace(name)));
            }
        }
    }
}
