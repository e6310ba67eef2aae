/*
 * Turns a selection of global partition groups into the partitions they contain, grouped by the
 * segment controller node that serves each partition, so the inherited command logic can send one
 * batch per controller.
 */
using System;
using System.Collections.Generic;
using Core.Commands;
using Core.Commands.Params;
using Core.Common;
using Core.tree;
using Core.tree.TreeBuilders;
using Localization;


namespace Engine.Commands.Managment.GlobalPartitionGroup
{
    /// <summary>
    /// базовая команда управления для глобальных групп разделов 8re pro
    /// </summary>
    public abstract class BaseManagmentCommand : SimpleManagmentCommand
    {
        /// <summary>
        /// Выбрать все разделы глобальных групп
        /// </summary>
        protected override Dictionary<CustomTreeNode, ICollection<PairGuids>> PrepareNodes(IEnumerable<PairGuids> nodesGuid)
        {
            Dictionary<CustomTreeNode, ICollection<PairGuids>> nodes = new Dictionary<CustomTreeNode, ICollection<PairGuids>>();
            foreach (var pg in nodesGuid)
            {
                CustomTreeNode nodeModel = dc.GetNode(this, pg.NodeGuid);
                if (nodeModel == null)
                {
                    continue;
                }
                // Only global partition group nodes add anything; other selected nodes, and guids
                // that resolve to no node, are dropped without a message.
                if ((nodeModel is GlobalPartitionGroupTreeNode))
                {
                    foreach (Guid sGuid in nodeModel.Info.GetRelatedElementsDown())
                    {
                        CustomTreeNode sp = dc.GetNode(this, sGuid);
                        if (sp == null)
                        {
                            continue;
                        }
                        // Each member is keyed by its own segment's controller. For example, a
                        // group with P1 in segment A and P2 in segment B gives {controllerA: [P1],
                        // controllerB: [P2]}.
                        var scn = dc.GetSegmentControllerNode(this, sp.SegmentGuid);
                        if (scn == null)
                        {
                            log.Error(string.Format("SegmentNotFound", this.GetType(), sp.Name), false);
                            continue;
                        }
                        if (!nodes.ContainsKey(scn))
                        {
                            nodes.Add(scn, new List<PairGuids>());
                        }
                        // A new PairGuids is built from the member partition's Guid. If two
                        // selected groups share a partition, it is added twice.
                        nodes[scn].Add(new PairGuids(sp.Guid));
                    }
                }
            }
            return nodes;
        }
    }
}
