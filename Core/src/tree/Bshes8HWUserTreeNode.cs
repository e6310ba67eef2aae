namespace Core.tree
{
    /// <summary>Класс узла дерева «Пользователь BS-Hes-8HW.01».</summary>
    /// <remarks>
    /// Номер пользователя (0-31) уникален в пределах сегмента (см. Bshes8HWUserGroupTreeNode);
    /// код пользователя записывается в контроллер сегмента, поэтому изменение пользователя
    /// сбрасывает признак «запрограммировано» у контроллера (см. HWUserTreeNode.DropProgrammed).
    /// </remarks>
    public class Bshes8HWUserTreeNode : HWUserTreeNode
    {
        #region FS_CustomTreeNode Members

        /// <summary>Вызвать посетителя.</summary>
        /// <typeparam name="T">Тип контекста.</typeparam>
        /// <param name="context">Контекст.</param>
        /// <param name="visitor">Посетитель.</param>
        public override void AcceptVisitor<T>(T context, Utils.IVisitor<T> visitor)
        {
            // The cast makes overload resolution choose the HWUserTreeNode Visit, so visitors
            // handle this node as a plain hardware user.
            visitor.Visit(context, (HWUserTreeNode)this);
        }
        #endregion
    }
}
