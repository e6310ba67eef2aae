/*
 * Sets the NeedToSync flag on configuration tree nodes from the bool context passed to each Visit
 * overload. Root, system, segment, several partition and trail kinds, relay outputs and LineS1 are
 * set to false whatever the context. Most device, group, zone and user kinds copy the context
 * directly. A few also need a field check, such as a number other than 0 or 8, a table ID other
 * than -1, or a relay group other than -1. Each overload writes only the node it receives, reading
 * BSL children's relay outputs where needed.
 */
using System.Linq;
using Core;
using Core.tree;
using Core.tree.Utils;

namespace Engine
{
    public partial class SetNeedToSynchVisitor : IVisitor<bool>
    {
        public void Visit(bool context, RootTreeNode node)
        {
            // The root is set to false even when context is true, so this visitor never marks it
            // as needing sync.
            node.NeedToSync = false;
        }

        public void Visit(bool context, SystemTreeNode node)
        {
            node.NeedToSync = false;
        }

        public void Visit(bool context, SegmentTreeNode node)
        {
            node.NeedToSync = false;
        }

        public void Visit(bool context, SegmentControlTreeNode node)
        {
            node.NeedToSync = context;
        }

        public void Visit(bool context, SegmentDevTreeNode node)
        {
            node.NeedToSync = context;
        }

        public void Visit(bool context, StreletcExpanderTreeNode node)
        {
            // An expander numbered 0 is left out: with context true, Number 0 gives false and
            // Number 3 gives true.
            node.NeedToSync = context && node.Info.Number != 0;
        }

        public void Visit(bool context, RropTrailTreeNode node)
        {
            node.NeedToSync = false;
        }

        public void Visit(bool context, StreletcRouterTreeNode node)
        {
            node.NeedToSync = context;
        }

        public void Visit(bool context, StreletcSensorTreeNode node)
        {
            // A sensor with TableID -1 stays false even when context is true.
            node.NeedToSync = context && node.Info.TableID != -1;
        }

        public void Visit(bool context, StreletcTrailTreeNode node)
        {
            node.NeedToSync = context;
        }

        public void Visit(bool context, StreletcPartitionTreeNode node)
        {
            node.NeedToSync = false;
        }

        public void Visit(bool context, LonPartitionTreeNode node)
        {
            node.NeedToSync = context;
        }

        public void Visit(bool context, RelayOutputNode node)
        {
            node.NeedToSync = false;
        }

        public void Visit(bool context, LonPartitionGroupTreeNode node)
        {
            node.NeedToSync = context;
        }

        public void Visit(bool context, GlobalPartitionGroupTreeNode node)
        {
            node.NeedToSync = context;
        }

        public void Visit(bool context, RelayGroupTreeNode node)
        {
            node.NeedToSync = context;
        }

        public void Visit(bool context, AlertZoneTreeNode node)
        {
            node.NeedToSync = context;
        }

        public void Visit(bool context, HWUserGroupTreeNode node)
        {
            node.NeedToSync = context;
        }

        public void Visit(bool context, HWUserTreeNode node)
        {
            // Sensor users are also HWUserTreeNode instances, but their runtime type excludes
            // them, so they get false whatever the context.
            node.NeedToSync = context && !(node is StreletsSensorUserTreeNode);
        }

        public void Visit(bool context, Bshes8PartitionTreeNode node)
        {
            node.NeedToSync = context;
        }

        public void Visit(bool context, Bshes8TrailTreeNode node)
        {
            node.NeedToSync = context;
        }

        public void Visit(bool context, BSLChildTreeNode node)
        {
            int srlID;
            
            // When the child has its own relays, it needs sync only if at least one
            // RelayOutputNode child has a RelayGroup other than -1, so a child with no relay
            // outputs gets false. Otherwise the decision falls back to the TableID check.
            if(node.Info.HasOwnRelays(out srlID))
                node.NeedToSync = context &&
                    node.Nodes.OfType<RelayOutputNode>().Any(b => b.GetRelayInfo().RelayGroup != -1);
            else
                node.NeedToSync = context && node.Info.TableID != 1;
        }

        public void Visit(bool context, BSLPartitionTreeNode node)
        {
            node.NeedToSync = false;
        }

        public void Visit(bool context, BR3PartitionTreeNode node)
        {
            node.NeedToSync = false;
        }

        public void Visit(bool context, BR3TrailTreeNode node)
        {
            node.NeedToSync = false;
        }

        public void Visit(bool context, BR3RelayNode node)
        {
            // A relay with RelayGroup -1 is left out; StartRelayNode and the relay outputs under
            // BSL children use the same rule.
            node.NeedToSync = context && node.GetRelayInfo().RelayGroup != -1;
        }

        public void Visit(bool context, StartPartitionTreeNode node)
        {
            node.NeedToSync = context;
        }

        public void Visit(bool context, StartTrailTreeNode node)
        {
            node.NeedToSync = context;
        }

        public void Visit(bool context, StartSigLineDevTreeNode node)
        {
            node.NeedToSync = context;
        }

        public void Visit(bool context, StartRelayNode node)
        {
            node.NeedToSync = context && node.GetRelayInfo().RelayGroup != -1;
        }

        public void Visit(bool context, ExtinguisherZoneTreeNode node)
        {
            node.NeedToSync = context;
        }

        public void Visit(bool context, SYSUserGroupTreeNode node)
        {
            node.NeedToSync = context;
        }

        public void Visit(bool context, StrelecRROPAlertRelay node)
        {
            // An alert relay numbered 8 is left out even when context is true.
            node.NeedToSync = context && node.Info.Number != 8;
        }

        public void Visit(bool context, LineS1TreeNode node)
        {
            node.NeedToSync = false;
        }
    }
}
