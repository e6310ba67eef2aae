using System;
using System.Collections.Generic;
using System.Linq;
using Core.tree;

namespace Telvanor.GUI.Common.TreeEnvironment.DragOver
{
    /// <summary>
    /// Контекст проверки переноса: перетаскиваемые объекты и ответ посетителя (Copy),
    /// можно ли бросить их на посещённый узел.
    /// </summary>
    public class DragOverStrategy
    {
        private readonly List<object> _draggedObjects = new List<object>();

        /// <summary>Перенос на посещённый узел разрешён</summary>
        public bool Copy { get; set; }

        public void AddDraggedObject(object draggedObject)
        {
            // Null objects and objects already added are skipped, so each dragged object is
            // counted only once.
            if (draggedObject != null && !_draggedObjects.Contains(draggedObject))
                _draggedObjects.Add(draggedObject);
        }

        /// <summary>Среди перетаскиваемых есть объект типа type (или его потомка)</summary>
        public bool TypeExists(Type type)
        {
            // IsInstanceOfType also matches subclasses, so asking for a base node type finds any
            // derived node.
            return _draggedObjects.Any(type.IsInstanceOfType);
        }

        public IEnumerable<CustomTreeNode> GetDragedNodes()
        {
            // ToList takes a snapshot, so later AddDraggedObject calls do not change a sequence
            // already returned.
            return _draggedObjects.OfType<CustomTreeNode>().ToList();
        }

        /// <summary>Перетаскиваемые объекты типа T</summary>
        public IEnumerable<T> GetSpecificTypeEnumeration<T>()
        {
            return _draggedObjects.OfType<T>().ToList();
        }

        /// <summary>Хотя бы один перетаскиваемый объект типа TElement удовлетворяет условию</summary>
        public bool Satisfies<TContext, TElement>(TContext context, SatisFunctor<TContext, TElement> functor)
        {
            // This returns false when no dragged object is a TElement, and the functor is not
            // called in that case.
            return _draggedObjects.OfType<TElement>().Any(e => functor(context, e));
        }
    }
}
