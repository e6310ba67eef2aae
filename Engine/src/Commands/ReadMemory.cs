/*
 * Reads the software memory of each selected node by running the initializing check and then
 * showing ReadConfigProcessDialog for it. Nodes are handled in order, and a failed check or a
 * Cancel ends only the current node. result is never set here.
 */
using System;
using Core.tree;
using Core.Commands;
using Core.Commands.Params;
using Engine.Dialogs;

namespace Engine.Commands
{
    public class ReadMemory : BaseProgrammCommand
    {
        public override string GetIconKey()
        {            
            return "ICO_READ_MEMORY";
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


        /// <summary>
        /// Чтение памяти ПО
        /// </summary>
        /// <param name="nodeGuid"></param>
        /// <param name="parameters"></param>
        public void SingleProcessCommand(Guid nodeGuid, BaseParams parameters)
        {
            if (!PreCommandCheckWithInitialize(nodeGuid, false).IsOk)
                return;

            // The dialog is built from currNode and Adapter as they stand after this node's check.
            using (var dialog = new ReadConfigProcessDialog(currNode, Adapter))
            {
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
                    return;
            }
        }
    }
}
