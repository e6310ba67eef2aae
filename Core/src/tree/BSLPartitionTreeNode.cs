/*
 * A local partition node that finds, among its tree parent's children, the device subnodes
 * assigned to its own partition number. Renaming sets the label and address the same way as the
 * other node types here. Visitors are sent to the overload for this type. The lookup reads sibling
 * nodes rather than this node's own Nodes, so it returns nothing until the node sits under a
 * CustomTreeNode parent.
 */
using System.Collections.Generic;

using Core.DeviceTypes;

namespace Core.tree
{
    /// <summary>Класс локального раздела типа «Раздел ретранслятора».</summary>
    public class BSLPartitionTreeNode : LocalPartitionTreeNode
    {
        #region FS_CustomTreeNode Members

        /// <summary>Вызвать посетителя.</summary>
        /// <typeparam name="T">Тип контекста.</typeparam>
        /// <param name="context">Контекст.</param>
        /// <param name="visitor">Посетитель.</param>
        public override void AcceptVisitor<T>(T context, Utils.IVisitor<T> visitor)
        {
            // Passing this concrete type picks the visitor overload written for this partition
            // class.
            visitor.Visit(context, this);
        }
        #endregion

        #region LocalPartitionTreeNode Members

        /// <summary>Переименовать узел.</summary>
        /// <param name="name">Имя узла.</param>
        /// <param name="load">Загрузка из файла.</param>
        public override void RenameNode(string name, bool load)
        {
            CustomName = name;

            if (!load)
            {
                // The address follows the partition number only when the node is not being loaded
                // from a file.
                CustomAddres = Info.Number.ToString();
            }

            if (!string.IsNullOrEmpty(name))
            {
                Text = string.Format(@"{0}# {1}", CustomKey, name);
            }
            else
            {
                Text = CustomKey;
            }
        }

        /// <summary>Получить список дочерних объектов.</summary>
        /// <returns>Список объектов.</returns>
        public override List<CustomTreeNode> GetChildEntities()
        {
            List<CustomTreeNode> retCollection = new List<CustomTreeNode>();

            // Parent is the tree-view parent. A detached node, or one whose parent is not a
            // CustomTreeNode, gets an empty list rather than an exception.
            CustomTreeNode node = Parent as CustomTreeNode;
            if (node == null)
            {
                return retCollection;
            }

            // Children are matched on LocalPartition. A child with LocalPartition 2 is returned
            // only by the partition whose number is 2.
            int partitionNumber = Info.Number;
            foreach (CustomTreeNode child in node.Nodes)
            {
                // выбираем объекты типа БСЛ-Дочерний
                if (!(child is BSLChildTreeNode) || !(child.Info is DeviceCustomInfo))
                {
                    continue;
                }

                DeviceCustomInfo deviceInfo = child.Info as DeviceCustomInfo;

                if (deviceInfo != null && deviceInfo.LocalPartition == partitionNumber)
                {
                    // Only BSLChildTreeNode siblings with device info reach this point. Other
                    // device types in the same partition are left out.
                    retCollection.Add(child);
                }
            }

            return retCollection;
        }
        #endregion

        #region IProgrammable Members

        /// <summary>Загрузить структуру.</summary>
        /// <returns>Результат операции.</returns>
        public bool Load()
        {
            // Nothing is loaded here, and the result is always true.
            return true;
        }
        #endregion
    }
}
