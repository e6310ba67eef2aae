using System;
using System.Linq;
using System.Windows.Forms;
using Aga.Controls.Tree;
using Aga.Controls.Tree.NodeControls;
using Core.Managment;
using Core.tree;
using Engine;
using Engine.Sweepers;
using Telvanor.GUI.Management.Controls.TreeStates;
using Telvanor.GUI.Management.Forms;
using Xunit;

namespace Telvanor.Tests.Management
{
    public class ItemCardTests
    {
        /// <summary>
        /// Job 26: a partition's item card, opened as a double-click on its tile opens it, lists the
        /// partition and the trail it guards, each row with the text its columns read; the trail's
        /// value is its state read from the device (an alarm that comes after the partitions' first
        /// state read), and the card's progress reaches its end.
        /// </summary>
        [Fact]
        public void APartitionsCardListsItsStateTreeWithText()
        {
            // Each disposable is released even when an assertion throws; the stand goes last, so
            // its device outlives the form and the card.
            using (var stand = new Stand())
            using (var form = new MainForm())
            using (var card = new ManagmentItemCard())
            {
                stand.Open(form);
                stand.Device.Type("alarm 2 2");
                BaseManagment second = ApplicationManager.Instance.GetManagmentSweeper(SweeperType.Partition).GetItem(Segment().Guid, 2);
                Assert.True(Stand.Until(() => (second.ManagmentItemEvent & ManagmentItemEvent.Break) != 0));
                // This is typed only once partition 2's break shows, so this alarm comes after the
                // partitions' first state read, as the summary requires.
                stand.Device.Type("alarm 1");
                // a later poll of the partitions' breaks reaches partition 1 too (the sweeper compares it with the first)
                BaseManagment first = ApplicationManager.Instance.GetManagmentSweeper(SweeperType.Partition).GetItem(Segment().Guid, 1);
                Assert.True(Stand.Until(() => (first.ManagmentItemEvent & ManagmentItemEvent.Break) != 0));
                TreeViewAdv tree = OpenCard(card);
                // The last node is the trail, the second of the two rows checked below; its value
                // is read from the tag each time the lambda runs.
                Func<string> trailValue = () => ((Telvanor.GUI.Common.TreeEnvironment.TreeEntity)tree.AllNodes.Last().Tag).ManagmentStatus;
                Assert.True(Stand.Until(() => trailValue() == "Нарушение"));
                ProgressBar progress = card.Controls.OfType<ProgressBar>().Single();
                // The rows are read only after the progress is full, so the tree holds every row
                // the card lists.
                Assert.True(Stand.Until(() => progress.Value == progress.Maximum));
                // the text boxes that the card's columns show
                var rows = tree.AllNodes.Select(node => string.Concat(tree.NodeControls.OfType<NodeTextBox>()
                    .Where(box => tree.Columns.Contains(box.ParentColumn)).Select(box => node.Tag.GetType().GetProperty(box.DataPropertyName)?.GetValue(node.Tag, null)))).ToList();
                // The partition comes first, then the trail it guards.
                Assert.Equal(2, rows.Count);
                Assert.Contains("Склад", rows[0]);
                Assert.Contains("Нарушение", rows[1]);
                // names and states read as words of Management's locale, not as its keys
                Assert.All(rows, row => Assert.DoesNotContain("@+", row));
            }
        }

        /// <summary>
        /// With "Автообновление" on, the card keeps reading the device: a trail's fire shows, and its
        /// restore clears the value without the Actualize button.
        /// </summary>
        [Fact]
        public void ACardWithAutoRefreshKeepsReadingTheDevice()
        {
            using (var stand = new Stand())
            using (var form = new MainForm())
            using (var card = new ManagmentItemCard())
            {
                stand.Open(form);
                stand.Device.Type("fire 1");
                TreeViewAdv tree = OpenCard(card);
                CheckBox autoRefresh = card.Controls.OfType<CheckBox>().Single();
                // With auto refresh on, the card reads the device on its own, so no Actualize
                // click is needed below.
                autoRefresh.Checked = true;
                try
                {
                    Func<string> trailValue = () => ((Telvanor.GUI.Common.TreeEnvironment.TreeEntity)tree.AllNodes.Last().Tag).ManagmentStatus;
                    Assert.True(Stand.Until(() => trailValue() == "Пожар"));
                    stand.Device.Type("restore 1");
                    Assert.True(Stand.Until(() => trailValue() == string.Empty));
                }
                finally
                {
                    // Auto refresh is turned off even when an assertion fails, before the card and
                    // the stand are disposed.
                    autoRefresh.Checked = false;
                }
            }
        }

        private static SegmentTreeNode Segment()
        {
            return (SegmentTreeNode)ApplicationManager.Instance.GetDataController().GetSegments(null, Guid.Empty).Single();
        }

        /// <summary>Shows partition 1's card of the opened configuration, as its tile's double-click does.</summary>
        private static TreeViewAdv OpenCard(ManagmentItemCard card)
        {
            // Single throws unless exactly one partition has number 1.
            CustomTreeNode partition = Segment().GetSegmentController().Nodes.OfType<Bshes8PartitionTreeNode>().Single(p => p.Info.Number == 1);
            card.SetObject(partition.Guid, partition.Info.GetManagmentInterface().IsShowAutoUpdate());
            card.Show();
            return Find(card).Tree;
        }

        private static TreeInfo Find(Control control)
        {
            // The search is depth first and includes the control itself; it returns null when no
            // TreeInfo is held.
            return control as TreeInfo ?? control.Controls.Cast<Control>().Select(Find).FirstOrDefault(c => c != null);
        }
    }
}
