using System;
using System.Linq;
using System.Collections.Generic;
using Telvanor.GUI.Common.TreeEnvironment;
using Telvanor.GUI.Common.TreeEnvironment.DragDrop;
using Core;
using Core.tree;
using Engine;

namespace Telvanor.GUI.Common.Visitors.PropertiesForm
{
    /// <summary>
    /// Класс, реализующий поведения при попытке бросить элемент
    /// в разных узлах.
    /// </summary>
    class PropertiesFormsDragDropVisitor : DragDropVisitor
    {
        #region Вспомогательные методы

        /// <summary>
        /// A key passes only when its type's direct base class is listed by the counter. The check
        /// uses BaseType, so a type derived two levels below a listed class is rejected. If there
        /// is no counter for this node and type, the result is false. This is kept identical to the
        /// copy in PropertiesFormsDragOverVisitor, so that a drop the drag-over result allows also
        /// adds something.
        /// </summary>
        private static Boolean IsBuildableType(String key, CustomTreeNode node)
        {
            // 1. Получить тип по ключу
            Type type = DevFactory.Instance.GetCustomInfoTypeByKey(key);
            // 2. Получить счетчик по типу узла и типу приложения
            IModelCounter counter = ApplicationManager.Instance
                .GetDataController().GetCounter(node.Guid, type);
            // 3. Если его нет, то выйти
            if (counter == null) return false;
            // 4. Переложить проверку на счетчик
            return counter.GetAddedTypes().Contains(type.BaseType);
        }

        /// <summary>
        /// Each key is judged on its own, and every buildable one is added; there is no stop after
        /// the first match. A key's check runs after the AddNodes calls for earlier keys, so it
        /// sees whatever state those calls left behind.
        /// </summary>
        private void TryAddNode(IEnumerable<String> path, CustomTreeNode node)
        {
            foreach (String key in path)
                if (IsBuildableType(key, node))
                {
                    // One item is added per accepted key, so a drop carrying three buildable keys
                    // adds three items. The visitor itself is passed as the first argument.
                    dataController.AddNodes(this, node.Guid, String.Empty, key, 1);
                }
        }
        #endregion

        #region Члены класс Telvanor.GUI.Common.TreeEnvironment.DragDrop.DragDropVisitor

        /// <summary>
        /// Допустимость бросить в корневом копмоненте
        /// </summary>
        /// <param name="receiver">Вызвавший стратегию объект</param>
        /// <param name="node">Целевой модельный узел дерева</param>
        public override void Visit(DragDropStrategy receiver, RootTreeNode node)
        {
            // Every override below does the same thing for its own node type. The set of
            // overridden types matches PropertiesFormsDragOverVisitor. A type missing from both,
            // such as StreletcRouterTreeNode, falls back to the base DragDropVisitor behaviour.
            TryAddNode(receiver.GetSpecificTypeEnumeration<String>(), node);
        }

        /// <summary>
        /// Допустимость бросить в модельном объекте (System)
        /// </summary>
        /// <param name="receiver">Вызвавший стратегию объект</param>
        /// <param name="node">Целевой модельный узел дерева</param>
        public override void Visit(DragDropStrategy receiver, SystemTreeNode node)
        {
            TryAddNode(receiver.GetSpecificTypeEnumeration<String>(), node);
        }
        
        /// <summary>
        /// Допустимость бросить в обертке модельного объекта (SegmentTreeNode)
        /// </summary>
        /// <param name="receiver">Вызвавший стратегию объект</param>
        /// <param name="node">Целевой модельный узел дерева</param>
        public override void Visit(DragDropStrategy receiver, SegmentTreeNode node)
        {
            TryAddNode(receiver.GetSpecificTypeEnumeration<String>(), node);
        }

