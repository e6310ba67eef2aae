using System;
using System.Linq;
using Core;
using Core.Common;
using Core.Managment;
using Core.tree;
using Engine;
using Engine.Commands.Managment;
using Engine.Dialogs;
using Engine.Sweepers;
using System.Windows.Forms;
using Telvanor.GUI.Management.Forms;
using Telvanor.Tests.S1Adapter;
using Xunit;

namespace Telvanor.Tests.Management
{
    /// <summary>
    /// Send runs each command synchronously on the test thread. The tile's state changes only when
    /// the reader polls, so those checks wait with Stand.Until.
    /// </summary>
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

                Assert.True(Send(mshs4, adapter, partition.Guid, 32, (byte)ManagmentCommandType.SetOnGuard, 2));
                // Reads one byte of RAM at 0xE7 from the device at its address. Only the bit with
                // value 2 is checked: set after SetOnGuard, clear after GuardOff.
                Assert.Equal(2, adapter.ReadRAM(mshs4.GetDeviceInfo().Addres, 1, 0xE7).Data[0] & 2);
                Assert.True(Stand.Until(() => (tile.ManagmentItemEvent & ManagmentItemEvent.DelaysGuardOn) != 0));

                Assert.True(Send(mshs4, adapter, partition.Guid, 32, (byte)ManagmentCommandType.GuardOff, 2));
                Assert.Equal(0, adapter.ReadRAM(mshs4.GetDeviceInfo().Addres, 1, 0xE7).Data[0] & 2);
                Assert.True(Stand.Until(() => (tile.ManagmentItemEvent & ManagmentItemEvent.DelaysGuardOn) == 0));
            }
        }

        /// <summary>
        /// Job 25: relay on for the first relay group and all off, sent as the relay groups' tiles
        /// send them, switch the device's relays.
        /// </summary>
        [Fact]
        public void RelayOnAndAllOffSwitchTheDevicesRelays()
        {
            using (var stand = new Stand())
            using (var form = new MainForm())
            {
                stand.Open(form);
                var segment = (SegmentTreeNode)ApplicationManager.Instance.GetDataController().GetSegments(this, Guid.Empty).Single();
                DeviceTreeNode mshs4 = segment.GetSegmentController();
                IAdapter adapter = ApplicationManager.Instance.GetAdapter(segment.Guid);
                Guid group = ApplicationManager.Instance.GetManagmentSweeper(SweeperType.RelayGroup).GetItem(segment.Guid, 1).NodeId;

                Assert.True(Send(mshs4, adapter, group, 35, 1, 1));
                // The RAM byte at 0x1B reads 1 after relay on and 0 after all off.
                Assert.Equal(1, adapter.ReadRAM(mshs4.GetDeviceInfo().Addres, 1, 0x1B).Data[0]);
                Assert.True(Send(mshs4, adapter, group, 35, 2, 1));
                Assert.Equal(0, adapter.ReadRAM(mshs4.GetDeviceInfo().Addres, 1, 0x1B).Data[0]);
            }
        }

        /// <summary>
        /// Jobs 24 and 25: a command's progress dialog on a line that no device answers ends with its
        /// OK enabled, and OK closes it, so that the program goes on.
        /// </summary>
        [Fact]
        public void OKClosesTheDialogOfACommandTheDeviceDidNotAnswer()
        {
            using (var stand = new Stand())
            using (Line line = Line.Pair())
            {
                // The adapter is opened on one end of a line pair, and nothing answers on the
                // other end.
                var adapter = new global::S1Adapter.Adapter("");
                adapter.Open(line.Port);
                var segment = (SegmentTreeNode)ApplicationManager.Instance.GetDataController().GetSegments(this, Guid.Empty).Single();
                DeviceTreeNode mshs4 = segment.GetSegmentController();
                Guid partition = mshs4.Nodes.OfType<Bshes8PartitionTreeNode>().First().Guid;
                Guid user = Telvanor.Configuration.Configuration.Instance.CurrentUser.GetUserGuid();
                var properties = new ManagmentCommandProperties(32, (byte)ManagmentCommandType.GuardOff, false, new[] { new PairGuids(partition) }, user, 2);
                using (var dialog = new ManagmentDialog(mshs4, adapter, properties))
                using (var answer = new Timer { Interval = 200 })
                {
                    // the error box's OK (the dialog itself has no accept button)
                    answer.Tick += (sender, e) => Application.OpenForms[Application.OpenForms.Count - 1].AcceptButton?.PerformClick();
                    answer.Start();
                    dialog.Show();
                    var ok = (Button)dialog.Controls["btOK"];
                    // the adapter asks 30 times before it gives up
                    Assert.True(Stand.Until(() => ok.Enabled && Application.OpenForms.Count == 1, 40));
                    ok.PerformClick();
                    // OK must hide the dialog.
                    Assert.False(dialog.Visible);
                }
                // Closed before the line pair is disposed.
                adapter.Close();
            }
        }

        /// <summary>
        /// Runs ManagmentThread's ThreadProc directly on the calling thread, with callbacks that do
        /// nothing, and returns its Result. The command is sent for the logged-in user.
        /// </summary>
        private static bool Send(DeviceTreeNode mshs4, IAdapter adapter, Guid node, int command, byte type, int size)
        {
            Guid user = Telvanor.Configuration.Configuration.Instance.CurrentUser.GetUserGuid();
            var properties = new ManagmentCommandProperties(command, type, false, new[] { new PairGuids(node) }, user, size);
            var thread = new ManagmentThread(mshs4, adapter, properties, (a, b, c, d) => { }, () => { });
            thread.ThreadProc();
            return thread.Result;
        }
    }
}
