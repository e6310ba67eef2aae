/*
 * Reads settings from each selected node through ReadSettingsDialog and refreshes that node
 * afterwards. It uses PreCommandCheck without initialization and passes newDeviceAddres as it
 * stands after the check. If the dialog closes other than by Cancel, the node is reselected and
 * result becomes OkResult; a Cancel returns before both steps.
 */
using System;
using Core.tree;
using Core.Commands.Params;
using Core.Commands;

namespace Engine.Commands
{
    public class ReadSettings : BaseProgrammCommand
    {
        public ReadSettings(string key)
            : base(key)
        {
        }

        public override string GetIconKey()
        {            
            return "ICO_READ_SETTINGS";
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
            if (!PreCommandCheck(nodeGuid).IsOk)
                return;

            using (var dialog = new Engine.Dialogs.ReadSettingsDialog(ksNode, currNode,
                                  Adapter, newDeviceAddres))
            {
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
                    return;
                // Reselecting passes the node's own ViewMode, so the refresh uses the mode stored
                // on the node.
                ApplicationManager.Instance.GetDataController().ReSelectNode(this, currNode.Guid, currNode.Info.ViewMode);
            }
            result = new OkResult();
        }
    }
}
