namespace Engine.Commands.Export.XmlExport
{
    using Core.tree;
    using Core.tree.Utils;

    /// <summary>
    /// Отбор устройств для экспорта в XML: система, сегменты, контроллеры и устройства сегментов
    /// со всеми их шлейфами, расширителями и реле передаются в <see cref="SaveDevicesVisitor"/>.
    /// Логические элементы (разделы, группы, зоны, пользователи) в экспорт устройств не входят.
    /// </summary>
    public sealed class SaveFilterVisitor : IVisitor<SaveDevicesVisitor>
    {
        /// <summary>
        /// Документ, в который собираются устройства.
        /// </summary>
        private readonly SaveDevicesVisitor devices;

        /// <summary>
        /// Creates visitor.
        /// </summary>
        /// <param name="devices">Документ, в который собираются устройства.</param>
        public SaveFilterVisitor(SaveDevicesVisitor devices)
        {
            // This is the same document object passed as context. Devices are added to this field,
            // not to the context argument.
            this.devices = devices;
        }

        /// <summary>
        /// Обход дочерних узлов.
        /// </summary>
        private void VisitChildren(SaveDevicesVisitor context, CustomTreeNode node)
        {
            // Descends only where a Visit method calls this. Skipped node types cut off their
            // whole subtree.
            foreach (CustomTreeNode child in node.Nodes)
            {
                child.AcceptVisitor(context, this);
            }
        }

        /// <summary>
        /// Устройство: в экспорт вместе с дочерними устройствами.
        /// </summary>
        private void AddWithChildren(SaveDevicesVisitor context, CustomTreeNode node)
        {
            // Add before visiting children. SaveDevicesVisitor needs the parent's element already
            // registered to nest the children under it.
            this.devices.AddNode(node);
            this.VisitChildren(context, node);
        }

        /// <summary>
        /// The root is not exported, so systems end up directly under the devices element.
        /// </summary>
        public void Visit(SaveDevicesVisitor context, RootTreeNode node)
        {
            this.VisitChildren(context, node);
        }

        public void Visit(SaveDevicesVisitor context, SystemTreeNode node)
        {
            this.AddWithChildren(context, node);
        }

        public void Visit(SaveDevicesVisitor context, SegmentTreeNode node)
        {
            this.AddWithChildren(context, node);
        }

        public void Visit(SaveDevicesVisitor context, SegmentControlTreeNode node)
        {
            this.AddWithChildren(context, node);
        }

        public void Visit(SaveDevicesVisitor context, SegmentDevTreeNode node)
        {
            this.AddWithChildren(context, node);
        }

        public void Visit(SaveDevicesVisitor context, StreletcExpanderTreeNode node)
        {
            this.AddWithChildren(context, node);
        }

        public void Visit(SaveDevicesVisitor context, RropTrailTreeNode node)
        {
            this.AddWithChildren(context, node);
        }

        public void Visit(SaveDevicesVisitor context, StreletcRouterTreeNode node)
        {
            this.AddWithChildren(context, node);
        }

        public void Visit(SaveDevicesVisitor context, StreletcSensorTreeNode node)
        {
            this.AddWithChildren(context, node);
        }

        public void Visit(SaveDevicesVisitor context, StreletcTrailTreeNode node)
        {
            this.AddWithChildren(context, node);
        }

        /// <summary>
        /// Skipping also hides any children of this node: they are never visited.
        /// </summary>
        public void Visit(SaveDevicesVisitor context, StreletcPartitionTreeNode node)
        {
            // логический элемент, не устройство: в экспорт не входит
        }

        public void Visit(SaveDevicesVisitor context, LonPartitionTreeNode node)
        {
            // логический элемент, не устройство: в экспорт не входит
        }

        public void Visit(SaveDevicesVisitor context, RelayOutputNode node)
        {
            this.AddWithChildren(context, node);
        }

        public void Visit(SaveDevicesVisitor context, LonPartitionGroupTreeNode node)
        {
            // логический элемент, не устройство: в экспорт не входит
        }

        public void Visit(SaveDevicesVisitor context, GlobalPartitionGroupTreeNode node)
        {
            // логический элемент, не устройство: в экспорт не входит
        }

        public void Visit(SaveDevicesVisitor context, RelayGroupTreeNode node)
        {
            // логический элемент, не устройство: в экспорт не входит
        }

        public void Visit(SaveDevicesVisitor context, AlertZoneTreeNode node)
        {
            // логический элемент, не устройство: в экспорт не входит
        }

        public void Visit(SaveDevicesVisitor context, HWUserGroupTreeNode node)
        {
            // логический элемент, не устройство: в экспорт не входит
        }

        public void Visit(SaveDevicesVisitor context, HWUserTreeNode node)
        {
            // логический элемент, не устройство: в экспорт не входит
        }

        public void Visit(SaveDevicesVisitor context, SYSUserGroupTreeNode node)
        {
            // логический элемент, не устройство: в экспорт не входит
        }

        public void Visit(SaveDevicesVisitor context, Bshes8PartitionTreeNode node)
        {
            // логический элемент, не устройство: в экспорт не входит
        }

        public void Visit(SaveDevicesVisitor context, Bshes8TrailTreeNode node)
        {
            this.AddWithChildren(context, node);
        }

        public void Visit(SaveDevicesVisitor context, BSLChildTreeNode node)
        {
            this.AddWithChildren(context, node);
        }

        public void Visit(SaveDevicesVisitor context, BSLPartitionTreeNode node)
        {
            // логический элемент, не устройство: в экспорт не входит
        }

        public void Visit(SaveDevicesVisitor context, BR3PartitionTreeNode node)
        {
            // логический элемент, не устройство: в экспорт не входит
        }

        public void Visit(SaveDevicesVisitor context, BR3TrailTreeNode node)
        {
            this.AddWithChildren(context, node);
        }

        public void Visit(SaveDevicesVisitor context, BR3RelayNode node)
        {
            this.AddWithChildren(context, node);
        }

        public void Visit(SaveDevicesVisitor context, StartPartitionTreeNode node)
        {
            // логический элемент, не устройство: в экспорт не входит
        }

        public void Visit(SaveDevicesVisitor context, StartTrailTreeNode node)
        {
            this.AddWithChildren(context, node);
        }

        public void Visit(SaveDevicesVisitor context, StartSigLineDevTreeNode node)
        {
            this.AddWithChildren(context, node);
        }

        public void Visit(SaveDevicesVisitor context, StartRelayNode node)
        {
            this.AddWithChildren(context, node);
        }

        public void Visit(SaveDevicesVisitor context, ExtinguisherZoneTreeNode node)
        {
            // логический элемент, не устройство: в экспорт не входит
        }

        public void Visit(SaveDevicesVisitor context, StrelecRROPAlertRelay node)
        {
            this.AddWithChildren(context, node);
        }

        /// <summary>
        /// The line is not exported, but its children are. Their ParentGuid is the line's guid,
        /// which has no element, so they land under the root element and not under the segment.
        /// </summary>
        public void Visit(SaveDevicesVisitor context, LineS1TreeNode node)
        {
            this.VisitChildren(context, node);
        }
    }
}
