/*
 * Runs the set-on-guard management command. Like reset-fire-and-break, it filters with
 * PreCommandCheck(checkBreak true), so BreakAndCancel nodes are listed in a message box and
 * dropped. Each remaining key node from PrepareNodes is shown in its own ManagmentDialog with the
 * SetOnGuard command type, and OkResult is stored only after all dialogs close without Cancel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core;
using Core.Commands;
using Core.Commands.Params;
using Core.Common;
using Core.tree;
using Engine;
using Engine.Commands.Managment;
using Engine.Dialogs;
using Localization;

namespace GarmeNex.Commands.Partition
{
    #region Managment
    public class ManagmentSetOnGuardCommand : BaseSetOnGuardCommand
    {
        #region Constructors
        public ManagmentSetOnGuardCommand(string key)
            : 
            base(key)
        {
        }
        #endregion
        #region Methods
        public override void ProcessCommand(IEnumerable<PairGuids> nodesGuid, BaseParams parameters)
        {
            managmentCommandType = ManagmentCommandType.SetOnGuard;
            partitionType = false;
            // An empty list after filtering means every node was rejected or unknown, and the
            // command ends without a result.
            nodesGuid = ManagmentPartitionUtils.PreCommandCheck(nodesGuid, true);
            if (nodesGuid.Count() == 0)
            {
                return;
            }
            ManagmentParams managmentParams = parameters as ManagmentParams;
            if (managmentParams == null)
            {
                log.Error("Параметры команды управления не являются ManagmentParams.");
                return;
            }
            Dictionary<CustomTreeNode, ICollection<Core.Common.PairGuids>> nodes = PrepareNodes(nodesGuid);
            foreach (KeyValuePair<CustomTreeNode, ICollection<PairGuids>> item in nodes)
            {
                ksNode = dc.GetNode(this, item.Key.Guid) as DeviceTreeNode;
                currNode = dc.GetNode(this, item.Key.Guid) as DeviceTreeNode;
                // The node's parent segment selects the adapter passed to the dialog.
                segmentNode = currNode.Parent as DeviceTreeNode;
                Adapter = ApplicationManager.Instance.GetAdapter(segmentNode.Guid);
                using (ManagmentDialog dialog = 
                    new ManagmentDialog(ksNode, Adapter, new ManagmentCommandProperties(32, Convert.ToByte(managmentCommandType), partitionType, item.Value, managmentParams.UserGuid, 2)))
                {                                                                               
                    // Cancel returns immediately, so nodes later in the map are not processed.
                    if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
					{
						return;
					}
                }
            }
            result = new OkResult();
        }
        #endregion
    }
    #endregion
}
