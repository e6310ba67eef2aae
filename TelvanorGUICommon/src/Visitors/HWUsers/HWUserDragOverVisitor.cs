namespace Telvanor.GUI.Common.Visitors.HWUsers
{
  #region

  using System.Linq;

  using Core;
  using Core.tree;
  using Engine;
  using TreeEnvironment.DragOver;

  #endregion

  /// <summary>
  /// Визитёр контроля переноса тех. юзеров по дереву.
  /// </summary>
  public class HWUserDragOverVisitor : DragOverVisitor
  {
    #region Public Methods and Operators

    /// <summary>
    /// Обработка тех. юзеров на групп.
    /// </summary>
    /// <param name="context">Контекст состояния Drag&amp;Drop.</param>
    /// <param name="node">Группа тех. юзеров.</param>
    public override void Visit(DragOverStrategy context, HWUserGroupTreeNode node)
    {
      base.Visit(context, node);
      // Replaces whatever Copy base.Visit set: true only if some dragged HW user is in a group
      // other than this one. Other node kinds are ignored, so an empty selection gives false.
      context.Copy = context.GetDragedNodes().OfType<HWUserTreeNode>().Where(h => h.UserInfo.GroupNumber != node.Info.Number).Any();
    }

    /// <summary>
    /// Обработка тех. юзеров на группу системных пользователей.
    /// </summary>
    /// <param name="context">Контекст состояния Drag&amp;Drop.</param>
    /// <param name="node">Группа системных пользователей.</param>
    public override void Visit(DragOverStrategy context, SYSUserGroupTreeNode node)
    {
      base.Visit(context, node);
      context.Copy = context.GetDragedNodes().OfType<HWUserTreeNode>().Any(
        h => 
        {
          if (h.UserInfo.IsSystemUser)
          {
            // A system user numbered 2047 never enables copying here; any other system user does.
            return h.UserInfo.Number != 2047;
          }

          // Non-system users never enable copying onto this group.
          return false;
        });
    }

    /// <summary>
    /// Обработка тех. юзеров на сегмент.
    /// </summary>
    /// <param name="context">Контекст состояния Drag&amp;Drop.</param>
    /// <param name="node">Сегмент.</param>
    public override void Visit(DragOverStrategy context, SegmentTreeNode node)
    {
      base.Visit(context, node);
      // Matches the user's group number against the segment's number.
      context.Copy = context.GetDragedNodes().OfType<HWUserTreeNode>().Where(h => h.UserInfo.GroupNumber != node.Info.Number).Any();
    }

    #endregion
  }
}
