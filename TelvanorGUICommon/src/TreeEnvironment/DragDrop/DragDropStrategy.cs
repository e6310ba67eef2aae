using System;
using System.Collections.Generic;
using System.Linq;
using Core.tree;

namespace Telvanor.GUI.Common.TreeEnvironment.DragDrop
{
    /// <summary>
    /// Контекст переноса мышью: узел, на который бросили, его элемент в дереве формы
    /// и перетаскиваемые объекты. Посетители переноса обрабатывают объекты по типам.
    /// </summary>
    public class DragDropStrategy
    {
        private readonly CustomTreeNode _target;
        private readonly TreeEntity _targetEntity;
        private readonly List<object> _draggedObjects = new List<object>();

        public DragDropStrategy(CustomTreeNode target, TreeEntity targetEntity)
        {
            _target = target;
            _targetEntity = targetEntity;
        }

        /// <summary>Число перетаскиваемых объектов</summary>
        public int DragCount
        {
            get { return _draggedObjects.Count; }
        }

        public void AddDraggedObject(object draggedObject)
        {
            // Null is ignored and each object is kept once, so adding the same item twice does not
            // raise DragCount.
            if (draggedObject != null && !_draggedObjects.Contains(draggedObject))
                _draggedObjects.Add(draggedObject);
        }

        /// <summary>Элемент дерева формы, на который бросили</summary>
        public TreeEntity GetTargetEntity()
        {
            return _targetEntity;
        }

        public IEnumerable<object> GetObjects()
        {
            // Returns a copy, so the caller can call RemoveIf while looping over the result
            // without breaking the enumeration.
            return _draggedObjects.ToList();
        }

        /// <summary>Перетаскиваемые объекты типа T</summary>
        public IEnumerable<T> GetSpecificTypeEnumeration<T>()
        {
            return _draggedObjects.OfType<T>().ToList();
        }

        /// <summary>Убирает из переноса узлы, для которых стратегия вернула true</summary>
        public void RemoveIf(Strategy strategy)
        {
            // Only tree nodes are tested; other dragged objects always stay.
            _draggedObjects.RemoveAll(o => o is CustomTreeNode && strategy((CustomTreeNode)o));
        }

        /// <summary>
        /// Передаёт обработчику перетаскиваемые узлы типа type (и его потомков), кроме тех,
        /// для которых стратегия вернула true; узел-приёмник должен быть типа T2.
        /// </summary>
        public void ProcessDelegate<T1, T2>(Type type, DragDropProcess<T1, T2> process, Strategy strategy)
        {
            ProcessDelegate(type, process, new List<Type>(), strategy);
        }

        /// <summary>
        /// То же, но узлы, чей тип в списке exceptTypes, не передаются.
        /// </summary>
        public void ProcessDelegate<T1, T2>(Type type, DragDropProcess<T1, T2> process, List<Type> exceptTypes, Strategy strategy)
        {
            // Also returns when the target is null, since null is never T2.
            if (!(_target is T2))
                return;

            var selected = new List<T1>();
            foreach (var draggedObject in _draggedObjects)
            {
                // IsInstanceOfType also takes subclasses of type, but exceptTypes is matched
                // against the exact runtime type only, so a subclass of an excluded type still
                // gets through.
                if (!type.IsInstanceOfType(draggedObject) || !(draggedObject is T1))
                    continue;
                if (exceptTypes.Contains(draggedObject.GetType()))
                    continue;
                var node = draggedObject as CustomTreeNode;
                // A null strategy filters nothing out.
                if (node != null && strategy != null && strategy(node))
                    continue;
                selected.Add((T1)draggedObject);
            }

            // process is never called with an empty list.
            if (selected.Count > 0)
                process(selected, (T2)(object)_target, _targetEntity);
        }
    }
}
