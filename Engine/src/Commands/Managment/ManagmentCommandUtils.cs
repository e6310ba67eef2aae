/*
 * Extension methods that decide, for one tree node, whether a management command should be sent.
 * CheckForBreak reads the node's status and, when it is in break, may ask the operator whether to
 * go on. CheckForProgrammed decides whether the node must be skipped.
 */
using Core.Managment;
using Core.tree;
using Localization;
using System.Windows.Forms;

namespace Engine.Commands.Managment
{
    /// <summary>
    /// Вспомогательный класс для команд управления
    /// </summary>
    public static class ManagmentCommandUtils
    {
        /// <summary>
        /// Проверка на тревогу
        /// </summary>
        public static CheckForBreakResult CheckForBreak(this CustomTreeNode node)
        {
            var ob = (proxy)node.Info.GetManagmentInterface().GetStatusObject();
            // A node not in break always gives NoBreak.
            if (ob.Break)
            {
                // With automatic check on, the operator decides: Yes gives BreakAndAutomaticCheck
                // and No gives BreakAndCancel.
                if (node.Info.GetManagmentInterface().IsAutomaticCheck())
                {
                    // Partition nodes get the partition wording in the prompt, and every other
                    // node type gets the group wording.
                    var str = node is Bshes8PartitionTreeNode ? LocString.KeyToString("ThisPart") : LocString.KeyToString("ThisGroup");
                    var result =
                        MessageBox.Show(
                                        string.Format(LocString.KeyToString("PanelInBreak"), node.Info.Number, str),
                                        LocString.KeyToString("MonitoringState"), MessageBoxButtons.YesNo,
                                        MessageBoxIcon.Question);

                    if (result == DialogResult.Yes)
                    {
                        return CheckForBreakResult.BreakAndAutomaticCheck;
                    }
                    return CheckForBreakResult.BreakAndCancel;
                }
                // In break with no automatic check, an enabled guard delay falls through to
                // NoBreak; otherwise the result is Break.
                if (!node.Info.GetManagmentInterface().IsGuardDelayEnabled())
                    return CheckForBreakResult.Break;
            }
            return CheckForBreakResult.NoBreak;
        }

        /// <summary>
        /// Проверка на запрограммированность
        /// </summary>
        /// <returns>true - не выполнять команду</returns>
        public static bool CheckForProgrammed(this CustomTreeNode node)
        {
            // Returns true (skip) only when the node has an Owner and its WasProgrammed flag is
            // clear.
            if (node.Info.Owner == null) return false;
            if ((node.State & TreeNodeState.WasProgrammed) > 0) return false;
            return true;
        }
    }
}
