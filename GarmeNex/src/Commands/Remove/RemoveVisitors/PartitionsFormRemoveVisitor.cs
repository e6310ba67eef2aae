/*
 * Clears the partition data of devices removed from the partitions view. ClearDataForpartition
 * picks the devices under a partition's parent that are assigned to that local partition and
 * passes each one to RecursiveRemove. RecursiveRemove walks the subtree with a TreeInspector,
 * resets partition numbers, and deletes linked Lon container partitions and output group
 * memberships through the data controller.
 */
#region Using

using System;
using System.Collections;


using Guids = System.Collections.Generic.ICollection<Core.Common.PairGuids>;

#endregion

namespace GarmeNex.Commands.Remove.RemoveVisitors
{
    #region PartitionsFormRemoveVisitor

    internal sealed partial class PartitionsFormRemoveVisitor
    {
        #region Private methods

        private void RecursiveRemove(Core.tree.CustomTreeNode node)
        {
            var inspector = new Core.tree.TreeInspector(node);
            while (inspector.GetNext())
            {
                // Each node the inspector yields is checked against every step below, so one node
                // can match several of them.
                var current = inspector.Current;

                var segment = current.Segment;
                if (segment != null)
                    segment.DeleteGuidFromID(current);

                var info = current.Info as Core.DeviceCustomInfo;
                if (info != null)
                    info.PartitionNumber = -1;

                // A local partition bound to a Lon partition number above zero has that Lon
                // partition looked up in the same segment. The Lon partition is deleted only when
                // it is a PartitionContainer, with its segment Guid as the pair's second id.
                if (current is Core.tree.LocalPartitionTreeNode && ((Core.tree.LocalPartitionTreeNode)current).PartitionInfo.LonPartition > 0)
                {
                    var lPartitionNode = (Core.tree.LonPartitionTreeNode)dataController.GetPartitionByPartitionNumber(current.SegmentGuid, ((Core.tree.LocalPartitionTreeNode)current).PartitionInfo.LonPartition);
                    if (lPartitionNode != null && lPartitionNode.PartitionInfo.PartitionType == Core.PartitionTypes.PartitionContainer)
                        dataController.DeleteNode(this, new[]
                        {
                            new Core.Common.PairGuids(lPartitionNode.Guid, lPartitionNode.SegmentGuid)
                        }, (int)Core.Common.NodeType.PartitionTreeNode, true);
                }

                var relayInfo = current.Info as Core.BaseOutputInfo;
                if (relayInfo != null)
                {
                    // Group removal runs before PartitionNumber is reset, since GetParentForRelay
                    // returns Guid.Empty for a partition number of zero or less.
                    if (relayInfo.RelayGroup > 0)
                        dataController.DeleteNode(this, new[]
                        {
                            new Core.Common.PairGuids(current.Guid, GetParentForRelay((Core.tree.RelayOutputNode)current))
                        }, (int)Core.Common.NodeType.OutputGroupTreeNode, true);
                    relayInfo.PartitionNumber = -1;
                }
            }
        }

        private void ClearDataForpartition(Core.tree.CustomTreeNode partition)
        {
            var lPartition = partition.ParentNode;
            foreach (var item in lPartition.Nodes)
            {
                var device = item as Core.tree.DeviceTreeNode;
                // Example: for a partition whose Info.Number is 2, a device with LocalPartition 2
                // is cleared, while a device with 3 or any sibling that is not a device is
                // skipped.
                if (device == null || device.GetDeviceInfo().LocalPartition != partition.Info.Number)
                    continue;
                RecursiveRemove(device);
            }
        }

        #endregion
    }

    #endregion
}
