/*
 * Reads descriptors from each selected node, one at a time, by showing
 * ReadDescriptorsProgressDialog for it. A node that fails PreBuildSegmentCheck is skipped. Cancel
 * only returns from SingleProcessCommand, so the loop continues with the next node. This command
 * never assigns result.
 */
using System;
using System.Collections.Generic;
using Core.tree;
using Core.Common;
using System.Windows.Forms;
using Core.Commands;
using Core.Commands.Params;
using Core.Common.Descriptions;
using Core.tree.Utils;
using Core;
using Core.Logger;
using Core.Programmers;
using System.Collections;

namespace Engine.Commands
{
    /// <summary>
    /// Команда чтения дескрипторов
    /// </summary>
    public  class ReadDescriptors:BaseProgrammCommand
    {
        public override string GetIconKey()
        {
            return "ICO_LOAD_DESCRIPTORS";
        }

        public override void ProcessCommand(IEnumerable<PairGuids> nodesGuid, BaseParams parameters)
        {
            PairGuids pair=new PairGuids();            
            foreach (PairGuids pair_guids in nodesGuid)
            {
                pair = pair_guids;
                SingleProcessCommand(pair.NodeGuid, parameters);
            }
        }

        public void SingleProcessCommand(Guid nodeGuid, BaseParams parameters)
        {
            if (!PreBuildSegmentCheck(nodeGuid))
                return;

            // The dialog is built from currNode and Adapter as they stand after the segment check
            // for this node.
            using (var dialog = new Engine.Dialogs.ReadDescriptorsProgressDialog(currNode, Adapter, false))
            {
                if (dialog.ShowDialog() == DialogResult.Cancel)
                    return;
            }
        }        
    }
}
