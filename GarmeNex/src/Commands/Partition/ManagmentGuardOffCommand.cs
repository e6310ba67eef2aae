/*
 * Runs the guard-off management command on the selected nodes.
 * ManagmentPartitionUtils.PreCommandCheck first drops nodes that cannot take the command and lists
 * them in a message box. The remaining nodes are grouped by PrepareNodes, and one ManagmentDialog
 * is shown for each key node of that map. Inherited fields (managmentCommandType, partitionType,
 * ksNode, currNode, segmentNode, Adapter, result) are filled in that order before each dialog is
 * built. The re-guard, reset and set-on-guard commands use the same helper, changing only the
 * checkBreak flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Core;
using Core.Commands;
using Core.Commands.Params;
using Core.Common;
using Core.Programmers;
using Core.tree;
using Engine;
using Engine.Commands.Managment;
using Engine.Dialogs;
using Localization;

namespace GarmeNex.Commands.Partition
{
    #region ManagmentGuardOff
    public class ManagmentGuardOffCommand : BaseGuardOffCommand
    {
        #region Constructors
        public ManagmentGuardOffCommand(string key)
            : 
            base(key)
        {
        }
        #endregion
        #region Methods
        public override void ProcessCommand(IEnumerable<PairGuids> nodesGuid, BaseParams parameters)
        {
            // The command type and partition flag are set before anything else, because both are
            // packed into the ManagmentCommandProperties of every dialog below.
            managmentCommandType = ManagmentCommandType.GuardOff;
            partitionType = false;
            // With checkBreak false, the filter drops each node for which CheckForProgrammed
            // returns true. If every node is dropped or unknown, the empty list ends the command
            // here and result is never set.
            nodesGuid = ManagmentPartitionUtils.PreCommandCheck(nodesGuid, false);
            if (nodesGuid.Count() == 0)
            {
                return;
            }
            // The user guid sent with the command comes only from ManagmentParams, so any other
            // parameter type is logged and aborts before any dialog opens.
            ManagmentParams managmentParams = parameters as ManagmentParams;
            if (managmentParams == null)
            {
                log.Error("Параметры команды управления не являются ManagmentParams.");
                return;
            }
            // Each key node of the map gets one dialog, and its value is the collection of pairs
            // sent in that dialog's properties.
            Dictionary<CustomTreeNode, ICollection<Core.Common.PairGuids>> nodes = PrepareNodes(nodesGuid);
            foreach (KeyValuePair<CustomTreeNode, ICollection<PairGuids>> item in nodes)
            {
                ksNode = dc.GetNode(this, item.Key.Guid) as DeviceTreeNode;
                currNode = dc.GetNode(this, item.Key.Guid) as DeviceTreeNode;
                // The adapter is looked up by the guid of the node's parent, so the parent must be
                // a DeviceTreeNode registered with ApplicationManager.
                segmentNode = currNode.Parent as DeviceTreeNode;
                Adapter = ApplicationManager.Instance.GetAdapter(segmentNode.Guid);
                using (ManagmentDialog dialog = 
                    new ManagmentDialog(ksNode, Adapter, new ManagmentCommandProperties(32, Convert.ToByte(managmentCommandType), partitionType, item.Value, managmentParams.UserGuid, 2)))
                {                                                                               
                    // Cancel returns at once, so later nodes get no dialog and result keeps
                    // whatever it held before.
                    if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
					{
						return;
					}
                }
            }
            // OkResult is stored only after every dialog in the loop has closed with something
            // other than Cancel.
            result = new OkResult();
        }
        #endregion
    }

    #endregion
    #region ManagmentPartitionUtils
    /// <summary>
    /// Shared pre-check for the partition management commands. It splits the input into nodes to
    /// keep and nodes to reject.
    /// </summary>
    internal static class ManagmentPartitionUtils
    {
        #region Methods
        /// <summary>
        /// Returns the kept pairs in input order. Example: three pairs where one guid has no node,
        /// one is rejected and one passes give a one-item list, one logged error and one message
        /// box with one line.
        /// </summary>
        internal static ICollection<Core.Common.PairGuids> PreCommandCheck(IEnumerable<Core.Common.PairGuids> nodesGuid, bool checkBreak)
        {
            DataController dc = ApplicationManager.Instance.GetDataController();
            List<CustomTreeNode> unknownNodeGuids = new List<CustomTreeNode>();
            List<CustomTreeNode> uchk2ndProgNodes = new List<CustomTreeNode>();
            List<PairGuids> chk2Nodes = new List<PairGuids>();
            foreach (PairGuids item in nodesGuid)
            {
                // A guid with no node is logged and then falls into no list, so it is silently
                // dropped from the result and from the message boxes.
                CustomTreeNode node = dc.GetNode(null, item.NodeGuid);
                if (node == null)
                {
                    ApplicationManager.Instance.GetLogger().Error("В ManagmentPartitionUtils.PreCommandCheck node=null.");
                }
                else
                {
                    if (checkBreak == true)
                    {
                        // Only a BreakAndCancel result rejects the node. Every other
                        // CheckForBreakResult keeps it.
                        CheckForBreakResult cfbResult = ManagmentCommandUtils.CheckForBreak(node);
                        if (cfbResult == CheckForBreakResult.BreakAndCancel)
                        {
                            unknownNodeGuids.Add(node);
                        }
                        else
                        {
                            chk2Nodes.Add(item);
                        }
                    }
                    else
                    {
                        // When checkBreak is false, the break check is skipped and the programmed
                        // test alone decides.
                        if (ManagmentCommandUtils.CheckForProgrammed(node))
                        {
                            uchk2ndProgNodes.Add(node);
                        }
                        else
                        {
                            chk2Nodes.Add(item);
                        }
                    }
                }
            }
            // Both rejection lists use the same per-line format with the node number, but each has
            // its own body text, so up to two separate message boxes can appear.
            if (unknownNodeGuids.Count > 0)
            {
                StringBuilder sb = new StringBuilder();
                foreach (CustomTreeNode item in unknownNodeGuids)
                {
                    sb.AppendLine(String.Format(LocString.KeyToString("@+ManagmentPartitionUtilsID194"), item.Info.Number));
                }
                System.Windows.Forms.MessageBox.Show(String.Format(LocString.KeyToString("@+ManagmentPartitionUtilsID201"), sb),
                    LocString.KeyToString("@+ManagmentPartitionUtilsID90"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Stop);
            }
            if (uchk2ndProgNodes.Count > 0)
            {
                StringBuilder sb = new StringBuilder();
                foreach (CustomTreeNode item in uchk2ndProgNodes)
                {
                    sb.AppendLine(String.Format(LocString.KeyToString("@+ManagmentPartitionUtilsID194"), item.Info.Number));
                }
                System.Windows.Forms.MessageBox.Show(String.Format(LocString.KeyToString("@+ManagmentPartitionUtilsID202"), sb),
                    LocString.KeyToString("@+ManagmentPartitionUtilsID90"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Stop);
            }
            // The list may be empty. Callers treat an empty list as "nothing to do".
            return chk2Nodes;
        }
        #endregion
    }
    #endregion
}
