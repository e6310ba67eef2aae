namespace Engine.Commands.Export.HtmlExport
{
    using Core.tree;
    using Core.tree.Utils;

    /// <summary>
    /// Отбор устройств для экспорта в HTML: обходит корень, системы и сегменты и передает в список
    /// устройства сети (контроллеры сегментов и устройства сегментов) - у них есть адрес и заводской номер.
    /// Шлейфы, реле, разделы, группы и пользователи в список не входят.
    /// </summary>
    public sealed class FilterVisitor : IVisitor<GetDevicesVisitor>
    {
        /// <summary>
        /// Список, в который собираются устройства.
        /// </summary>
        private readonly GetDevicesVisitor devices;

        /// <summary>
        /// Creates visitor.
        /// </summary>
        /// <param name="devices">Список, в который собираются устройства.</param>
        public FilterVisitor(GetDevicesVisitor devices)
        {
            // This collector is the same object ExportCommand passes as context. The Visit methods
            // add to this field, not to the context argument.
            this.devices = devices;
        }

        /// <summary>
        /// Обход дочерних узлов.
        /// </summary>
        private void VisitChildren(GetDevicesVisitor context, CustomTreeNode node)
        {
            // Only nodes whose Visit method calls this get descended into. Every other branch is
            // cut off at that node.
            foreach (CustomTreeNode child in node.Nodes)
            {
                child.AcceptVisitor(context, this);
            }
        }

        /// <summary>
        /// Root, systems and segments are containers only: they are walked through but never
        /// listed.
        /// </summary>
        public void Visit(GetDevicesVisitor context, RootTreeNode node)
        {
            this.VisitChildren(context, node);
        }

        public void Visit(GetDevicesVisitor context, SystemTreeNode node)
        {
            this.VisitChildren(context, node);
        }

        public void Visit(GetDevicesVisitor context, SegmentTreeNode node)
        {
            this.VisitChildren(context, node);
        }

        /// <summary>
        /// The controller is listed, but its children are not visited. Nothing below a controller
        /// reaches the HTML list.
        /// </summary>
        public void Visit(GetDevicesVisitor context, SegmentControlTreeNode node)
        {
            this.devices.AddNode(node);
        }

        /// <summary>
        /// Listed without visiting children, as for controllers.
        /// </summary>
        public void Visit(GetDevicesVisitor context, SegmentDevTreeNode node)
        {
            this.devices.AddNode(node);
        }

        /// <summary>
        /// This node and its whole subtree are skipped.
        /// </summary>
        public void Visit(GetDevicesVisitor context, StreletcExpanderTreeNode node)
        {
            // не устройство сети: в список не входит
        }

        public void Visit(GetDevicesVisitor context, RropTrailTreeNode node)
        {
            // не устройство сети: в список не входит
        }

        public void Visit(GetDevicesVisitor context, StreletcRouterTreeNode node)
        {
            // не устройство сети: в список не входит
        }

        public void Visit(GetDevicesVisitor context, StreletcSensorTreeNode node)
        {
            // не устройство сети: в список не входит
        }

        public void Visit(GetDevicesVisitor context, StreletcTrailTreeNode node)
        {
            // не устройство сети: в список не входит
        }

        public void Visit(GetDevicesVisitor context, StreletcPartitionTreeNode node)
        {
            // не устройство сети: в список не входит
        }

        public void Visit(GetDevicesVisitor context, LonPartitionTreeNode node)
        {
            // не устройство сети: в список не входит
        }

        public void Visit(GetDevicesVisitor context, RelayOutputNode node)
        {
            // не устройство сети: в список не входит
        }

        public void Visit(GetDevicesVisitor context, LonPartitionGroupTreeNode node)
        {
            // не устройство сети: в список не входит
        }

        public void Visit(GetDevicesVisitor context, GlobalPartitionGroupTreeNode node)
        {
            // не устройство сети: в список не входит
        }

        public void Visit(GetDevicesVisitor context, RelayGroupTreeNode node)
        {
            // не устройство сети: в список не входит
        }

        public void Visit(GetDevicesVisitor context, AlertZoneTreeNode node)
        {
            // не устройство сети: в список не входит
        }

        public void Visit(GetDevicesVisitor context, HWUserGroupTreeNode node)
        {
            // не устройство сети: в список не входит
        }

        public void Visit(GetDevicesVisitor context, HWUserTreeNode node)
        {
            // не устройство сети: в список не входит
        }

        public void Visit(GetDevicesVisitor context, SYSUserGroupTreeNode node)
        {
            // не устройство сети: в список не входит
        }

        public void Visit(GetDevicesVisitor context, Bshes8PartitionTreeNode node)
        {
            // не устройство сети: в список не входит
        }

        public void Visit(GetDevicesVisitor context, Bshes8TrailTreeNode node)
        {
            // не устройство сети: в список не входит
        }

        public void Visit(GetDevicesVisitor context, BSLChildTreeNode node)
        {
            // не устройство сети: в список не входит
        }

        public void Visit(GetDevicesVisitor context, BSLPartitionTreeNode node)
        {
            // не устройство сети: в список не входит
        }

        public void Visit(GetDevicesVisitor context, BR3PartitionTreeNode node)
        {
            // не устройство сети: в список не входит
        }

        public void Visit(GetDevicesVisitor context, BR3TrailTreeNode node)
        {
            // не устройство сети: в список не входит
        }

        public void Visit(GetDevicesVisitor context, BR3RelayNode node)
        {
            // не устройство сети: в список не входит
        }

        public void Visit(GetDevicesVisitor context, StartPartitionTreeNode node)
        {
            // не устройство сети: в список не входит
        }

        public void Visit(GetDevicesVisitor context, StartTrailTreeNode node)
        {
            // не устройство сети: в список не входит
        }

        public void Visit(GetDevicesVisitor context, StartSigLineDevTreeNode node)
        {
            // не устройство сети: в список не входит
        }

        public void Visit(GetDevicesVisitor context, StartRelayNode node)
        {
            // не устройство сети: в список не входит
        }

        public void Visit(GetDevicesVisitor context, ExtinguisherZoneTreeNode node)
        {
            // не устройство сети: в список не входит
        }

        public void Visit(GetDevicesVisitor context, StrelecRROPAlertRelay node)
        {
            // не устройство сети: в список не входит
        }

        /// <summary>
        /// The line itself is not listed, but its children are visited. Devices under it still
        /// reach the list.
        /// </summary>
        public void Visit(GetDevicesVisitor context, LineS1TreeNode node)
        {
            this.VisitChildren(context, node);
        }
    }
}
