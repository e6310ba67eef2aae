using System.Collections.Generic;
using System.Linq;
using Core.tree;
using Core.tree.Utils;
using Engine;

namespace Telvanor.GUI.Common.TreeEnvironment.DragOver
{
    /// <summary>
    /// Базовый посетитель проверки переноса: по умолчанию узел перенос не принимает.
    /// Формы переопределяют Visit для узлов, принимающих перенос, и ставят context.Copy.
    /// </summary>
    public class DragOverVisitor : IVisitor<DragOverStrategy>
    {
        /// <summary>
        /// The controller is looked up on every access and never cached, so it always follows the
        /// one ApplicationManager currently holds.
        /// </summary>
        protected DataController Controller
        {
            get { return ApplicationManager.Instance.GetDataController(); }
        }

        /// <summary>Куда бросать, если курсор не над узлом дерева</summary>
        public virtual IEnumerable<TreeEntity> GetDefaultTargets(NodesList nodes, DragOverStrategy strategy)
        {
            // This is empty by default: with the cursor off the nodes, nothing accepts the drop
            // unless a subclass overrides this.
            return Enumerable.Empty<TreeEntity>();
        }

        /// <summary>
        /// Every overload writes false instead of leaving Copy as it is, so a true left by an
        /// earlier visit on the same context cannot let a drop through.
        /// </summary>
        public virtual void Visit(DragOverStrategy context, RootTreeNode node)
        {
            // An override that skips the base call must set Copy on every path, or the value from
            // the previously visited node stays.
            context.Copy = false;
        }

        public virtual void Visit(DragOverStrategy context, SystemTreeNode node)
        {
            context.Copy = false;
        }

        public virtual void Visit(DragOverStrategy context, SegmentTreeNode node)
        {
            context.Copy = false;
        }

        public virtual void Visit(DragOverStrategy context, SegmentControlTreeNode node)
        {
            context.Copy = false;
        }

        public virtual void Visit(DragOverStrategy context, SegmentDevTreeNode node)
        {
            context.Copy = false;
        }

        public virtual void Visit(DragOverStrategy context, StreletcExpanderTreeNode node)
        {
            context.Copy = false;
        }

        public virtual void Visit(DragOverStrategy context, RropTrailTreeNode node)
        {
            context.Copy = false;
        }

        public virtual void Visit(DragOverStrategy context, StreletcRouterTreeNode node)
        {
            context.Copy = false;
        }

        public virtual void Visit(DragOverStrategy context, StreletcSensorTreeNode node)
        {
            context.Copy = false;
        }

        public virtual void Visit(DragOverStrategy context, StreletcTrailTreeNode node)
        {
            context.Copy = false;
        }

        public virtual void Visit(DragOverStrategy context, StreletcPartitionTreeNode node)
        {
            context.Copy = false;
        }

        public virtual void Visit(DragOverStrategy context, LonPartitionTreeNode node)
        {
            context.Copy = false;
        }

        public virtual void Visit(DragOverStrategy context, RelayOutputNode node)
        {
            context.Copy = false;
        }

        public virtual void Visit(DragOverStrategy context, LonPartitionGroupTreeNode node)
        {
            context.Copy = false;
        }

        public virtual void Visit(DragOverStrategy context, GlobalPartitionGroupTreeNode node)
        {
            context.Copy = false;
        }

        public virtual void Visit(DragOverStrategy context, RelayGroupTreeNode node)
        {
            context.Copy = false;
        }

        public virtual void Visit(DragOverStrategy context, AlertZoneTreeNode node)
        {
            context.Copy = false;
        }

        public virtual void Visit(DragOverStrategy context, HWUserGroupTreeNode node)
        {
            context.Copy = false;
        }

        public virtual void Visit(DragOverStrategy context, HWUserTreeNode node)
        {
            context.Copy = false;
        }

        public virtual void Visit(DragOverStrategy context, SYSUserGroupTreeNode node)
        {
            context.Copy = false;
        }

        public virtual void Visit(DragOverStrategy context, Bshes8PartitionTreeNode node)
        {
            context.Copy = false;
        }

        public virtual void Visit(DragOverStrategy context, Bshes8TrailTreeNode node)
        {
            context.Copy = false;
        }

        public virtual void Visit(DragOverStrategy context, BSLChildTreeNode node)
        {
            context.Copy = false;
        }

        public virtual void Visit(DragOverStrategy context, BSLPartitionTreeNode node)
        {
            context.Copy = false;
        }

        public virtual void Visit(DragOverStrategy context, BR3PartitionTreeNode node)
        {
            context.Copy = false;
        }

        public virtual void Visit(DragOverStrategy context, BR3TrailTreeNode node)
        {
            context.Copy = false;
        }

        public virtual void Visit(DragOverStrategy context, BR3RelayNode node)
        {
            context.Copy = false;
        }

        public virtual void Visit(DragOverStrategy context, StartPartitionTreeNode node)
        {
            context.Copy = false;
        }

        public virtual void Visit(DragOverStrategy context, StartTrailTreeNode node)
        {
            context.Copy = false;
        }

        public virtual void Visit(DragOverStrategy context, StartSigLineDevTreeNode node)
        {
            context.Copy = false;
        }

        public virtual void Visit(DragOverStrategy context, StartRelayNode node)
        {
            context.Copy = false;
        }

        public virtual void Visit(DragOverStrategy context, ExtinguisherZoneTreeNode node)
        {
            context.Copy = false;
        }

        public virtual void Visit(DragOverStrategy context, StrelecRROPAlertRelay node)
        {
            context.Copy = false;
        }

        public virtual void Visit(DragOverStrategy context, LineS1TreeNode node)
        {
            context.Copy = false;
        }
    }
}
