/*
 * Handles dropping hardware-user nodes onto a user group, a system-user group or a segment in the
 * tree. Each Visit override hands the dragged users to the matching ApplyToGroup overload. The
 * group overloads re-parent each user at once. They ask for confirmation through ShowMoveForm when
 * the user already sits in another group, and then report link changes to the data controller. A
 * drop on a segment works in two steps: ApplyToGroup collects accepted users and their old groups
 * into the shared usersAndGroup list, then DelayedMove creates one new group in the segment and
 * moves them all into it.
 */
namespace Telvanor.GUI.Common.Visitors.HWUsers
{
  #region

  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Windows.Forms;
  using Core;
  using Core.tree;
  using Engine;
  using Localization;
  using TreeEnvironment;
  using TreeEnvironment.DragDrop;
  #endregion

  public class HWUserDragDropVisitor : DragDropVisitor
  {
    #region Fields

    /// <summary>
    /// Pairs of a user accepted for a segment drop and its current group, or null when it had none;
    /// filled by the segment ApplyToGroup, read by DelayedMove and cleared around each segment
    /// Visit.
    /// </summary>
    private readonly List<KeyValuePair<HWUserTreeNode, HWUserGroupTreeNode>> usersAndGroup = new List<KeyValuePair<HWUserTreeNode, HWUserGroupTreeNode>>();

    #endregion

    #region Constructors and Destructors

    /// <summary>
    /// Инициализирует новый экземпляр класса <see cref="HWUserDragDropVisitor"/>.
    /// </summary>
    /// <param name="controller">Контроллер.</param>
    /// <param name="getter">Делегат на получение <see cref="DragDropVisitor"/> для перетаскиваемой ноды.</param>
    /// <param name="Nodes">Дерево нодов.</param>
    public HWUserDragDropVisitor(DataController controller, ActionTreeContainerControl.VisitorGetter getter, NodesList Nodes, Int32 viewMode, NodeDeleter Remover)
      : base(controller, getter, Nodes, viewMode, Remover)
    {
    }

    #endregion

    #region Methods

    /// <summary>
    /// Поиск юзеров группы (для аппретурной группы учитываются еще сегменты).
    /// </summary>
    /// <param name="node">Нода тех.юзера.</param>
    /// <param name="group">Группа тех.юзера.</param>
    /// <param name="siblingSegment">Сегмент указанный группы.</param>
    /// <returns>Принадлежность юзера к группе.</returns>
    private Boolean IsUserGroup(CustomTreeNode node, out HWUserGroupTreeNode group, SegmentTreeNode siblingSegment)
    {
      // Without an explicit segment, the user's own segment is found through the data controller's
      // node lookup.
      TreeNode segmentNode = siblingSegment ?? this.dataController.GetNode(this, node.Guid).Segment;

      // Only direct children of the segment that are hardware-user groups are searched, and users
      // are matched by Guid, not by reference.
      foreach (TreeNode treeNode in segmentNode.Nodes)
      {
        TreeNode child = treeNode;

        if (child is HWUserGroupTreeNode)
        {
          group = (HWUserGroupTreeNode)child;

          foreach (CustomTreeNode childUsers in group.Nodes)
          {
            Boolean isEqual = childUsers.Guid == node.Guid;
            if (isEqual)
            {
              return true;
            }
          }
        }
      }

      group = null;
      return false;
    }

    /// <summary>
    /// Поиск группы системных пользователей, содержащей тех.юзера.
    /// </summary>
    /// <param name="node">Нода тех.юзера.</param>
    /// <param name="group">Группа системных пользователей.</param>
    /// <param name="system">Система для поиска.</param>
    /// <returns>Принадлежность юзера к группе.</returns>
    private Boolean IsUserGroup(CustomTreeNode node, out SYSUserGroupTreeNode group, SystemTreeNode system)
    {
      // When no system is given, the search uses the system the user node itself belongs to.
      TreeNode systemNode = system ?? node.System;

      foreach (SYSUserGroupTreeNode sysGroup in systemNode.Nodes.OfType<SYSUserGroupTreeNode>())
      {
        group = sysGroup;

        foreach (HWUserTreeNode childUsers in group.Nodes.OfType<HWUserTreeNode>())
        {
          Boolean isEqual = childUsers.Guid == node.Guid;
          if (isEqual)
          {
            return true;
          }
        }
      }

      group = null;
      return false;
    }

