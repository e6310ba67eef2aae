using System;
using System.Collections.Generic;
using Telvanor.GUI.Common.TreeEnvironment.DragOver;
using Core.tree;
using Core;
using System.Linq;
using Engine;

namespace Telvanor.GUI.Common.Visitors.PropertiesForm
{
    /// <summary>
    /// Decides during a drag whether a drop on the target node is allowed, by setting
    /// receiver.Copy. The rules and the list of node types mirror PropertiesFormsDragDropVisitor,
    /// which adds the items on drop. The two must change together, or the drag-over result could
    /// promise a drop that then adds nothing. The per-key check compares the counter's types with
    /// type.BaseType, not with the type itself. The check over a set of keys uses |= rather than
    /// ||, so every key is looked up even after one has succeeded. An empty key list yields false.
    /// </summary>
    internal class PropertiesFormsDragOverVisitor : DragOverVisitor
    {
        /// <summary>
        /// Можно ли создать устройства данного типа
        /// </summary>
        /// <param name="key">Сформированный ключ типа</param>
        /// <param name="node">Целевой узел дерева</param>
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
        /// Можно ли создать хотя бы одно устройство из набора типов
        /// </summary>
        /// <param name="path">Набор ключей</param>
        /// <param name="node">Целевой узел дерева</param>
        private static Boolean IsBuildableType(IEnumerable<String> path, CustomTreeNode node)
        {
            // 1. Установить начальные условия
            Boolean result = false;
            // 2. Перебрать все ключи
            foreach (String key in path)
                // 3. Попытаться создать устройства по данному ключу
                result |= IsBuildableType(key, node);
            // 4. Вернуть результат
            return result;
        }  
        #region Члены класс Telvanor.GUI.Common.TreeEnvironment.DragOver.DragOverVisitor

        /// <summary>
        /// Допустимость перетаскивания в корневом копмоненте
        /// </summary>
        /// <param name="receiver">Вызвавший стратегию объект</param>
        /// <param name="node">Целевой модельный узел дерева</param>
        public override void Visit(DragOverStrategy receiver, RootTreeNode node)
        {
            // Copy is assigned on every visit, whether true or false, so a previous target's
            // result never carries over.
            receiver.Copy = IsBuildableType(receiver.GetSpecificTypeEnumeration<String>(), node);
        }

        /// <summary>
        /// Допустимость перетаскивания в модельном объекте (System)
        /// </summary>
        /// <param name="receiver">Вызвавший стратегию объект</param>
        /// <param name="node">Целевой модельный узел дерева</param>
        public override void Visit(DragOverStrategy receiver, SystemTreeNode node)
        {
            // A system accepts the drop when at least one key is buildable under it. The drop
            // visitor then adds only the buildable keys, not all of them.
            receiver.Copy = IsBuildableType(receiver.GetSpecificTypeEnumeration<String>(), node);
        }
        

        /// <summary>
        /// Допустимость перетаскивания в обертке модельного объекта (SegmentTreeNode)
        /// </summary>
        /// <param name="receiver">Вызвавший стратегию объект</param>
        /// <param name="node">Целевой модельный узел дерева</param>
        public override void Visit(DragOverStrategy receiver, SegmentTreeNode node)
        {
            receiver.Copy = IsBuildableType(receiver.GetSpecificTypeEnumeration<String>(), node);
        }
        

        /// <summary>
        /// Допустимость перетаскивания в проекции модельного объекта (SegmentControlTreeNode)
        /// </summary>
        /// <param name="receiver">Вызвавший стратегию объект</param>
        /// <param name="node">Целевой модельный узел дерева</param>
        public override void Visit(DragOverStrategy receiver, SegmentControlTreeNode node)
        {
            receiver.Copy = IsBuildableType(receiver.GetSpecificTypeEnumeration<String>(), node);
        }

