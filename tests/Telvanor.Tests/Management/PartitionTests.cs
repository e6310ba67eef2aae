using System;
using System.Linq;
using Core.Commands;
using Core.Common;
using Core.Managment;
using Engine;
using Engine.Sweepers;
using Telvanor.GUI.Management.Forms;
using Xunit;

namespace Telvanor.Tests.Management
{
    public class PartitionTests
    {
        /// <summary>
        /// Job 24: the opened configuration's partitions get their managment items from the partition
        /// sweeper, and the state the device reports (an alarm on a trail) colours the partition;
        /// the trail's alarm and fire events set and clear the partition's alarm and fire; the plug-in's
        /// reset of fire and fault reaches the device for a partition in fire, whose break is set.
        /// </summary>
        [Fact]
        public void APartitionTakesTheStateOfItsTrail()
        {
            using (var stand = new Stand())
            using (var form = new MainForm())
            {
                stand.Open(form);
                Guid segment = ApplicationManager.Instance.GetDataController().GetSegments(this, Guid.Empty).Single().Guid;
                ManagmentSweeper sweeper = ApplicationManager.Instance.GetManagmentSweeper(SweeperType.Partition);
                // The configuration has four partitions numbered 1 to 4; the sweeper's order is
                // not relied on, so the numbers are sorted.
                Assert.Equal(new[] { 1, 2, 3, 4 }, sweeper.GetSegmentItems(segment).Select(i => i.Number).OrderBy(n => n));

                stand.Device.Type("alarm 1");
                BaseManagment first = sweeper.GetItem(segment, 1);
                // Break shows first; the guard warning checked next comes from the same alarm.
                Assert.True(Stand.Until(() => (first.ManagmentItemEvent & ManagmentItemEvent.Break) != 0));
                // the trail's alarm and fire events change the partition's state by the scheme's partition flags
                Assert.True(Stand.Until(() => (first.ManagmentItemEvent & ManagmentItemEvent.WarningGuard) != 0));
                stand.Device.Type("restore 1");
                Assert.True(Stand.Until(() => (first.ManagmentItemEvent & ManagmentItemEvent.WarningGuard) == 0));
                stand.Device.Type("fire 2");
                Assert.True(Stand.Until(() => (first.ManagmentItemEvent & ManagmentItemEvent.WarningFire) != 0));
                // a partition in fire is in break while its trail is: its fire's reset is sent all the same
                Assert.True(Stand.Until(() => (first.ManagmentItemEvent & ManagmentItemEvent.Break) != 0));
                BaseCommand reset = Device.Stand.Command(first.Info.GetType(), CommandType.Management, 6, "ManagmentResetFireAndBreakCommand");
                // The command gets the partition's node ID and its own default parameters.
                reset.ProcessCommand(new[] { new PairGuids(first.NodeId) }, reset.GetParametrs());
                Assert.True(Stand.Until(() => (first.ManagmentItemEvent & ManagmentItemEvent.WarningFire) == 0));
            }
        }
    }
}