        /// <summary>
        /// Допустимость бросить в проекции модельного объекта (SegmentControlTreeNode)
        /// </summary>
        /// <param name="receiver">Вызвавший стратегию объект</param>
        /// <param name="node">Целевой модельный узел дерева</param>
        public override void Visit(DragDropStrategy receiver, SegmentControlTreeNode node)
        {
            TryAddNode(receiver.GetSpecificTypeEnumeration<String>(), node);
        }

        /// <summary>
        /// Допустимость бросить в проекции модельного объекта (SegmentDevTreeNode)
        /// </summary>
        /// <param name="receiver">Вызвавший стратегию объект</param>
        /// <param name="node">Целевой модельный узел дерева</param>
        public override void Visit(DragDropStrategy receiver, SegmentDevTreeNode node)
        {
            TryAddNode(receiver.GetSpecificTypeEnumeration<String>(), node);
        }

        /// <summary>
        /// Допустимость бросить в модельном объекте (StreletcExpanderTreeNode)
        /// </summary>
        /// <param name="receiver">Вызвавший стратегию объект</param>
        /// <param name="node">Целевой модельный узел дерева</param>
        public override void Visit(DragDropStrategy receiver, StreletcExpanderTreeNode node)
        {
            TryAddNode(receiver.GetSpecificTypeEnumeration<String>(), node);
        }

        /// <summary>
        /// Допустимость бросить в модельном объекте (StreletcSensorTreeNode)
        /// </summary>
        /// <param name="receiver">Вызвавший стратегию объект</param>
        /// <param name="node">Целевой модельный узел дерева</param>
        public override void Visit(DragDropStrategy receiver, StreletcSensorTreeNode node)
        {
            TryAddNode(receiver.GetSpecificTypeEnumeration<String>(), node);
        }

        /// <summary>
        /// Допустимость бросить в модельном объекте (StreletcPartitionTreeNode)
        /// </summary>
        /// <param name="receiver">Вызвавший стратегию объект</param>
        /// <param name="node">Целевой модельный узел дерева</param>
        public override void Visit(DragDropStrategy receiver, StreletcPartitionTreeNode node)
        {
            TryAddNode(receiver.GetSpecificTypeEnumeration<String>(), node);
        }

        /// <summary>
        /// Допустимость бросить в модельном объекте (LonPartitionTreeNode)
        /// </summary>
        /// <param name="receiver">Вызвавший стратегию объект</param>
        /// <param name="node">Целевой модельный узел дерева</param>
        public override void Visit(DragDropStrategy receiver, LonPartitionTreeNode node)
        {
            TryAddNode(receiver.GetSpecificTypeEnumeration<String>(), node);
        }

        /// <summary>
        /// Допустимость бросить в модельном объекте (RelayOutputNode)
        /// </summary>
        /// <param name="receiver">Вызвавший стратегию объект</param>
        /// <param name="node">Целевой модельный узел дерева</param>
        public override void Visit(DragDropStrategy receiver, RelayOutputNode node)
        {
            TryAddNode(receiver.GetSpecificTypeEnumeration<String>(), node);
        }

        /// <summary>
        /// Допустимость бросить в модельном объекте (LonPartitionGroupTreeNode)
        /// </summary>
        /// <param name="receiver">Вызвавший стратегию объект</param>
        /// <param name="node">Целевой модельный узел дерева</param>
        public override void Visit(DragDropStrategy receiver, LonPartitionGroupTreeNode node)
        {
            TryAddNode(receiver.GetSpecificTypeEnumeration<String>(), node);
        }

        /// <summary>
        /// Допустимость бросить в модельном объекте (RelayGroupTreeNode)
        /// </summary>
        /// <param name="receiver">Вызвавший стратегию объект</param>
        /// <param name="node">Целевой модельный узел дерева</param>
        public override void Visit(DragDropStrategy receiver, RelayGroupTreeNode node)
        {
            TryAddNode(receiver.GetSpecificTypeEnumeration<String>(), node);
        }

        #endregion
    }
}
