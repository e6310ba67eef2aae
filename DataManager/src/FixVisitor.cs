using Core.DeviceTypes;
using Core.tree;
using Core.tree.Utils;

namespace DataManager
{
    /// <summary>
    /// Помечает устройства поддерева как требующие регистрации адреса у адаптера
    /// (после импорта, построения или синхронизации сегмента адреса устройств могли смениться):
    /// прежний адрес запоминается, устройство - импортированное и ждет записи адреса.
    /// Обходит узел и его потомков; родитель передается потомкам как контекст.
    /// </summary>
    public class FixVisitor : IVisitor<CustomTreeNode>
    {
        private readonly DataModel dataModel;

        /// <summary>
        /// NodeEdited is raised on this model for every device that gets marked.
        /// </summary>
        public FixVisitor(DataModel dataModel)
        {
            this.dataModel = dataModel;
        }

        /// <summary>
        /// Every node type goes to Fix, and the context argument is unused, because Fix itself
        /// passes each node as context to its children.
        /// </summary>
        public void Visit(CustomTreeNode context, RootTreeNode node) { Fix(node); }
        public void Visit(CustomTreeNode context, SystemTreeNode node) { Fix(node); }
        public void Visit(CustomTreeNode context, SegmentTreeNode node) { Fix(node); }
        public void Visit(CustomTreeNode context, SegmentControlTreeNode node) { Fix(node); }
        public void Visit(CustomTreeNode context, SegmentDevTreeNode node) { Fix(node); }
        public void Visit(CustomTreeNode context, StreletcExpanderTreeNode node) { Fix(node); }
        public void Visit(CustomTreeNode context, RropTrailTreeNode node) { Fix(node); }
        public void Visit(CustomTreeNode context, StreletcRouterTreeNode node) { Fix(node); }
        public void Visit(CustomTreeNode context, StreletcSensorTreeNode node) { Fix(node); }
        public void Visit(CustomTreeNode context, StreletcTrailTreeNode node) { Fix(node); }
        public void Visit(CustomTreeNode context, StreletcPartitionTreeNode node) { Fix(node); }
        public void Visit(CustomTreeNode context, LonPartitionTreeNode node) { Fix(node); }
        public void Visit(CustomTreeNode context, RelayOutputNode node) { Fix(node); }
        public void Visit(CustomTreeNode context, LonPartitionGroupTreeNode node) { Fix(node); }
        public void Visit(CustomTreeNode context, GlobalPartitionGroupTreeNode node) { Fix(node); }
        public void Visit(CustomTreeNode context, RelayGroupTreeNode node) { Fix(node); }
        public void Visit(CustomTreeNode context, AlertZoneTreeNode node) { Fix(node); }
        public void Visit(CustomTreeNode context, HWUserGroupTreeNode node) { Fix(node); }
        public void Visit(CustomTreeNode context, HWUserTreeNode node) { Fix(node); }
        public void Visit(CustomTreeNode context, SYSUserGroupTreeNode node) { Fix(node); }
        public void Visit(CustomTreeNode context, Bshes8PartitionTreeNode node) { Fix(node); }
        public void Visit(CustomTreeNode context, Bshes8TrailTreeNode node) { Fix(node); }
        public void Visit(CustomTreeNode context, BSLChildTreeNode node) { Fix(node); }
        public void Visit(CustomTreeNode context, BSLPartitionTreeNode node) { Fix(node); }
        public void Visit(CustomTreeNode context, BR3PartitionTreeNode node) { Fix(node); }
        public void Visit(CustomTreeNode context, BR3TrailTreeNode node) { Fix(node); }
        public void Visit(CustomTreeNode context, BR3RelayNode node) { Fix(node); }
        public void Visit(CustomTreeNode context, StartPartitionTreeNode node) { Fix(node); }
        public void Visit(CustomTreeNode context, StartTrailTreeNode node) { Fix(node); }
        public void Visit(CustomTreeNode context, StartSigLineDevTreeNode node) { Fix(node); }
        public void Visit(CustomTreeNode context, StartRelayNode node) { Fix(node); }
        public void Visit(CustomTreeNode context, ExtinguisherZoneTreeNode node) { Fix(node); }
        public void Visit(CustomTreeNode context, StrelecRROPAlertRelay node) { Fix(node); }
        public void Visit(CustomTreeNode context, LineS1TreeNode node) { Fix(node); }

        /// <summary>
        /// Recursive: marks this node, then visits its children, so the recursion depth equals the
        /// depth of the subtree.
        /// </summary>
        private void Fix(CustomTreeNode node)
        {
            var device = node.Info as LonDevice;
            // A node whose Info is not a LonDevice, or whose address is null, is left unchanged,
            // but its children are still visited below.
            if (device != null && device.Addres != null)
            {
                device.WasImported = true;
                // The current address is kept as OldAddres; a second Fix on the same node
                // overwrites it with the same value.
                device.OldAddres = device.Addres;
                device.IsNeedSetAddress = true;
                // One edit notification per marked node, with the name passed unchanged, so
                // listeners refresh that node.
                dataModel.NodeEdited(this, node.Guid, node.CustomName);
            }
            // Children are visited whether or not the parent was marked, so devices below system
            // or segment containers are still reached.
            foreach (CustomTreeNode child in node.Nodes)
                child.AcceptVisitor(node, this);
        }
    }
}
