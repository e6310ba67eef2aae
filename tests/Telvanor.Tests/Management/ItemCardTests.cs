using System;
using System.Linq;
using System.Windows.Forms;
using Aga.Controls.Tree;
using Aga.Controls.Tree.NodeControls;
using Core.tree;
using Engine;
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
        /// value is its state read from the device (an alarm).
        /// </summary>
        [Fact]
        public void APartitionsCardListsItsStateTreeWithText()
        {
            using (var stand = new Stand())
            using (var form = new MainForm())
            using (var card = new ManagmentItemCard())
            {
                TreeViewAdv tree = OpenCard(stand, form, card, "alarm 1");
                Func<string> trailValue = () => ((Telvanor.GUI.Common.TreeEnvironment.TreeEntity)tree.AllNodes.Last().Tag).ManagmentStatus;
                Assert.True(Stand.Until(() => trailValue() != string.Empty));
                // the text boxes that the card's columns show
                var rows = tree.AllNodes.Select(node => string.Concat(tree.NodeControls.OfType<NodeTextBox>()
                    .Where(box => tree.Columns.Contains(box.ParentColumn)).Select(box => node.Tag.GetType().GetProperty(box.DataPropertyName)?.GetValue(node.Tag, null)))).ToList();
                Assert.Equal(2, rows.Count);
                Assert.Contains("Склад", rows[0]);
                Assert.False(string.IsNullOrWhiteSpace(rows[1]));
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
                TreeViewAdv tree = OpenCard(stand, form, card, "fire 1");
                CheckBox autoRefresh = card.Controls.OfType<CheckBox>().Single();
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
                    autoRefresh.Checked = false;
                }
            }
        }

        /// <summary>Opens the configuration, types a line into the stand-in and shows partition 1's card, as its tile's double-click does.</summary>
        private static TreeViewAdv OpenCard(Stand stand, MainForm form, ManagmentItemCard card, string deviceLine)
        {
            stand.Open(form);
            var segment = (SegmentTreeNode)ApplicationManager.Instance.GetDataController().GetSegments(null, Guid.Empty).Single();
            CustomTreeNode partition = segment.GetSegmentController().Nodes.OfType<Bshes8PartitionTreeNode>().Single(p => p.Info.Number == 1);
            stand.Device.Type(deviceLine);
            card.SetObject(partition.Guid, partition.Info.GetManagmentInterface().IsShowAutoUpdate());
            card.Show();
            return Find(card).Tree;
        }

        private static TreeInfo Find(Control control)
        {
            return control as TreeInfo ?? control.Controls.Cast<Control>().Select(Find).FirstOrDefault(c => c != null);
        }
    }
}