    /// <summary>
    /// Обработка тех.юзеров для сегмента.
    /// </summary>
    /// <param name="users"><see cref="IEnumerable{T}"/> тех.юзеров.</param>
    /// <param name="newSegment">Сегмент обрабатываемой группы.</param>
    /// <param name="entity">Сущность в дереве.</param>
    private void ApplyToGroup(IEnumerable<HWUserTreeNode> users, SegmentTreeNode newSegment, TreeEntity entity)
    {
      foreach (HWUserTreeNode item in users)
      {
        // Users numbered 0 or 2047 are left out of a segment drop and never reach usersAndGroup.
        if (item.Info.Number == 0)
        {
          continue;
        }

        if (item.Info.Number == 2047)
        {
          continue;
        }

        HWUserGroupTreeNode group;
        // Short-circuit: a user in no group of the segment is accepted without a prompt, with a
        // null group; ShowMoveForm is shown only for users already grouped there.
        if (!this.IsUserGroup(item, out group, newSegment) || ShowMoveForm(LocString.KeyToString("USER_MANAGE_DND_HW"), item, 105, group, LocString.KeyToString("USER_MANAGE_DND_SEGMENT")))
        {
          this.usersAndGroup.Add(new KeyValuePair<HWUserTreeNode, HWUserGroupTreeNode>(item, group));
        }
      }
    }

    private void DelayedMove(IEnumerable<KeyValuePair<HWUserTreeNode, HWUserGroupTreeNode>> groups, SegmentTreeNode newSegment)
    {
      List<HWUserGroupTreeNode> updateModel = new List<HWUserGroupTreeNode>();
      // The pairs are copied because the caller clears usersAndGroup in its finally block, while
      // the AddNode callback still reads them.
      List<KeyValuePair<HWUserTreeNode, HWUserGroupTreeNode>> pairs = groups.ToList();
      // AddNode creates one new group under the segment; the callback receives it and moves every
      // collected user into it.
      this.dataController.AddNode(
        this,
        newSegment.Guid,
        string.Empty,
        SegmentForm.BSHES8HWUserGroupKey,
        item =>
        {
          HWUserGroupTreeNode newGroup = (HWUserGroupTreeNode)item;
          updateModel.Add(newGroup);
          foreach (KeyValuePair<HWUserTreeNode, HWUserGroupTreeNode> pair in pairs)
          {
            HWUserTreeNode user = pair.Key;
            // Users that had no group skip the removal and the link-change notice for an old
            // group.
            if (pair.Value != null)
            {
              pair.Value.Nodes.Remove(user);
              this.dataController.NodeLinksChange(this, pair.Value.Guid, null);
            }

            newGroup.Nodes.Add(user);
            user.ParentNode = newGroup;
            user.ParentGuid = newGroup.Guid;
            // The stored group number is synced so drag-over checks and later drops compare
            // against the new group.
            user.UserInfo.GroupNumber = newGroup.Info.Number;
            user.DropProgrammed();
          }

          // After all users are moved, the new group's links are reported once with the Guids of
          // every moved user.
          this.dataController.NodeLinksChange(this, newGroup.Guid, pairs.Select(p => p.Key.Guid));
          return true;
        });

      try
      {
        // Only groups the callback actually received are invalidated; an exception here is logged
        // and swallowed so the move itself stands.
        this.dataController.InvalidateNode(this, updateModel.Select(g => g.Guid));
      }
      catch (Exception ex)
      {
        ApplicationManager.Instance.GetLogger().Error("HWUserDragDropNodeVisitor: ошибка обновления модели", ex);
      }
    }

