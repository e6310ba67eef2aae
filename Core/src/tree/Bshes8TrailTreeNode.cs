/*
 * A trail node for BS-Hes-8HW.01. It sends visitors to the overload for its own type and builds
 * its label from key and name. For the programmed check it defers to its owning device node.
 */
using System.Diagnostics;

namespace Core.tree
{
    /// <summary>Класс узла дерева «Шлейф BS-Hes-8HW.01».</summary>
    [DebuggerDisplay(@"'{CustomName}' - ({CustomAddres})")]
    public class Bshes8TrailTreeNode : CustomTrailTreeNode
    {
        #region FS_CustomTreeNode Members

        /// <summary>Вызвать посетителя.</summary>
        /// <typeparam name="T">Тип контекста.</typeparam>
        /// <param name="context">Контекст.</param>
        /// <param name="visitor">Посетитель.</param>
        public override void AcceptVisitor<T>(T context, Utils.IVisitor<T> visitor)
        {
            // Passing this concrete type picks the visitor overload written for trail nodes of
            // this kind.
            visitor.Visit(context, this);
        }
        #endregion

        #region CustomTrailTreeNode Members

        /// <summary>Переименовать узел.</summary>
        /// <param name="name">Имя узла.</param>
        /// <param name="load">Загрузка из файла.</param>
        public override void RenameNode(string name, bool load)
        {
            CustomName = name;

            if (!load)
            {
                // The address becomes the info number unless the node is being loaded from a file,
                // in which case the stored address stays.
                CustomAddres = Info.Number.ToString();
            }

            if (!string.IsNullOrEmpty(name))
            {
                // The label is the key, "# " and the name. A null or empty name leaves just the
                // key.
                Text = string.Format(@"{0}# {1}", CustomKey, name);
            }
            else
            {
                Text = CustomKey;
            }
        }
        #endregion

        /// <summary>Загрузить структуру.</summary>
        /// <returns>Результат операции.</returns>
        public bool Load()
        {
            // This loads nothing and always returns true.
            return true;
        }

        /// <summary>Проверить включение в программируемые.</summary>
        /// <returns>Результат проверки.</returns>
        public override bool DropProgrammed()
        {
            // The base check is not called here. The result is only the parent device's answer,
            // and a parent that is missing or not a DeviceTreeNode gives false.
            DeviceTreeNode deviceNode = ParentNode as DeviceTreeNode;
            if (deviceNode != null)
            {
                return deviceNode.DropProgrammed();
            }

            return false;
        }
    }
}