        /// <summary>
        /// Допустимость перетаскивания в проекции модельного объекта (SegmentDevTreeNode)
        /// </summary>
        /// <param name="receiver">Вызвавший стратегию объект</param>
        /// <param name="node">Целевой модельный узел дерева</param>
        public override void Visit(DragOverStrategy receiver, SegmentDevTreeNode node)
        {
            receiver.Copy = IsBuildableType(receiver.GetSpecificTypeEnumeration<String>(), node);
        }

        /// <summary>
        /// Допустимость перетаскивания в модельном объекте (StreletcExpanderTreeNode)
        /// </summary>
        /// <param name="receiver">Вызвавший стратегию объект</param>
        /// <param name="node">Целевой модельный узел дерева</param>
        public override void Visit(DragOverStrategy receiver, StreletcExpanderTreeNode node)
        {
            // Streletc expanders, sensors and partitions accept drops here. Routers have no
            // override and get the base DragOverVisitor result.
            receiver.Copy = IsBuildableType(receiver.GetSpecificTypeEnumeration<String>(), node);
        }

        /// <summary>
        /// Допустимость перетаскивания в модельном объекте (StreletcSensorTreeNode)
        /// </summary>
        /// <param name="receiver">Вызвавший стратегию объект</param>
        /// <param name="node">Целевой модельный узел дерева</param>
        public override void Visit(DragOverStrategy receiver, StreletcSensorTreeNode node)
        {
            receiver.Copy = IsBuildableType(receiver.GetSpecificTypeEnumeration<String>(), node);
        }

        /// <summary>
        /// Допустимость перетаскивания в модельном объекте (StreletcPartitionTreeNode)
        /// </summary>
        /// <param name="receiver">Вызвавший стратегию объект</param>
        /// <param name="node">Целевой модельный узел дерева</param>
        public override void Visit(DragOverStrategy receiver, StreletcPartitionTreeNode node)
        {
            receiver.Copy = IsBuildableType(receiver.GetSpecificTypeEnumeration<String>(), node);
        }

        /// <summary>
        /// Допустимость перетаскивания в модельном объекте (LonPartitionTreeNode)
        /// </summary>
        /// <param name="receiver">Вызвавший стратегию объект</param>
        /// <param name="node">Целевой модельный узел дерева</param>
        public override void Visit(DragOverStrategy receiver, LonPartitionTreeNode node)
        {
            receiver.Copy = IsBuildableType(receiver.GetSpecificTypeEnumeration<String>(), node);
        }

        /// <summary>
        /// Допустимость перетаскивания в модельном объекте (RelayOutputNode)
        /// </summary>
        /// <param name="receiver">Вызвавший стратегию объект</param>
        /// <param name="node">Целевой модельный узел дерева</param>
        public override void Visit(DragOverStrategy receiver, RelayOutputNode node)
        {
            receiver.Copy = IsBuildableType(receiver.GetSpecificTypeEnumeration<String>(), node);
        }

        /// <summary>
        /// Допустимость перетаскивания в модельном объекте (LonPartitionGroupTreeNode)
        /// </summary>
        /// <param name="receiver">Вызвавший стратегию объект</param>
        /// <param name="node">Целевой модельный узел дерева</param>
        public override void Visit(DragOverStrategy receiver, LonPartitionGroupTreeNode node)
        {
            receiver.Copy = IsBuildableType(receiver.GetSpecificTypeEnumeration<String>(), node);
        }

        /// <summary>
        /// Допустимость перетаскивания в модельном объекте (RelayGroupTreeNode)
        /// </summary>
        /// <param name="receiver">Вызвавший стратегию объект</param>
        /// <param name="node">Целевой модельный узел дерева</param>
        public override void Visit(DragOverStrategy receiver, RelayGroupTreeNode node)
        {
            receiver.Copy = IsBuildableType(receiver.GetSpecificTypeEnumeration<String>(), node);
        }

        #endregion
    }
}
