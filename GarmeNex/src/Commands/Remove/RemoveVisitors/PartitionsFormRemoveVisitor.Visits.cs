/*
 * Removes tree nodes from the partitions view with one Visit overload per node type. Removing a
 * Lon partition first visits each child entity that the data controller resolves, with that
 * partition as context, and then removes the partition from the model. Device visits reset
 * partition numbers and drop the node's id from its segment, while partition visits do this for
 * the devices assigned to them. Every child-type visit then unlinks the node and calls
 * RemoveParentIfEmpty on its context. Relays that belong to an output group are detached from it
 * through DeleteNode.
 */
#region Using

using System;
using System.Collections;
using System.Linq;

using Engine.Commands;
using Engine.Controls;

using Guids = System.Collections.Generic.ICollection<Core.Common.PairGuids>;


#endregion

namespace GarmeNex.Commands.Remove.RemoveVisitors {
    #region PartitionsFormRemoveVisitor

    internal sealed partial class PartitionsFormRemoveVisitor : Engine.Commands.RemoveVisitor {
        #region Public methods
        public PartitionsFormRemoveVisitor(Engine.DataController Controller, bool silentMode)
            : base(Controller, silentMode) {
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Returns the Guid of the output group that holds the relay, or Guid.Empty when the
        /// relay's PartitionNumber is zero or less or the data controller finds no group for it.
        /// </summary>
        private Guid GetParentForRelay(Core.tree.RelayOutputNode relay) {

            if (relay.GetRelayInfo().PartitionNumber <= 0)
                return Guid.Empty;

            var relayGr = dataController.GetRelayGroupByRelay(relay);
            return relayGr != null ? relayGr.Guid : Guid.Empty;
        }

        #endregion

        #region IRemoveVisitor members
        #region Public methods

        /// <summary>
        /// Общий метод удаления подстанции
        /// </summary>
        /// <param name="context">Родитель удаляемого элемента</param>
        /// <param name="node">Удаляемый элемент</param>
        public override void Visit(Core.tree.CustomTreeNode context, Core.tree.LonPartitionTreeNode node) {

            // 1. Получим список детей узла (узлов не объектов!)
            var childEntities = node.GetChildEntities().ToList();

            // 2. Удалим всех детей (посещение делает детей)
            foreach (var item in childEntities) {
                // Child ids that no longer resolve to a node are skipped, and each found child is
                // visited with this partition as context, which the partition-type visits cast
                // back to LonPartitionTreeNode.
                var child = dataController.GetNode(this, item);
                if (child != null)
                    child.AcceptVisitor(node, this);
            }

            // The partition itself is removed only after all of its children have been visited.
            RemoveFromModel(node);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Удаление из модели защитного объекта
        /// </summary>
        /// <param name="context">Родительский узел</param>
        /// <param name="node">Удаляемый узел</param>
        public override void Visit(Core.tree.CustomTreeNode context,
                                   Core.tree.SegmentDevTreeNode node) {
            // Clears segment ids, partition numbers and output group memberships for the device
            // and its subtree before unlinking it.
            RecursiveRemove(node);
            RemoveLink(context, node);
            RemoveParentIfEmpty(context);
        }

        public override void Visit(Core.tree.CustomTreeNode context,
                                            Core.tree.StreletcExpanderTreeNode node) {
            // -1 is in the range that GetParentForRelay treats as not being in a partition, which
            // is zero or less.
            node.GetDeviceInfo().PartitionNumber = -1;
            foreach (var item in node.Nodes) {
                var relay = item as Core.tree.RelayOutputNode;
                if (relay != null) {
                    // DeleteNode is built while the relay still has its partition number, because
                    // GetParentForRelay would return Guid.Empty once the number is set to -1
                    // below.
                    if (relay.GetRelayInfo().RelayGroup > 0)
                        dataController.DeleteNode(this, new[]
                        {
                            new Core.Common.PairGuids(relay.Guid, GetParentForRelay(relay))
                        }, (int) Core.Common.NodeType.OutputGroupTreeNode, true);
                    relay.GetRelayInfo().PartitionNumber = -1;
                }
            }
            var segment = node.Segment;
            if (segment != null)
                segment.DeleteGuidFromID(node);

            RemoveLink(context, node);
            RemoveParentIfEmpty(context);
        }

        /// <summary>
        /// Same steps as the expander visit, but there are no relay children to detach.
        /// </summary>
        public override void Visit(Core.tree.CustomTreeNode context, Core.tree.StreletcRouterTreeNode node) {
            node.GetDeviceInfo().PartitionNumber = -1;
            var segment = node.Segment;
            if (segment != null)
                segment.DeleteGuidFromID(node);

            RemoveLink(context, node);
            RemoveParentIfEmpty(context);
        }

        public override void Visit(Core.tree.CustomTreeNode context, Core.tree.SegmentControlTreeNode node) {
            node.GetDeviceInfo().PartitionNumber = -1;
            var segment = node.Segment;
            if (segment != null)
                segment.DeleteGuidFromID(node);

            RemoveLink(context, node);
            RemoveParentIfEmpty(context);
        }

        public override void Visit(Core.tree.CustomTreeNode context,
                                   Core.tree.StreletcPartitionTreeNode node) {
            ClearDataForpartition(node);
            // The cast throws InvalidCastException unless this partition was reached with a
            // LonPartitionTreeNode as context, as the Lon partition visit passes it.
            RemoveLink((Core.tree.LonPartitionTreeNode)context, node);
            RemoveParentIfEmpty(context);
        }

        public override void Visit(Core.tree.CustomTreeNode context,
                                   Core.tree.BSLPartitionTreeNode node) {
            ClearDataForpartition(node);
            RemoveLink((Core.tree.LonPartitionTreeNode)context, node);
            RemoveParentIfEmpty(context);
        }

        public override void Visit(Core.tree.CustomTreeNode context,
                                   Core.tree.Bshes8PartitionTreeNode node) {
            ClearDataForpartition(node);
            RemoveLink((Core.tree.LonPartitionTreeNode)context, node);
            RemoveParentIfEmpty(context);
        }

        public override void Visit(Core.tree.CustomTreeNode context,
                                   Core.tree.BR3PartitionTreeNode node) {

            ClearDataForpartition(node);
            RemoveLink((Core.tree.LonPartitionTreeNode)context, node);
            RemoveParentIfEmpty(context);

            // Looks under the node's parent for the BR3 relay whose Info.Number equals this
            // partition's number; First throws InvalidOperationException when no relay matches.
            var bHomeBR3 = ((Core.tree.CustomTreeNode)node.ParentNode).Nodes.OfType<Core.tree.BR3RelayNode>()
                .Where(delegate(Core.tree.BR3RelayNode someRelay)
                    { return someRelay.Info.Number == node.Info.Number; }).First();
            var Relay = (Core.tree.RelayOutputNode)bHomeBR3;
            // As with expander relays, a relay with RelayGroup above zero is detached from its
            // output group through GetParentForRelay.
            if (Relay.GetRelayInfo().RelayGroup > 0)
                dataController.DeleteNode(this, new[]
                    {
                        new Core.Common.PairGuids(bHomeBR3.Guid, GetParentForRelay(Relay))
                    }, (int)Core.Common.NodeType.OutputGroupTreeNode, true);
        }
        #endregion

        #endregion


        #region Strategy
        /// <summary>
        /// Tells the base visitor which view this remover serves, namely the partition tree node
        /// type.
        /// </summary>
        protected override int GetViewMode() {
            return (int)Core.Common.NodeType.PartitionTreeNode;
        }
        #endregion
    }

    #endregion
}
