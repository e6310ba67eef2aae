using System;
using System.Linq;
using Core;
using Core.Common;
using Core.Managment;
using Core.tree;
using Engine;
using Engine.Commands.Managment;
using Engine.Sweepers;
using Telvanor.GUI.Management.Forms;
using Xunit;

namespace Telvanor.Tests.Management
{
    public class GuardTests
    {
        /// <summary>
        /// Job 24: set on guard, sent for the logged-in user through the managment thread, puts the
        /// partition on guard in the device, and its tile takes the state the reader polls back;
        /// guard off takes it off again.
        /// </summary>
        [Fact]
        public void SetOnGuardAndGuardOffReachTheDeviceAndThePartitionsTile()
        {
            using (var stand = new Stand())
            using (var form = new MainForm())
            {
                stand.Open(form);
                DataController controller = ApplicationManager.Instance.GetDataController();
                var segment = (SegmentTreeNode)controller.GetSegments(this, Guid.Empty).Single();
                DeviceTreeNode mshs4 = segment.GetSegmentController();
                CustomTreeNode partition = mshs4.Nodes.OfType<Bshes8PartitionTreeNode>().Single(p => p.Info.Number == 2);
                IAdapter adapter = ApplicationManager.Instance.GetAdapter(segment.Guid);
                BaseManagment tile = ApplicationManager.Instance.GetManagmentSweeper(SweeperType.Partition).GetItem(segment.Guid, 2);

                Assert.True(Send(mshs4, adapter, partition, ManagmentCommandType.SetOnGuard));
                Assert.Equal(2, adapter.ReadRAM(mshs4.GetDeviceInfo().Addres, 1, 0xE7).Data[0] & 2);
                Assert.True(Stand.Until(() => (tile.ManagmentItemEvent & ManagmentItemEvent.DelaysGuardOn) != 0));

                Assert.True(Send(mshs4, adapter, partition, ManagmentCommandType.GuardOff));
                Assert.Equal(0, adapter.ReadRAM(mshs4.GetDeviceInfo().Addres, 1, 0xE7).Data[0] & 2);
                Assert.True(Stand.Until(() => (tile.ManagmentItemEvent & ManagmentItemEvent.DelaysGuardOn) == 0));
            }
        }

        private static bool Send(DeviceTreeNode mshs4, IAdapter adapter, CustomTreeNode partition, ManagmentCommandType type)
        {
            Guid user = Telvanor.Configuration.Configuration.Instance.CurrentUser.GetUserGuid();
            var properties = new ManagmentCommandProperties(32, (byte)type, false, new[] { new PairGuids(partition.Guid) }, user, 2);
            var thread = new ManagmentThread(mshs4, adapter, properties, (a, b, c, d) => { }, () => { });
            thread.ThreadProc();
            return thread.Result;
        }
    }
}
