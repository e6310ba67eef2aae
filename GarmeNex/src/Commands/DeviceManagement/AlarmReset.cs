/*
 * Alarm reset command for the device tree: whichever node is chosen, the command goes to the
 * controller node of that node's segment. PreCommandCheck resolves the controller, its parent node
 * and the adapter registered for that parent, the base class performs the send, and CheckResult
 * shows an error box when no data comes back.
 */
using System;

using BaseAdapter.Exceptions;

using Core;
using Core.Commands;
using Core.Common;
using Core.DeviceTypes;
using Core.tree;
 
using Engine;
using Engine.Commands.AddressManagment;

using Localization;

using Telvanor.Configuration;

namespace GarmeNex.Commands.DeviceManagement
{
    public class AlarmReset : CustomManageAlarmResetCommand
    {
        public AlarmReset(string key): base(key)
        {
        }

        public override string GetIconKey()
        {
            return "AlarmReset";
        }

        /// <summary>
        /// Looks up the chosen node and returns the Guid of its segment's controller node, so the
        /// chosen node itself is never the target.
        /// </summary>
        protected override Guid GetTargetNodeGuid(PairGuids pair)
        {
            DataController dc = ApplicationManager.Instance.GetDataController();
            var node = dc.GetNode(this, pair.NodeGuid);
            return dc.GetSegmentControllerNode(this, node.SegmentGuid).Guid;
        }

        protected override CommandCheckResult PreCommandCheck(Guid guid, bool openAdapter, bool foundKsg)
        {
            try
            {
                // Any exception during the lookup chain, including one from a null node after a
                // failed cast, yields IsOk false instead of propagating.
                currNode = dc.GetNode(this, GetTargetNodeGuid(new PairGuids(guid))) as DeviceTreeNode;
                segmentNode = currNode.Parent as DeviceTreeNode;
                currInfo = currNode.Info as LonDevice;
                Adapter = ApplicationManager.Instance.GetAdapter(segmentNode.Guid);
            }
            catch (Exception)
            {
                return new CommandCheckResult { IsOk = false };
            }
            return new CommandCheckResult();
        }

        /// <summary>
        /// No node is reinitialized after this command.
        /// </summary>
        protected override bool NeedReinitialize(DeviceTreeNode node)
        {
            return false;
        }

        protected override bool CheckResult(BaseMessage resp)
        {
            // A null reply, or a reply without data, shows the error box and returns false.
            if (resp == null || resp.Data == null)
            {
                MessageBox.Show(LocStrings.Localization.CustomManageCommandID73.LocKey(), LocStrings.Localization.ManagmentThreadID154.LocKey(), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                return false;
            }
            return true;
        }
    }
}
