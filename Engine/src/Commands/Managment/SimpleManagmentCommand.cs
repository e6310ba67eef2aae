/*
 * Groups the requested nodes by the segment controller node they belong to and, for each group,
 * opens one management dialog that sends a command for the whole group. ProcessCommand first
 * requires ManagmentParams, then calls PrepareNodes to build the grouping, then runs
 * PreCommandCheckWithInitialize on each controller's Guid before building the dialog from ksNode,
 * Adapter and the two protected fields. Those fields are read here but never assigned in this
 * class, so their values come from derived classes or stay at their defaults.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Common;
using Core.tree;
using Core.tree.Utils;
using Core;
using Core.Logger;
using Telvanor.Configuration;
using System.Windows.Forms;
using Core.Commands;
using Core.Commands.Params;
using Engine.Dialogs;
using Localization;

namespace Engine.Commands.Managment
{
    /// <summary>
    /// Базовая команда для обращения к КС
    /// </summary>
    public abstract class SimpleManagmentCommand : ManagmentCommand
    {
        protected SimpleManagmentCommand()
        {
        }

        protected SimpleManagmentCommand(string key)
            : base(key)
        {
        }

        /// <summary>
        /// Converted to a byte when the dialog properties are built, so its underlying value must
        /// lie in 0–255 or Convert.ToByte throws an OverflowException.
        /// </summary>
        protected ManagmentCommandType managmentCommandType;
        /// <summary>
        /// Л/Ф признак разделов управления
        /// </summary>
        protected bool partitionType = false;
        
        /// <summary>
        /// Builds a map from segment controller node to the pairs whose node lives in that segment.
        /// For example, pairs A and B in segment S1 and pair C in S2 give {S1: [A, B], S2: [C]},
        /// with each list in input order. Pairs share a list only when the controller nodes
        /// returned for them compare equal as dictionary keys.
        /// </summary>
        protected virtual Dictionary<CustomTreeNode, ICollection<PairGuids>> PrepareNodes(IEnumerable<PairGuids> nodesGuid)
        {
            var result = new Dictionary<CustomTreeNode, ICollection<PairGuids>>();
            PairGuids p = new PairGuids();
            foreach (PairGuids pair in nodesGuid)
            {
                p = pair;
                var node = dc.GetNode(this, p.NodeGuid);
                // A node that cannot be found is skipped without any log entry, unlike the
                // missing-segment case below.
                if (node == null)
                    continue;
                var segmentNode = dc.GetSegmentControllerNode(this, node.SegmentGuid);
                if (segmentNode == null)
                {
                    // The format receives the command's runtime type and the node name; that pair
                    // is then dropped and the loop goes on.
                    log.Error(string.Format(Localization.LocString.KeyToString("Engine.NotSegment"),
                                            GetType(), node.Name), false);
                    continue;
                }
                if (!result.ContainsKey(segmentNode))
                    result.Add(segmentNode, new List<PairGuids>());
                result[segmentNode].Add(p);
            }
            return result;
        }
        
        public override void ProcessCommand(IEnumerable<PairGuids> nodesGuid, BaseParams parameters)
        {
            // An empty selection returns before the parameter check, so no error is logged in that
            // case.
            if (nodesGuid.Count() == 0) return;
            
            var managmentParams = parameters as ManagmentParams;
            if (managmentParams == null)
            {
                log.Error("no managment parameters");
                return;
            }
            var paramSets = PrepareNodes(nodesGuid);
            // A failed check skips only that group; the remaining groups are still processed.
            foreach (var paramset in paramSets)
            {
                //показываем диалог перед работой с КС, что бы убедиться, что все интерфейсы готовы
                if (!PreCommandCheckWithInitialize(paramset.Key.Guid, false).IsOk)
                    continue;

                // The dialog receives the group's pairs and the user Guid taken from the
                // parameters.
                using (
                    var managmentDialog = new ManagmentDialog((CustomTreeNode)ksNode, Adapter,
                                                              new ManagmentCommandProperties(
                                                                  32, Convert.ToByte(managmentCommandType),
                                                                  partitionType, paramset.Value  ,
                                                                  managmentParams.UserGuid,
                                                                  2)))
                {
                    // A Cancel in any group's dialog ends the whole command, so later groups never
                    // get a dialog.
                    if (managmentDialog.ShowDialog() == DialogResult.Cancel)
                        return;
                }
            }

        }
    }
}