    /// <summary>
    /// Обработка тех.юзеров для группы системных пользователей.
    /// </summary>
    /// <param name="users"><see cref="IEnumerable{T}"/> тех.юзеров.</param>
    /// <param name="group">Обрабатываемая группа.</param>
    /// <param name="entity">Сущность в дереве.</param>
    private void ApplyToGroup(IEnumerable<HWUserTreeNode> users, SYSUserGroupTreeNode group, TreeEntity entity)
    {
      foreach (HWUserTreeNode item in users)
      {
        if (item.Info.Number == 2047)
        {
          continue;
        }

        // The capacity check covers the whole dropped set, not just this user. On failure the loop
        // returns early, so users already moved stay moved and the final link notice at 226 is
        // skipped.
        if (!this.CheckUsersCount(users, group.Info))
        {
          Core.MessageBox.Show(string.Format(LocString.KeyToString("SINHRO_IMPOSSIBLE_ADD_OBJECTS"), LocString.KeyToString("SYSUserGroup_BASE_TEXT"), (group.Info).Number), LocString.KeyToString("MARK_TIMER_WARNING"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
          return;
        }

        SYSUserGroupTreeNode oldGroup;
        // The search runs in the user's own system, and IsUserGroup leaves oldGroup null when the
        // user is in no system group.
        if (this.IsUserGroup(item, out oldGroup, null))
        {
          // A drop back onto the user's current group leaves that user untouched.
          if (group.Info.Number == item.UserInfo.GroupNumber)
          {
            continue;
          }

          if (!ShowMoveForm(LocString.KeyToString("USER_MANAGE_DND_HW"), item, 105, oldGroup, group))
          {
            continue;
          }

          oldGroup.Nodes.Remove(item);
        }

        group.Nodes.Add(item);
        item.ParentNode = group;
        item.ParentGuid = group.Guid;
        item.UserInfo.GroupNumber = group.Info.Number;
        item.DropProgrammed();

        // The old group's links are refreshed only when the user actually left a group.
        if (oldGroup != null)
        {
          this.dataController.NodeLinksChange(this, oldGroup.Guid, null);
        }
      }

      // The target's links are reported with the Guids of all dropped users, including skipped
      // ones.
      this.dataController.NodeLinksChange(this, group.Guid, users.Select(u => u.Guid));
    }

    /// <summary>
    /// Проверка возможности добавления тех.юзеров в систему.
    /// </summary>
    /// <param name="users"><see cref="IEnumerable{T}"/> тех.юзеров.</param>
    /// <param name="info">Информация системы-приемника.</param>
    /// <returns>Возможность установки.</returns>
    private Boolean CheckUsersCount(IEnumerable<HWUserTreeNode> users, BaseCustomInfo info)
    {
      // An empty set never exceeds capacity.
      if (!users.Any())
      {
        return true;
      }

      // The counter is chosen by the runtime info type of the first user, so the check assumes all
      // dropped users share that type.
      Type type = ((HWUserTreeNode)users.First()).Info.GetType();
      IModelCounter counter = this.dataController.GetCounter(info.OwnerGUID, type);
      if (counter == null)
      {
        return true;
      }

      List<Guid> nowUsers = users.Select(u => u.Guid).ToList();
      Int32 canAdd = counter.GetCanAddCount2(type, info.OwnerGUID, nowUsers);
      // Example: three dropped users and GetCanAddCount2 returning 2 gives 2 < 3, so the drop is
      // refused.
      if (canAdd < users.Count())
      {
        return false;
      }

      return true;
    }

    /// <summary>
    /// Обработка тех.юзеров для группы.
    /// </summary>
    /// <param name="users"><see cref="IEnumerable{T}"/> тех.юзеров.</param>
    /// <param name="group">Обрабатываемая группа.</param>
    /// <param name="entity">Сущность в дереве.</param>
    private void ApplyToGroup(IEnumerable<HWUserTreeNode> users, HWUserGroupTreeNode group, TreeEntity entity)
    {
      foreach (HWUserTreeNode item in users)
      {
        HWUserGroupTreeNode oldGroup;

        if (item.Info.Number == 0)
        {
          continue;
        }

        // Here the capacity check runs only for users already in some group; users outside any
        // group are added without a check.
        if (this.IsUserGroup(item, out oldGroup, null))
        {
          if (group.Info.Number == item.UserInfo.GroupNumber)
          {
            continue;
          }

          if (!this.CheckUsersCount(users, group.Info))
          {
            // Unlike the system-group message, the object-kind argument is an empty string here.
            Core.MessageBox.Show(string.Format(LocString.KeyToString("SINHRO_IMPOSSIBLE_ADD_OBJECTS"), string.Empty, (group.Info).Number), LocString.KeyToString("MARK_TIMER_WARNING"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return;
          }

          if (!ShowMoveForm(LocString.KeyToString("USER_MANAGE_DND_HW"), item, 105, oldGroup, group))
          {
            continue;
          }

          oldGroup.Nodes.Remove(item);
        }

        group.Nodes.Add(item);
        item.ParentNode = group;
        item.ParentGuid = group.Guid;
        item.UserInfo.GroupNumber = group.Info.Number;
        item.DropProgrammed();

        if (oldGroup != null)
        {
          this.dataController.NodeLinksChange(this, oldGroup.Guid, null);
        }
      }

      this.dataController.NodeLinksChange(this, group.Guid, users.Select(u => u.Guid));
    }

    #region Overrides of DragDropVisitor

    /// <summary>
    /// Обработка тех. юзеров на группу.
    /// </summary>
    /// <param name="context">Контекст состояния Drag&amp;Drop.</param>
    /// <param name="node">Группа тех. юзеров.</param>
    public override void Visit(DragDropStrategy context, HWUserGroupTreeNode node)
    {
      base.Visit(context, node);
      // The generic target type picks the HWUserGroupTreeNode overload of ApplyToGroup for the
      // dragged HWUserTreeNode items.
      context.ProcessDelegate<HWUserTreeNode, HWUserGroupTreeNode>(typeof(HWUserTreeNode), this.ApplyToGroup, n => false);
    }

    /// <summary>
    /// Обработка тех. юзеров на группу системных пользователей.
    /// </summary>
    /// <param name="context">Контекст состояния Drag&amp;Drop.</param>
    /// <param name="node">Группа системных пользователей.</param>
    public override void Visit(DragDropStrategy context, SYSUserGroupTreeNode node)
    {
      base.Visit(context, node);
      // Same dispatch, selecting the SYSUserGroupTreeNode overload.
      context.ProcessDelegate<HWUserTreeNode, SYSUserGroupTreeNode>(typeof(HWUserTreeNode), this.ApplyToGroup, n => false);
    }

    /// <summary>
    /// Обработка тех. юзеров на сегмент.
    /// </summary>
    /// <param name="context">Контекст состояния Drag&amp;Drop.</param>
    /// <param name="node">Сегмент.</param>
    public override void Visit(DragDropStrategy context, SegmentTreeNode node)
    {
      base.Visit(context, node);
      this.usersAndGroup.Clear();

      try
      {
        context.ProcessDelegate<HWUserTreeNode, SegmentTreeNode>(typeof(HWUserTreeNode), this.ApplyToGroup, n => false);
        // DelayedMove runs only if at least one user was accepted, so no empty group is created.
        if (this.usersAndGroup.Count > 0)
        {
          this.DelayedMove(this.usersAndGroup, node);
        }
      }
      finally
      {
        this.usersAndGroup.Clear();
      }
    }

    #endregion

    #endregion
  }
}
