/*
 * Decides whether dragged relay-related nodes may be copied onto a segment, output group, alert
 * zone or extinguisher zone node. Each Visit override runs the base visitor, then sets
 * context.Copy from one or more Satisfies checks that use the static predicates below. Copy stays
 * true only if at least one dragged node is of an accepted relay type. Relay outputs must meet the
 * rules in startRelaySatis.
 */
using System.Linq;
using Telvanor.GUI.Common.TreeEnvironment.DragOver;
using Core.tree;

namespace Telvanor.GUI.Common.Visitors.Relays
{
    public class RelayFormDragOverVisitor : DragOverVisitor
    {
        /// <summary>
        /// Relay outputs in group logic and StartRelayNode instances are rejected. The rest must be
        /// a BR3RelayNode or have PartitionNumber &gt; 0, and must not already be in the target
        /// output group. Example: a BR3RelayNode with RelayGroup 3 fails when the target is output
        /// group number 3 and passes for group 4, provided it is not in group logic.
        /// </summary>
        private static bool startRelaySatis(CustomTreeNode e, RelayOutputNode node)
        {
            var logicGroup = node.Info is Core.ILogicGroupContainer && ((Core.ILogicGroupContainer)node.Info).IsInGroupLogic();

            var relaySatis = node is BR3RelayNode;
            var partitionSatis = node.GetRelayInfo().PartitionNumber > 0;
            var groupSatis = e is OutputGroupTreeNode && e.Info.Number == node.GetRelayInfo().RelayGroup;

            var starRelaySatis = node is StartRelayNode;
            return !logicGroup && (relaySatis && !groupSatis || partitionSatis && !groupSatis) && !starRelaySatis;
        }

        /// <summary>
        /// Narrows the shared rules to AlertTreeNode relays, for alert zones; NonAlertRelaySatis
        /// below is its complement, used for extinguisher zones.
        /// </summary>
        private static bool AlertRelaySatis(CustomTreeNode e, RelayOutputNode node)
        {
            if (node is AlertTreeNode)
            {
                return startRelaySatis(e, node);
            }
            return false;
        }

        private static bool NonAlertRelaySatis(CustomTreeNode e, RelayOutputNode node)
        {
            if (node is AlertTreeNode)
            {
                return false;
            }
            return startRelaySatis(e, node);
        }

        public override void Visit(DragOverStrategy context, SegmentTreeNode node)
        {
            base.Visit(context, node);
            // Plain assignment discards whatever Copy value base.Visit left; the checks that
            // follow are combined into it with |=.
            context.Copy = context.Satisfies<CustomTreeNode, RelayOutputNode>(node, startRelaySatis);
            context.Copy |= context.Satisfies<CustomTreeNode, StreletcExpanderTreeNode>(node, startRelaySatis);
            context.Copy |= context.Satisfies<CustomTreeNode, StartRelayNode>(node, (e, startRelay) =>
                                                                                        {
                                                                                            // A start relay is accepted only if the target has
                                                                                            // no child StartRelayNode with the same
                                                                                            // IntegrationID, so a duplicate is refused.
                                                                                            var sameRelay = e.Nodes.OfType<StartRelayNode>().FirstOrDefault(relay => relay.IntegrationID == startRelay.IntegrationID);
                                                                                            return sameRelay == null;
                                                                                        });
            // Aggregate seeded with false acts as an any-check. With no dragged BR3RelayNode or
            // Bshes8TrailTreeNode, including an empty drag set, Copy ends false whatever the
            // predicates returned.
            context.Copy = context.Copy && context.GetDragedNodes().Aggregate(false, (current, item) => current || (item is BR3RelayNode || item is Bshes8TrailTreeNode));
        }

        // Роль "Группа выходов"
        public override void Visit(DragOverStrategy context, RelayGroupTreeNode node)
        {
            base.Visit(context, node);
            context.Copy = context.Satisfies<CustomTreeNode, RelayOutputNode>(node, startRelaySatis);
            context.Copy = context.Copy && context.GetDragedNodes().Aggregate(false, (current, item) => current || item is BR3RelayNode);
        }

        /// <summary>
        /// Only alert expanders with a partition number above zero qualify. The target is refused
        /// when it is an output group whose number equals the expander's AlertZoneNumber.
        /// </summary>
        private static bool startRelaySatis(CustomTreeNode e, StreletcExpanderTreeNode node)
        {
            if (!node.StrelecExpander.isAlertExpander)
            {
                return false;
            }
            Core.DeviceCustomInfo info_expander = (Core.DeviceCustomInfo)node.StrelecExpander;
            bool expanderSatis = info_expander.PartitionNumber > 0;
            bool nodeSatis = !(e is OutputGroupTreeNode && e.Info.Number == node.StrelecExpander.AlertZoneNumber);
            return expanderSatis && nodeSatis;
        }
        public override void Visit(DragOverStrategy context, AlertZoneTreeNode node)
        {
            base.Visit(context, node);
            context.Copy = context.Satisfies<CustomTreeNode, RelayOutputNode>(node, AlertRelaySatis);
            context.Copy |= context.Satisfies<CustomTreeNode, StreletcExpanderTreeNode>(node, startRelaySatis);
            context.Copy = context.Copy && context.GetDragedNodes().Aggregate(false, (current, item) => current || item is BR3RelayNode);
        }
        public override void Visit(DragOverStrategy context, ExtinguisherZoneTreeNode node)
        {
            base.Visit(context, node);
            context.Copy = context.Satisfies<CustomTreeNode, RelayOutputNode>(node, NonAlertRelaySatis);
            context.Copy |= context.Satisfies<CustomTreeNode, StartRelayNode>(node, (target, e) =>
                                                                                        {
                                                                                            // Here duplicates are searched among the children of
                                                                                            // the zone's parent node, not the drop target, and
                                                                                            // the parent is cast to CustomTreeNode.
                                                                                            var startRelay = ((CustomTreeNode) node.ParentNode).Nodes.OfType<StartRelayNode>().FirstOrDefault(relay => relay.IntegrationID == e.IntegrationID);
                                                                                            return startRelay == null;
                                                                                        });
            context.Copy = context.Copy && context.GetDragedNodes().Aggregate(false, (current, item) => current || item is BR3RelayNode || item is Bshes8TrailTreeNode);
        }
    }
}
