using Core.tree;

using System;
using System.Collections.Generic;
using System.Drawing.Design;
using System.ComponentModel;

using Localization.Attributes;
using Core.Attributes;
using System.Xml.Serialization;

namespace Core
{
    /// <summary>
    /// Базовый класс информации об объекте (сборка, мастера, обычного)
    /// </summary>
    [Serializable]
    public class BaseLinkedInfo : BaseCustomInfo, ILinkedInfo
    {
        /// <summary>
        /// Объекты, работу которых задает текущий (связи "вниз"); сохраняются вместе с информацией
        /// </summary>
        public List<Guid> childLinkedEntities;

        /// <summary>
        /// Объекты, задающие работу текущему (связи "вверх"); сохраняются вместе с информацией
        /// </summary>
        public List<Guid> ownerLinkedEntities;

        protected BaseLinkedInfo()
        {
            childLinkedEntities = new List<Guid>();
            ownerLinkedEntities = new List<Guid>();
        }

        /// <summary>
        /// Копия со своими списками связей: связи копии не меняют связей исходного объекта
        /// </summary>
        public override object Clone()
        {
            BaseLinkedInfo clone = (BaseLinkedInfo)base.Clone();
            clone.childLinkedEntities = new List<Guid>(childLinkedEntities);
            clone.ownerLinkedEntities = new List<Guid>(ownerLinkedEntities);
            return clone;
        }

        /// <summary>
        /// Возвращает объекты, которые связаны с текущим окружением
        /// </summary>
        public List<Guid> GetChildEntities()
        {
            return childLinkedEntities;
        }

        /// <summary>
        /// Возвращает состав группы, объекты которой связаны 
        /// с текущим окружением ссылкой "задают работу"
        /// </summary>
        public List<Guid> GetOwnerEntities()
        {
            return ownerLinkedEntities;
        }

        #region ILinkedInfo Members

        /// <summary>
        /// Проверяет пренадлежит ли переданное окружение 
        /// группе, объекты которой задают работу объекту
        /// (Например "Реле имеют объекты групп")
        /// </summary>
        public bool ContainChildLink(Guid guid)
        {
            return childLinkedEntities.Contains(guid);
        }

        /// <summary>
        /// Проверяет, принадлежит  ли переданное окружение 
        /// группе, задающих работу 
        /// ("реле имеют объекты-потребители")
        /// </summary>
        public bool ContainOwnerLink(Guid guid)
        {
            return ownerLinkedEntities.Contains(guid);
        }

        ///<summary>
        ///Добавить дочернюю связь
        ///</summary>
        public virtual void AddChildLink(CustomTreeNode ownerNode, CustomTreeNode childNode)
        {
            DropProgrammed();

            if (!childLinkedEntities.Contains(childNode.Guid))
                childLinkedEntities.Add(childNode.Guid);

            var childInfo = childNode.Info as BaseLinkedInfo;
            childInfo?.AddOwnerLink(ownerNode);
        }

        /// <summary>
        /// Добавить владельца
        /// </summary>
        public virtual void AddOwnerLink(CustomTreeNode ownerNode)
        {
            if (!ownerLinkedEntities.Contains(ownerNode.Guid))
                ownerLinkedEntities.Add(ownerNode.Guid);
        }

        public virtual void RemoveChildLink(CustomTreeNode ownerNode, CustomTreeNode childNode)
        {
            if (childNode == null)
                throw new ArgumentNullException(nameof(childNode));

            DropProgrammed();

            childLinkedEntities.Remove(childNode.Guid);
            var childInfo = childNode.Info as BaseLinkedInfo;
            childInfo?.RemoveOwnerLink(ownerNode);

            if (childLinkedEntities.Count == 0)
                LastChildRemoved();
        }
        #region Property grid visible properties
        [CategoryLoc("@+Отладка")]
        [Editor(typeof(System.ComponentModel.Design.CollectionEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(LinkedListConverter))]
        [XmlIgnore]
        [DisplayNameLoc("@+BaseLinkedInfoID1024")]
        [PropertyOrder(122)]
        public List<Guid> PropertyGrid_VisualRelatedDown
        {
            get { return childLinkedEntities; }
        }

        [CategoryLoc("@+Отладка")]
        [Editor(typeof(System.ComponentModel.Design.CollectionEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(LinkedListConverter))]
        [XmlIgnore]
        [DisplayNameLoc("@+BaseLinkedInfoID1025")]
        [PropertyOrder(121)]
        public List<Guid> PropertyGrid_VisualRelatedUp
        {
            get { return ownerLinkedEntities; }
        }
        #endregion

        /// <summary>
        /// Последнее дочернее окружение было удалено
        /// </summary>
        protected virtual void LastChildRemoved()
        {

        }

        /// <summary>
        /// Удалить владельца
        /// </summary>
        public void RemoveOwnerLink(CustomTreeNode ownerNode)
        {
            ownerLinkedEntities.Remove(ownerNode.Guid);
        }

        /// <summary>
        /// Удалить владельца по Guid
        /// </summary>
        public void RemoveOwnerLink(Guid ownerNodeGuid)
        {
            ownerLinkedEntities.Remove(ownerNodeGuid);
        }
        #endregion

        #region IRealtdInfo Members

        public override IEnumerable<Guid> GetRelatedElementsDown()
        {
            return GetChildEntities();
        }

        public override IEnumerable<Guid> GetRelatedElementsUp()
        {
            return GetOwnerEntities();
        }

        #endregion
    }
}
