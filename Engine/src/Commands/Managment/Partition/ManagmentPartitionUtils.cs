/*
 * Filters selected partition nodes before a synchronous management command and returns the ones to
 * run, in selection order. With checkBreak, only the break check is applied; without it, only the
 * programmed check is applied. Skipped nodes are collected per reason and listed by number in one
 * error box per reason after the loop, so the operator sees at most two boxes rather than one per
 * node.
 */
using System.Collections.Generic;
using System.Text;
using Core.Common;
using Core.tree;
using Localization;
using System.Windows.Forms;

namespace Engine.Commands.Managment.Partition
{
    /// <summary>
    /// Вспомогательный класс для разделов
    /// </summary>
    public static class ManagmentPartitionUtils
    {
        public static ICollection<PairGuids> PreCommandCheck(IEnumerable<PairGuids> nodesGuid, bool checkBreak)
        {
            DataController dc = ApplicationManager.Instance.GetDataController();
            List<CustomTreeNode> notExecuted = new List<CustomTreeNode>();
            List<CustomTreeNode> programmed = new List<CustomTreeNode>();
            List<PairGuids> resultNodes = new List<PairGuids>();
            foreach (var pg in nodesGuid)
            {
                // A null caller is passed to GetNode. Guids that resolve to no node are logged and
                // left out of both the result and the error boxes.
                var node = dc.GetNode(null, pg.NodeGuid);
                if (node == null)
                {
                    ApplicationManager.Instance.GetLogger().Error(("ManagmentCommandNotFoundNode"));
                    continue;
                }
                if (checkBreak)
                {
                    var res = ManagmentCommandUtils.CheckForBreak(node);
                    // BreakAndAutomaticCheck means the operator answered Yes, so the node runs;
                    // Break and BreakAndCancel leave it out.
                    if (res == CheckForBreakResult.NoBreak || res == CheckForBreakResult.BreakAndAutomaticCheck)
                    {
                        // надо выполнить
                        resultNodes.Add(pg);
                    }
                    else
                    {
                        //выполнять не нужно
                        notExecuted.Add(node);
                    }
                }
                else
                {
                    // True from CheckForProgrammed means skip, so the node is listed in the second
                    // error box instead.
                    if (ManagmentCommandUtils.CheckForProgrammed(node))
                    {
                        programmed.Add(node);
                        continue;
                    }
                    resultNodes.Add(pg);
                }
            }
            // Example: three nodes where one is missing, one is in break and the operator answers
            // No, and one is not in break. The result holds only the third node, and one box lists
            // the second node's number.
            if (notExecuted.Count > 0)
            {
                var sb = new StringBuilder();
                foreach (var no in notExecuted)
                {
                    sb.AppendLine(string.Format(LocString.KeyToString("ThisPartIssue"), no.Info.Number));
                }
                MessageBox.Show(string.Format(LocString.KeyToString("ErrorNotInformation"), sb),
                                LocString.KeyToString("ALARM"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            if (programmed.Count > 0)
            {
                var sb = new StringBuilder();
                foreach (var no in programmed)
                {
                    sb.AppendLine(string.Format(LocString.KeyToString("ThisPartIssue"), no.Info.Number));
                }
                MessageBox.Show(string.Format(LocString.KeyToString("OperatingPartitions"), sb),
                                LocString.KeyToString("ALARM"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return resultNodes;
        }
    }
}
