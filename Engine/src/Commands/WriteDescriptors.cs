using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Core;
using Core.Commands.Params;
using Core.Common;
using Core.tree;
using Engine.Dialogs;

namespace Engine.Commands
{
    /// <summary>
    /// Класс команды записи отформатированного описания в устройство
    /// </summary>
    public class WriteDescriptors : BaseProgrammCommand
    {
        /// <summary>
        /// получить ключ строки иконки на кнопке
        /// </summary>
        /// <returns>ключ или пустая строка, если иконка не нужна</returns>
        public override string GetIconKey()
        {
            return "iconKey_WriteDescriptors";
        }

        /// <summary>
        /// обработка команды
        /// </summary>
        /// <param name="nodesGuid">список пар узлов</param>
        /// <param name="parameters">параметры команды</param>
        public override void ProcessCommand(IEnumerable<PairGuids> nodesGuid, BaseParams parameters)
        {
            // ShowDialog is modal, so each node's dialog must close before the next node is
            // handled.
            foreach (PairGuids pair in nodesGuid)
            {
                SingleProcessCommand(pair.NodeGuid, parameters);
            }
        }

        /// <summary>
        /// обработка единичной команды
        /// </summary>
        /// <param name="nodeGuid">узел устройства</param>
        /// <param name="parameters">параметры</param>
        public void SingleProcessCommand(Guid nodeGuid, BaseParams parameters)
        {
            // A node that fails the segment check gets no dialog, and the loop moves on to the
            // next node.
            if (PreBuildSegmentCheck(nodeGuid) == false)
            {
                return;
            }

            // The dialog is created only after the check passes.
            ReadDescriptorsProgressDialog frm = new ReadDescriptorsProgressDialog(currNode, Adapter, true);
            try
            {
                if (frm.ShowDialog() == DialogResult.Cancel)
                {
                    return;
                }
            }
            finally
            {
                // Disposing in finally frees the dialog whether it completes, is cancelled or
                // throws.
                frm.Dispose();
            }
        }
    }
}
