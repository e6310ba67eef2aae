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
    /// Класс команды записи в устройство "своей" конфигурации
    /// </summary>
    public class WriteMemory : BaseProgrammCommand
    {
        /// <summary>
        /// получить ключ строки иконки на кнопке
        /// </summary>
        /// <returns>ключ или пустая строка, если иконка не нужна</returns>
        public override string GetIconKey()
        {
            return "iconKey_WriteMemory";
        }

        /// <summary>
        /// обработка команды
        /// </summary>
        /// <param name="nodesGuid">список пар узлов</param>
        /// <param name="parameters">параметры команды</param>
        public override void ProcessCommand(IEnumerable<PairGuids> nodesGuid, BaseParams parameters)
        {
            // ShowDialog is modal, so nodes are written one at a time in list order.
            foreach (var pair in nodesGuid)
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
            // A node that fails the check returns before the result is touched and opens no
            // dialog.
            if (PreCommandCheckWithInitialize(nodeGuid, false).IsOk == false)
            {
                return;
            }

            // The result is set before the dialog opens, so it stays OK whether the dialog
            // completes or is cancelled.
            result = new Core.Commands.OkResult();
            var frm = new WriteConfigProcessDialog(currNode, Adapter);
            try
            {
                if (frm.ShowDialog() == DialogResult.Cancel)
                {
                    return;
                }
            }
            finally
            {
                // Disposing in finally frees the dialog on every exit path, including a cancel or
                // an exception.
                frm.Dispose();
            }
        }
    }
}
