/*
 * Provides an IVisitor<TreeEntity> in which every Visit overload does nothing, while carrying a
 * DataController and a view mode fixed at construction. Derived classes reach those two values
 * only through the protected Controller property and GetViewMode. They override the virtual
 * overloads to act on the node being visited, with a TreeEntity as context.
 */
using Core.tree;
using Engine;
using Core.tree.Utils;

namespace Telvanor.GUI.Common.TreeEnvironment
{
    /// <summary>
    /// Генерация дейтсвия "редактирование узла" из дерева
    /// </summary>
    public class CommonEditVisitor : IVisitor<TreeEntity>
    {
        /// <summary>
        /// Set once in the constructor and exposed to derived classes only through the read-only
        /// Controller property.
        /// </summary>
        private readonly DataController controller;
        /// <summary>
        /// Fixed for the instance's lifetime, so working with another view mode takes a new
        /// visitor.
        /// </summary>
        private readonly int viewMode;

        /// <summary>
        /// Создание экземляра класса
        /// </summary>
        /// <param name="controller"></param>
        /// <param name="viewMode"></param>
        public CommonEditVisitor(DataController controller, int viewMode)
        {
            this.controller = controller;
            this.viewMode = viewMode;
        }

        /// <summary>
        /// Получение режима отображения
        /// </summary>
        /// <returns></returns>
        protected int GetViewMode()
        {
            // Returns the value given to the constructor. Nothing in this class changes it.
            return viewMode;
        }

        /// <summary>
        /// Получение контроллера
        /// </summary>
        protected DataController Controller
        {
            get
            {
                return controller;
            }
        }

        #region IVisitor<TreeEntity> Members

        /// <summary>
        /// Empty by default, so visiting a root node performs no edit unless a derived class
        /// overrides this.
        /// </summary>
        public virtual void Visit(TreeEntity context, RootTreeNode node)
        {
            
        }


        public virtual void Visit(TreeEntity context, SystemTreeNode node)
        {
            
        }


        public virtual void Visit(TreeEntity context, SegmentTreeNode node)
        {
            
        }


        public virtual void Visit(TreeEntity context, SegmentControlTreeNode node)
        {
            
        }


        public virtual void Visit(TreeEntity context, SegmentDevTreeNode node)
        {
            
        }


        public virtual void Visit(TreeEntity context, StreletcExpanderTreeNode node)
        {
            
        }


        public virtual void Visit(TreeEntity context, RropTrailTreeNode node)
        {
            
        }


        public virtual void Visit(TreeEntity context, StreletcRouterTreeNode node)
        {
            
        }


        public virtual void Visit(TreeEntity context, StreletcSensorTreeNode node)
        {
            
        }


        /// <summary>
        /// Not virtual, so unlike most overloads a derived class cannot override it. This method
        /// itself does nothing for a StreletcTrailTreeNode.
        /// </summary>
        public void Visit(TreeEntity context, StreletcTrailTreeNode node)
        {
            
        }
        

        public virtual void Visit(TreeEntity context, StreletcPartitionTreeNode node)
        {
        }


        public virtual void Visit(TreeEntity context, LonPartitionTreeNode node)
        {
        }


        public virtual void Visit(TreeEntity context, RelayOutputNode node)
        {
        }


        public virtual void Visit(TreeEntity context, LonPartitionGroupTreeNode node)
        {
        }

        public virtual void Visit(TreeEntity context, GlobalPartitionGroupTreeNode node)
        {
        }

        public virtual void Visit(TreeEntity context, RelayGroupTreeNode node)
        {
        }


        public virtual void Visit(TreeEntity context, AlertZoneTreeNode node)
        {
        }


        public virtual void Visit(TreeEntity context, HWUserGroupTreeNode node)
        {
        }


        public virtual void Visit(TreeEntity context, HWUserTreeNode node)
        {
        }

        

        /// <summary>
        /// The device-specific overloads from here on are empty too and, apart from the
        /// LineS1TreeNode one, virtual for derived classes to fill in.
        /// </summary>
        public virtual void Visit(TreeEntity context, Bshes8PartitionTreeNode node)
        {
        }

        public virtual void Visit(TreeEntity context, Bshes8TrailTreeNode node)
        {
        }


        public virtual void Visit(TreeEntity context, BSLChildTreeNode node)
        {
        }


        public virtual void Visit(TreeEntity context, BSLPartitionTreeNode node)
        {
        }


        public virtual void Visit(TreeEntity context, BR3PartitionTreeNode node)
        {
        }


        public virtual void Visit(TreeEntity context, BR3TrailTreeNode node)
        {
        }


        public virtual void Visit(TreeEntity context, BR3RelayNode node)
        {
        }


        public virtual void Visit(TreeEntity context, StartPartitionTreeNode node)
        {
        }


        public virtual void Visit(TreeEntity context, StartTrailTreeNode node)
        {
        }


        public virtual void Visit(TreeEntity context, StartSigLineDevTreeNode node)
        {
        }


        public virtual void Visit(TreeEntity context, StartRelayNode node)
        {
        }


        public virtual void Visit(TreeEntity context, ExtinguisherZoneTreeNode node)
        {
        }


        public virtual void Visit(TreeEntity context, SYSUserGroupTreeNode node)
        {
        }


        public virtual void Visit(TreeEntity context, StrelecRROPAlertRelay node)
        {
        }

        /// <summary>
        /// Not virtual, like the StreletcTrailTreeNode overload, so a derived class cannot override
        /// it. Visiting a LineS1TreeNode here does nothing.
        /// </summary>
        public void Visit(TreeEntity context, LineS1TreeNode node)
        {
        }
        #endregion
    }
}
