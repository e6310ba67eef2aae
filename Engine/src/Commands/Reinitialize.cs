/*
 * Renews a node's addresses and then reprograms it, one node at a time. For the node in KsNode,
 * only the KS address is renewed. For other nodes that are not the adapter's own, the KS address
 * is renewed first when NeedReinitialize requires it, and then the device address. A null new
 * address stops that node before programming. After DropProgrammed, ProgrammProgressDialog runs;
 * on success the node is marked programmed and invalidated, and the device at currInfo.Addres is
 * reset.
 */
using System;
using Core.Common;
using Core.Programmers;
using Core.tree;
using Core.Commands.Params;
using Core.tree.Utils;
using Core.Commands;

namespace Engine.Commands
{
    public class Reinitialize : BaseProgrammCommand
    {
        public override string GetIconKey()
        {            
            return "ICO_INITIALIZE";
        }

        public override bool IsNeedStartStop()
        {
            return true;
        }

        public override void ProcessCommand(System.Collections.Generic.IEnumerable<Core.Common.PairGuids> nodesGuid, Core.Commands.Params.BaseParams parameters)
        {
            Core.Common.PairGuids pair = new Core.Common.PairGuids();
            foreach (Core.Common.PairGuids pair_guids in nodesGuid)
            {
                pair = pair_guids;
                SingleProcessCommand(pair.NodeGuid, parameters);
            }           
        }

        public void SingleProcessCommand(Guid nodeGuid, BaseParams parameters)
        {
            if (!PreCommandCheck(nodeGuid, true, false).IsOk)
                return;

            // For the node in KsNode, only newKsAddres is renewed, and newDeviceAddres keeps
            // whatever the check left.
            if (((CustomTreeNode)KsNode).Guid == ((CustomTreeNode) CurrNode).Guid)
            {
                newKsAddres = Reinitialize(KsNode, true);
                if (newKsAddres == null)
                    return;
            }
            else
            {
                // The adapter's own node gets no new address here and goes to the dialog with the
                // addresses left by the check.
                if (adapterNodeGuid != ((CustomTreeNode)CurrNode).Guid)
                {
                    if (NeedReinitialize(KsNode))
                    {
                        newKsAddres = Reinitialize(KsNode, true);
                        if (newKsAddres == null)
                            return;
                    }

                    // A null result from either renewal ends this node before DropProgrammed, so
                    // its programmed state is left as it was.
                    newDeviceAddres = Reinitialize(CurrNode, true);
                    if (newDeviceAddres == null)
                        return;
                }
            }

            ((CustomTreeNode)CurrNode).DropProgrammed();

            using (var dialog = new Engine.Dialogs.ProgrammProgressDialog((CustomTreeNode)ksNode,
                                                                          (CustomTreeNode)currNode,Adapter,
                                                                          newKsAddres, newDeviceAddres))
            {
                // Cancel or a false Result stops before the reset and leaves result unset,
                // although DropProgrammed has already run.
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.Cancel ||
                    !dialog.Result)
                    return;

                ApplicationManager.Instance.Programmed(currNode);
                dc.InvalidateNode(this, new[] { currNode.Guid });
            }

            // The reset runs only after a successful dialog. A failed reset is shown in a message
            // box but does not stop result from becoming OkResult.
            if (!Adapter.Reset(currInfo.Addres))
            {
                System.Windows.Forms.MessageBox.Show(string.Format(Localization.LocString.KeyToString("Engine.Commands.Result.UnableReinitialize"),
                                                                currNode.Text),
                                                  Localization.LocString.KeyToString("Engine.Err"),
                                                  System.Windows.Forms.MessageBoxButtons.OK,
                                                  System.Windows.Forms.MessageBoxIcon.Error);
            } 
            result = new OkResult();
        }
    }
}
