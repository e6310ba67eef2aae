using Telvanor.GUI.Common.TreeEnvironment;
using Core;
using Core.tree;
using Engine;
using Engine.Controls.Common;

namespace Telvanor.GUI.Common.Visitors.PropertiesForm.MshsSystem
{
    /// <summary>
    /// Посетитель, ответственный за дерево и свойства системы составного типа.
    /// </summary>
    public class Visitor : CommonControlVisitor
    {
        #region Конструкторы

        /// <summary>
        /// Конструктор посетителя, ответственного за дерево системы составного типа
        /// и свойства её измерительных каналов
        /// </summary>
        /// <param name="treeModel">Модель отображения дерева</param>
        /// <param name="nodes">Список узлов компонентов дерева</param>
        /// <param name="control">Контроллер данных</param>
        /// <param name="holder">Набор номера системы и её наименования</param>
        public Visitor(CommonTreeModel treeModel, NodesList nodes, DataController control, TreeHolder holder)
            : base(treeModel, nodes, control, holder)
        {
            // Assigned after the base constructor has finished, so it replaces whatever value the
            // base set. Code inside the base constructor still sees the earlier value.
            viewMode = 1;
        }
        #endregion

        #region Члены интерфейса Core.ITreeNodeVisitor

        /// <summary>
        /// Посетить узел, который является корневым элементом
        /// </summary>
        /// <param name="context">Контекст посещения (null)</param>
        /// <param name="node">Посещаемый узел</param>
        public override void Visit(TreeEntity context, RootTreeNode node)
        {
            // The root gets no entry of its own in this tree. Only a SystemTreeNode is added
            // unconditionally.
            SkipNode(context, node);
        }

        /// <summary>
        /// Посетить узел, отвечающий за конкретную систему
        /// </summary>
        /// <param name="context">Контекст посещения (null)</param>
        /// <param name="node">Посещаемый узел</param>
        public override void Visit(TreeEntity context, SystemTreeNode node)
        {
            // Each system is added under the given context, while the root and segment levels
            // around it are skipped.
            AddNewNode(context, node);
        }

        /// <summary>
        /// Посетить узел, ответственный за выбор и использование измерительного канала
        /// или добавление информации об устройствах
        /// </summary>
        /// <param name="context">Контекст посещения (null)</param>
        /// <param name="node">Посещаемый узел</param>
        public override void Visit(TreeEntity context, SegmentTreeNode node)
        {
            // Segments are skipped like the root, so no segment entry appears. Their control and
            // device views are attached by the visits below.
            SkipNode(context, node);
        }

        /// <summary>
        /// Посетить отображение для 
        /// выбора и использования измерительного канала
        /// </summary>
        /// <param name="context">Контекст посещения (null)</param>
        /// <param name="node">Посещаемый узел</param>
        public override void Visit(TreeEntity context, SegmentControlTreeNode node)
        {
            // With no context, the view is attached once for every entity returned for its
            // SystemGuid. Two entities for the same system give two copies, and none gives no
            // entry at all.
            if (context == null)
            {
                foreach (TreeEntity entity in nodes.GetNodes(node.SystemGuid))
                {
                    AddNewNode(entity, node);
                }
            }
            else
            {
                // Unlike the device branch, this call passes SystemTreeNode as the extra type
                // argument, so the two branches are not interchangeable.
                AddNewNode(context, node, typeof(SystemTreeNode));
            }
        }

        /// <summary>
        /// Посетить отображение для
        /// добавления информации об устройствах
        /// </summary>
        /// <param name="context">Контекст посещения (null)</param>
        /// <param name="node">Посещаемый узел</param>
        public override void Visit(TreeEntity context, SegmentDevTreeNode node)
        {
            // Same fan-out as the control view: a null context means one entry per entity returned
            // for SystemGuid.
            if (context == null)
            {
                foreach (TreeEntity entity in nodes.GetNodes(node.SystemGuid))
                {
                    AddNewNode(entity, node);
                }
            }
            else
            {
                // Added with the two-argument overload, without the SystemTreeNode type that the
                // control view passes.
                AddNewNode(context, node);
            }
        }

        /// <summary>
        /// Посетить узел, связанный с информацией о расширителе Стрелец
        /// </summary>
        /// <param name="context">Контекст посещения (null)</param>
        /// <param name="node">Посещаемый узел</param>
        public override void Visit(TreeEntity context, StreletcExpanderTreeNode node)
        { }

