namespace Telvanor.GUI.Common.Visitors.HWUsers.MshsSystem
{
  #region

  using Core;
  using Core.Common.Descriptions;
  using Core.tree;
  using Engine.Controls.Common;
  using Localization;
  using Engine.Utils.TextGenerators;

  #endregion

  /// <summary>
  /// The description visitor.
  /// </summary>
  public sealed class DescriptionVisitor : CommonDescriptionVisitor
  {
    /// <summary>
    /// Describes nodes in the hardware-user view for this system, using named localization keys.
    /// </summary>
    public DescriptionVisitor(int viewMode, Engine.DataController controller)
        : base(viewMode, controller)
    {
    }


    /// <summary>
    /// Обработка юстирующей группы.
    /// </summary>
    /// <param name="context">
    /// Контекст обработки.
    /// </param>
    /// <param name="node">
    /// группа для обработки.
    /// </param>
    public override void Visit(DescriptionContext context, SegmentControlTreeNode node)
    {
      // The segment controller is shown as the align-type group key and its name, with no address.
      context.NodeText = new OnlyKeyDecorator(LocString.KeyToString("ALIGN_TYPE_GROUP"), node.CustomName);
    }
    
    /// <summary>
    /// Обработка группы пользователей.
    /// </summary>
    /// <param name="context">
    /// Контекст обработки.
    /// </param>
    /// <param name="node">
    /// Группа для обработки.
    /// </param>
    public override void Visit(DescriptionContext context, HWUserGroupTreeNode node)
    {
      // The group's address is fixed and comes before its key text.
      context.NodeText = new StaticFirstKeyDecorator(node.CustomAddres, LocString.KeyToString("HW_USER_GROUP_AFTER_KEY"), node.CustomName);
    }

    /// <summary>
    /// Обработка пользователей.
    /// </summary>
    /// <param name="context">
    /// Контекст обработки.
    /// </param>
    /// <param name="node">
    /// Пользователь для обработки.
    /// </param>
    public override void Visit(DescriptionContext context, HWUserTreeNode node)
    {
      context.NodeText = new StaticFirstKeyDecorator(node.CustomAddres, LocString.KeyToString("HW_USER_AFTER_KEY"), node.CustomName);
    }
  }
}
