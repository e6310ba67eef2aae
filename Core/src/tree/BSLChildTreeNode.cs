/*
 * Represents a device subnode in the tree. It sends visitors to the overload for its own type and
 * rebuilds its label and address when renamed. For the programmed check it defers to its parent
 * node.
 */
using System.Diagnostics;

using Core.tree.Utils;

namespace Core.tree
{
    /// <summary>Класс узла дерева «Ретранслятор».</summary>
    [DebuggerDisplay(@"'{CustomName}' - ({CustomAddres})")]
    public class BSLChildTreeNode : DeviceTreeNode, IProgrammable
    {
        #region FS_CustomTreeNode Members

        /// <summary>Вызвать посетителя.</summary>
        /// <typeparam name="T">Тип контекста.</typeparam>
        /// <param name="context">Контекст.</param>
        /// <param name="visitor">Посетитель.</param>
        public override void AcceptVisitor<T>(T context, IVisitor<T> visitor)
        {
            // Passing this concrete type picks the visitor overload for this class, so a visitor
            // can handle this node apart from other device nodes.
            visitor.Visit(context, this);
        }
        #endregion

        #region IProgrammable Members

        /// <summary>Загрузить структуру.</summary>
        /// <returns>Результат операции.</returns>
        public bool Load()
        {
            return true;
        }
        #endregion

        #region DeviceTreeNode Members

        /// <summary>Переименовать узел.</summary>
        /// <param name="name">Имя узла.</param>
        /// <param name="load">Загрузка из файла.</param>
        public override void RenameNode(string name, bool load)
        {
            CustomName = name;

            // A node loaded from a file keeps its stored address. Otherwise the address becomes
            // the info number as text, so number 3 gives "3".
            if (!load)
            {
                CustomAddres = Info.Number.ToString();
            }

            // A null or empty name shows only the key. Otherwise the label is the key, "# " and
            // the name, so key K and name N give "K# N".
            if (!string.IsNullOrEmpty(name))
            {
                Text = string.Format(@"{0}# {1}", CustomKey, name);
            }
            else
            {
                Text = CustomKey;
            }
        }

        /// <summary>Проверить включение в программируемые.</summary>
        /// <returns>Результат проверки.</returns>
        public override bool DropProgrammed()
        {
            // The base result is discarded. The answer comes only from the parent node, and a node
            // with no parent reports false.
            base.DropProgrammed();

            if (ParentNode != null)
            {
                return ParentNode.DropProgrammed();
            }

            return false;
        }
        #endregion
    }
}