        /// <summary>
        /// Посетить узел, связанный с информацией о маршрутизаторе Стрелец
        /// </summary>
        /// <param name="context">Контекст посещения (null)</param>
        /// <param name="node">Посещаемый узел</param>
        public override void Visit(TreeEntity context, StreletcRouterTreeNode node)
        { }

        /// <summary>
        /// Посетить узел, связанный с информацией о датчике Стрелец
        /// </summary>
        /// <param name="context">Контекст посещения (null)</param>
        /// <param name="node">Посещаемый узел</param>
        public override void Visit(TreeEntity context, StreletcSensorTreeNode node)
        { }

        /// <summary>
        /// Посетить узел, связанный с информацией о приборе Стрелец
        /// </summary>
        /// <param name="context">Контекст посещения (null)</param>
        /// <param name="node">Посещаемый узел</param>
        public override void Visit(TreeEntity context, StreletcPartitionTreeNode node)
        { }
        
        /// <summary>
        /// Посетить узел, связанный с информацией об LON прибора
        /// </summary>
        /// <param name="context">Контекст посещения (null)</param>
        /// <param name="node">Посещаемый узел</param>
        public override void Visit(TreeEntity context, LonPartitionTreeNode node)
        { }
       
        /// <summary>
        /// Посетить узел, связанный с информацией о реле как выхода
        /// </summary>
        /// <param name="context">Контекст посещения (null)</param>
        /// <param name="node">Посещаемый узел</param>
        public override void Visit(TreeEntity context, RelayOutputNode node)
        { }

        /// <summary>
        /// Посетить узел, связанный с информацией о группе LON приборов
        /// </summary>
        /// <param name="context">Контекст посещения (null)</param>
        /// <param name="node">Посещаемый узел</param>
        public override void Visit(TreeEntity context, LonPartitionGroupTreeNode node)
        { }

        /// <summary>
        /// Посетить узел, связанный с информацией о группе реле
        /// </summary>
        /// <param name="context">Контекст посещения (null)</param>
        /// <param name="node">Посещаемый узел</param>
        public override void Visit(TreeEntity context, RelayGroupTreeNode node)
        { }

        /// <summary>
        /// Посетить узел, связанный с информацией о зоне тревоги
        /// </summary>
        /// <param name="context">Контекст посещения (null)</param>
        /// <param name="node">Посещаемый узел</param>
        public override void Visit(TreeEntity context, AlertZoneTreeNode node)
        { }

        /// <summary>
        /// Посетить узел, связанный с информацией о группе пользователей
        /// </summary>
        /// <param name="context">Контекст посещения (null)</param>
        /// <param name="node">Посещаемый узел</param>
        public override void Visit(TreeEntity context, HWUserGroupTreeNode node)
        { }

        /// <summary>
        /// Посетить узел, связанный с информацией о пользователе
        /// </summary>
        /// <param name="context">Контекст посещения (null)</param>
        /// <param name="node">Посещаемый узел</param>
        public override void Visit(TreeEntity context, HWUserTreeNode node)
        { }

        /// <summary>
        /// Посетить узел, связанный с информацией о привязке БЩУ-С8М
        /// </summary>
        /// <param name="context">Контекст посещения (null)</param>
        /// <param name="node">Посещаемый узел</param>
        public override void Visit(TreeEntity context, Bshes8PartitionTreeNode node)
        { }

        /// <summary>
        /// Посетить узел, связанный с информацией о трасах БЩУ-С8М
        /// </summary>
        /// <param name="context">Контекст посещения (null)</param>
        /// <param name="node">Посещаемый узел</param>
        public override void Visit(TreeEntity context, Bshes8TrailTreeNode node)
        {
            // Trails are added here. Bshes8PartitionTreeNode and the other device, relay, zone and
            // user nodes above have empty bodies and produce nothing in this view.
            AddNewNode(context, node);
        }

        /// <summary>
        /// Посетить узел, связанный с информацией о зоне линейных устройств
        /// </summary>
        /// <param name="context">Контекст посещения (null)</param>
        /// <param name="node">Посещаемый узел</param>
        public override void Visit(TreeEntity context, LineS1TreeNode node)
        {
            // LineS1TreeNode is added the same way as trails: directly under the given context,
            // with no SystemGuid fan-out.
            AddNewNode(context, node);
        }
        #endregion
    }
}
