/*
 * Decides which system-tree nodes appear on the partition-group tab. Segment and Lon partition
 * nodes are passed to AddNewNode, root and system nodes are passed to SkipNode, and the listed
 * device, user and group types have empty overrides, so this visitor does nothing for them. The
 * constructor fixes the view mode that the base class works with.
 */
using Core.tree;
using Engine.Controls.Common;
using Localization;
using System;

namespace Telvanor.GUI.Common.Visitors.SystemTree.PartitionGroupTab
{
    using Engine;
    using TreeEnvironment;
    /// <summary>
    /// Класс строит дерево объектов контроллера для вкладки "ЗОНЫ"
    /// </summary>
    internal class LonPartitionVisitor : CommonControlVisitor
    {
        // конструктор
        public LonPartitionVisitor(CommonTreeModel mymodel, NodesList nl, DataController controller, TreeHolder mytree)
            : base(mymodel, nl, controller, mytree)
        {
            // Set after the base constructor runs, so it replaces any view mode the base class
            // assigned.
            viewMode = (int)Consts.ViewModes.PartitionGroupsDetail;
        }

        // обработка устройства управления РЕЙС2 системы Telvanor                
        public override void Visit(TreeEntity e, RelayGroupTreeNode @as) { }
        /// <summary>
        /// An empty override means this visitor does nothing for that node type; the same applies
        /// to each empty override below.
        /// </summary>
        public override void Visit(TreeEntity e, AlertZoneTreeNode @as) { }
        //// обработка групп пользователей системы
        public override void Visit(TreeEntity e, HWUserGroupTreeNode @as) { }
        //// обработка пользователей системы
        public override void Visit(TreeEntity e, HWUserTreeNode @as) { }
        public override void Visit(TreeEntity e, Bshes8PartitionTreeNode @as) { }

        public override void Visit(TreeEntity e, Bshes8TrailTreeNode @as) { }

        //// обработка корневого элемента 
        public override void Visit(TreeEntity e, RootTreeNode @as)
        {
            // Root and system nodes call SkipNode instead of adding a node or doing nothing.
            SkipNode(e, @as);
        }
        //// обработка устройства группы систем Telvanor
        public override void Visit(TreeEntity e, SystemTreeNode @as)
        {
            SkipNode(e, @as);
        }
        //// обработка системы Telvanor
        public override void Visit(TreeEntity e, SegmentTreeNode @as)
        {
            // Segments and Lon partitions are the only types this visitor passes to AddNewNode.
            AddNewNode(e, @as);
        }
        public override void Visit(TreeEntity e, SegmentControlTreeNode @as) { }
        public override void Visit(TreeEntity e, SegmentDevTreeNode @as) { }
        public override void Visit(TreeEntity e, StreletcExpanderTreeNode @as) { }
        public override void Visit(TreeEntity e, StreletcRouterTreeNode @as) { }
        public override void Visit(TreeEntity e, StreletcSensorTreeNode @as) { }
        public override void Visit(TreeEntity e, StreletcPartitionTreeNode @as) { }
        public override void Visit(TreeEntity e, LonPartitionTreeNode @as)
        {
            AddNewNode(e, @as);
        }
        // обработка узла реле-выхода 
        public override void Visit(TreeEntity e, RelayOutputNode @as) { }
        public override void Visit(TreeEntity e, LonPartitionGroupTreeNode @as) { }

        /// <summary>
        /// Имя вкладки
        /// </summary>
        public override String GetViewname()
        {
            // The tab title comes from the localization table, so it follows the current language.
            return LocString.KeyToString("1548");
        }
    }
}
