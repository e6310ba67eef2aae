/*
 * Sets context.NodeText for each tree node type it handles, building display text from the
 * CustomAddres, CustomKey and CustomName of the node and its ancestors, wrapped in text generator
 * decorators. A partition container looks up its first linked child through the controller and
 * picks a text format by that child's concrete type. Several overloads turn Info.Number into a
 * shown number by subtracting a fixed offset. Where a needed parent is missing, some overloads
 * return without setting NodeText, so the context keeps whatever text it already had.
 */
namespace Telvanor.GUI.Common.Visitors.Partitions
{
  /// <summary>
  /// Visitor для получения описания для выбранного узла.
  /// </summary>
  //// Наследуемся от CommonDescriptionVisitor, только для того чтобы быть уверенным что все методы тоже реализованы в нём.
  public sealed class DescriptionVisitor : Engine.Controls.Common.CommonDescriptionVisitor
  {
    /// <summary>
    /// Only forwards to the base; controller, used by the container case to resolve linked
    /// children, is not declared here and comes from the base class.
    /// </summary>
    public DescriptionVisitor(int viewMode, Engine.DataController controller)
        : base(viewMode, controller)
    {
    }

    /// <summary>
    /// Описание для <see cref="SegmentDevTreeNode"/>
    /// </summary>
    public override void Visit(Core.Common.Descriptions.DescriptionContext context, Core.tree.SegmentDevTreeNode node)
    {
      // Segment device nodes get the generic address-first text with no extra context.
      context.NodeText = Engine.Utils.TextGenerators.NodeTextGenerator.FirstAddress(node);
    }

    /// <summary>
    /// Описание для <see cref="LonPartitionTreeNode"/>
    /// </summary>
    public override void Visit(Core.Common.Descriptions.DescriptionContext context, Core.tree.LonPartitionTreeNode node)
    {
      // Получаем детей перегонов
      switch (node.PartitionInfo.PartitionType)
      {
        // Only the first entry of childLinkedEntities decides the format, and the cast assumes
        // container partitions carry BaseLinkedInfo.
        case Core.PartitionTypes.PartitionContainer:
          var childs = ((Core.BaseLinkedInfo)node.PartitionInfo).childLinkedEntities;

          var child = controller.GetNode(this, childs[0]);

          // The child is tested against the types in the order Streletc, Bshes8, BSL, BR3, Start;
          // the first non-null match builds the text and returns, so later branches never run for
          // it.
          Core.tree.StreletcPartitionTreeNode strPartitionNode = child as Core.tree.StreletcPartitionTreeNode;
          Core.tree.Bshes8PartitionTreeNode bshesPartitionNode = child as Core.tree.Bshes8PartitionTreeNode;
          Core.tree.BSLPartitionTreeNode bslPartitionNode = child as Core.tree.BSLPartitionTreeNode;
          Core.tree.BR3PartitionTreeNode br3PartitionNode = child as Core.tree.BR3PartitionTreeNode;
          Core.tree.StartPartitionTreeNode startPartitionNode = child as Core.tree.StartPartitionTreeNode;

          // Если Street
          if (strPartitionNode != null)
          {
            // The Streletc format needs two ancestor levels, the child's parent and grandparent;
            // if either is null the method returns and NodeText is left unset.
            var parentNode = strPartitionNode.ParentNode;

            if (parentNode == null)
              return;

            var parrent = ((Core.tree.CustomTreeNode)parentNode).ParentNode;

            if (parrent == null)
              return;

            // Both addresses go through int.Parse, which drops leading zeros and throws
            // FormatException on non-numeric text; e.g. container address "03" and child address
            // "07" give "3 A - B КХ: C - D КЧ: E - БП: 7", where A and B are the grandparent's
            // address and key, C and D the parent's key and address, and E the child's key.
            var text = string.Format("{0} {1} - {2} КХ: {3} - {4} КЧ: {5} - БП: {6}",
                                      int.Parse(((Core.tree.CustomTreeNode)node).CustomAddres),
                                      ((Core.tree.CustomTreeNode)parrent).CustomAddres,
                                      ((Core.tree.CustomTreeNode)parrent).CustomKey,
                                      ((Core.tree.CustomTreeNode)parentNode).CustomKey,
                                      ((Core.tree.CustomTreeNode)parentNode).CustomAddres,
                                      ((Core.tree.CustomTreeNode)strPartitionNode).CustomKey,
                                      int.Parse(((Core.tree.CustomTreeNode)strPartitionNode).CustomAddres));

            // The built line is paired with the container's own CustomName, not the child's.
            context.NodeText = new Engine.Utils.TextGenerators.OnlyKeyDecorator(text, ((Core.tree.CustomTreeNode)node).CustomName);

            return;
          }

          // Если Bshes8
          if (bshesPartitionNode != null)
          {
            var parent = ((Core.tree.CustomTreeNode)bshesPartitionNode).ParentNode;

            // Without a parent only the child's key is shown; otherwise the child's key sits
            // before its parsed address, e.g. container "02", child "04" give "2 <parent addr> -
            // КХ: <parent key> - <child key> 4".
            var text = parent == null ?
              ((Core.tree.CustomTreeNode)bshesPartitionNode).CustomKey :
              string.Format("{0} {1} - КХ: {2} - {3} {4}",
                              int.Parse(((Core.tree.CustomTreeNode)node).CustomAddres),
                              parent.CustomAddres,
                              parent.CustomKey,
                              ((Core.tree.CustomTreeNode)bshesPartitionNode).CustomKey,
                              int.Parse(((Core.tree.CustomTreeNode)bshesPartitionNode).CustomAddres));

            context.NodeText = new Engine.Utils.TextGenerators.OnlyKeyDecorator(text, ((Core.tree.CustomTreeNode)node).CustomName);

            return;
          }

          // Если BSL
          if (bslPartitionNode != null)
          {
            var parent = bslPartitionNode.ParentNode;
            // BSL, BR3 and Start share one layout, with the localized station tag where Bshes8
            // puts the child's key.
            var text = parent == null ?
              ((Core.tree.CustomTreeNode)bslPartitionNode).CustomKey :
              string.Format("{0} {1} - КХ: {2} - {3} {4}",
                              int.Parse(((Core.tree.CustomTreeNode)node).CustomAddres),
                              parent.CustomAddres,
                              parent.CustomKey,
                              Localization.LocString.KeyToString("RCL_Dictionaries_Station_key_tag"),
                              int.Parse(((Core.tree.CustomTreeNode)bslPartitionNode).CustomAddres));

            context.NodeText = new Engine.Utils.TextGenerators.OnlyKeyDecorator(text, ((Core.tree.CustomTreeNode)node).CustomName);

            return;
          }

          // Если BR3
          if (br3PartitionNode != null)
          {
            // Same layout as the BSL branch, applied to a BR3 child.
            var parent = ((Core.tree.CustomTreeNode)br3PartitionNode).ParentNode;
            var text = parent == null ?
              ((Core.tree.CustomTreeNode)br3PartitionNode).CustomKey :
              string.Format("{0} {1} - КХ: {2} - {3} {4}",
                              int.Parse(((Core.tree.CustomTreeNode)node).CustomAddres),
                              parent.CustomAddres,
                              parent.CustomKey,
                              Localization.LocString.KeyToString("RCL_Dictionaries_Station_key_tag"),
                              int.Parse(((Core.tree.CustomTreeNode)br3PartitionNode).CustomAddres));

            context.NodeText = new Engine.Utils.TextGenerators.OnlyKeyDecorator(text, ((Core.tree.CustomTreeNode)node).CustomName);

            return;
          }

          if (startPartitionNode != null)
          {
            // Same layout again for a Start child; a change to this format has to be repeated in
            // the BSL and BR3 branches.
            var parent = ((Core.tree.CustomTreeNode)startPartitionNode).ParentNode;
            var text = parent == null ?
              ((Core.tree.CustomTreeNode)startPartitionNode).CustomKey :
              string.Format("{0} {1} - КХ: {2} - {3} {4}",
                              int.Parse(((Core.tree.CustomTreeNode)node).CustomAddres),
                              parent.CustomAddres,
                              parent.CustomKey,
                              Localization.LocString.KeyToString("RCL_Dictionaries_Station_key_tag"),
                              int.Parse(((Core.tree.CustomTreeNode)startPartitionNode).CustomAddres));

            context.NodeText = new Engine.Utils.TextGenerators.OnlyKeyDecorator(text, ((Core.tree.CustomTreeNode)node).CustomName);

            return;
          }

          // Reached when the first child matches none of the five types, so the container falls
          // back to key-first text.
          context.NodeText = Engine.Utils.TextGenerators.NodeTextGenerator.FirstKey(node);
          break;
        default:
          // Non-container partitions show their parsed address after "КЧ:", e.g. address "05"
          // gives "КЧ: 5", with key and name passed to the decorator.
          context.NodeText = new Engine.Utils.TextGenerators.FirstAddressDecorator(string.Format("КЧ: {0}", int.Parse(node.CustomAddres)), node.CustomKey, node.CustomName);
          break;
      }
    }
    /// <summary>
    /// Описание для <see cref="Bshes8TrailTreeNode"/>
    /// </summary>
    public override void Visit(Core.Common.Descriptions.DescriptionContext context, Core.tree.Bshes8TrailTreeNode node)
    {
      // Bshes8 trail nodes use the plain address-first text.
      context.NodeText = Engine.Utils.TextGenerators.NodeTextGenerator.FirstAddress(node);
    }
    /// <summary>
    /// Описание для <see cref="SegmentControlTreeNode"/>
    /// </summary>
    public override void Visit(Core.Common.Descriptions.DescriptionContext context, Core.tree.SegmentControlTreeNode node)
    {
      // Segment control nodes use the plain address-first text.
      context.NodeText = Engine.Utils.TextGenerators.NodeTextGenerator.FirstAddress(node);
    }
    /// <summary>
    /// Описание для <see cref="StreletcExpanderTreeNode"/>
    /// </summary>
    public override void Visit(Core.Common.Descriptions.DescriptionContext context, Core.tree.StreletcExpanderTreeNode node)
    {
      // Needs a parent to name the owner; without one NodeText stays unset.
      var parrent = ((Core.tree.CustomTreeNode)node).ParentNode;
      if (parrent == null)
        return;
      // Text reads "КХ: <parent key> <parent address> <node key>", while the node's own address
      // goes to the decorator as the static first part.
      var text = string.Format("КХ: {0} {1} {2}", parrent.CustomKey, parrent.CustomAddres, ((Core.tree.CustomTreeNode)node).CustomKey);

      context.NodeText = new Engine.Utils.TextGenerators.StaticFirstKeyDecorator(((Core.tree.CustomTreeNode)node).CustomAddres, text, ((Core.tree.CustomTreeNode)node).CustomName);
    }
    /// <summary>
    /// Описание для <see cref="RropTrailTreeNode"/>
    /// </summary>
    public override void Visit(Core.Common.Descriptions.DescriptionContext context, Core.tree.RropTrailTreeNode node)
    {
      // Info.Number is shifted down by 45 before display, so a trail with Number 46 is shown as
      // "1".
      var number = node.Info.Number - 45;

      context.NodeText = new Engine.Utils.TextGenerators.CustomStaticDecorator(number.ToString(), node.Info.TypeName, node.CustomName, Engine.Utils.TextGenerators.CustomStaticDecorator.Style.FirstKey, Engine.Utils.TextGenerators.CustomStaticDecorator.StaticMember.Key);
    }

    /// <summary>
    /// Описание для <see cref="StreletcRouterTreeNode"/>
    /// </summary>
    public override void Visit(Core.Common.Descriptions.DescriptionContext context, Core.tree.StreletcRouterTreeNode node)
    {
      // Reads Parent rather than ParentNode and uses an as-cast, so a parent that is not a
      // CustomTreeNode also returns without text.
      var parrent = node.Parent as Core.tree.CustomTreeNode;
      if (parrent == null)
        return;

      var text = string.Format("КХ: {0} {1} {2}", parrent.CustomKey, parrent.CustomAddres, ((Core.tree.CustomTreeNode)node).CustomKey);

      // Same output shape as the expander case: the node's address is the static part and the
      // owner's key and address go into the text.
      context.NodeText = new Engine.Utils.TextGenerators.StaticFirstKeyDecorator(((Core.tree.CustomTreeNode)node).CustomAddres, text, ((Core.tree.CustomTreeNode)node).CustomName);
    }

    public override void Visit(Core.Common.Descriptions.DescriptionContext context, Core.tree.StreletcSensorTreeNode node)
    {
      // Sensor nodes use the plain address-first text.
      context.NodeText = Engine.Utils.TextGenerators.NodeTextGenerator.FirstAddress(node);
    }

    public override void Visit(Core.Common.Descriptions.DescriptionContext context, Core.tree.StreletcTrailTreeNode node)
    {
      // A direct cast: the trail's parent is expected to be a sensor node, and its address becomes
      // the static key part.
      var parrent = (Core.tree.StreletcSensorTreeNode)node.ParentNode;

      // Combines the localized sensor and trail tags with the trail's own address, e.g. "<sensor
      // tag> - <trail tag>, 3".
      var text = string.Format("{0} - {1}, {2}", Localization.LocString.KeyToString("RCL_StreletcSensor_key_tag"), Localization.LocString.KeyToString("RCL_StreletcTrail_key_tag"), node.CustomAddres);

      context.NodeText = new Engine.Utils.TextGenerators.CustomStaticDecorator(parrent.CustomAddres, text, node.CustomName, Engine.Utils.TextGenerators.CustomStaticDecorator.Style.FirstKey, Engine.Utils.TextGenerators.CustomStaticDecorator.StaticMember.Key);
    }

    public override void Visit(Core.Common.Descriptions.DescriptionContext context, Core.tree.BSLChildTreeNode node)
    {
      // BSL child nodes use the plain address-first text.
      context.NodeText = Engine.Utils.TextGenerators.NodeTextGenerator.FirstAddress(node);
    }

    public override void Visit(Core.Common.Descriptions.DescriptionContext context, Core.tree.BR3TrailTreeNode node)
    {
      // BR3 trail nodes use the plain address-first text.
      context.NodeText = Engine.Utils.TextGenerators.NodeTextGenerator.FirstAddress(node);
    }

    public override void Visit(Core.Common.Descriptions.DescriptionContext context, Core.tree.BR3RelayNode node)
    {
      int number = 0;
      // HasOwnRelays reports a relay count through number; with more than one the relay gets its
      // own key-first text, otherwise it is shown with the parent's address, key and name, so a
      // lone relay appears as its parent. A missing parent or false result also gives key-first
      // text.
      if(node.ParentNode != null && node.ParentNode.Info.HasOwnRelays(out number))
        context.NodeText = number > 1 ? Engine.Utils.TextGenerators.NodeTextGenerator.FirstKey(node) : new Engine.Utils.TextGenerators.CustomStaticDecorator(node.ParentNode.CustomAddres, node.ParentNode.CustomKey, node.ParentNode.CustomName, Engine.Utils.TextGenerators.CustomStaticDecorator.Style.FirstKey, Engine.Utils.TextGenerators.CustomStaticDecorator.StaticMember.Key);
      else
        context.NodeText = Engine.Utils.TextGenerators.NodeTextGenerator.FirstKey(node);
    }

    public override void Visit(Core.Common.Descriptions.DescriptionContext context, Core.tree.StartTrailTreeNode node)
    {
      // Numbers up to 10 are shown shifted down by 8, e.g. 9 gives "1" and 10 gives "2"; higher
      // numbers show only the key.
      if(node.Info.Number <= 10)
      {
        var number = node.Info.Number - 8;
        context.NodeText = new Engine.Utils.TextGenerators.StaticNumberDecorator(number.ToString(), node.CustomKey, node.CustomName);
      }
      else
        context.NodeText = new Engine.Utils.TextGenerators.OnlyKeyDecorator(node.CustomKey, node.CustomName);
    }

    public override void Visit(Core.Common.Descriptions.DescriptionContext context, Core.tree.StartRelayNode node)
    {
      // Numbers up to 4 keep the base description, 5 shows only the key, 6 to 8 are shown as 1 to
      // 3, and any number above 8 leaves NodeText unset.
      if (node.Info.Number <= 4)
        base.Visit(context, node);
      else if (node.Info.Number == 5)
        context.NodeText = new Engine.Utils.TextGenerators.OnlyKeyDecorator(node.CustomKey, node.CustomName);
      else if (node.Info.Number > 5 && node.Info.Number <= 8)
      {
        var number = node.Info.Number - 5;
        context.NodeText = new Engine.Utils.TextGenerators.StaticNumberDecorator(number.ToString(), node.CustomKey, node.CustomName);
      }
    }

    public override void Visit(Core.Common.Descriptions.DescriptionContext context, Core.tree.RelayOutputNode node)
    {
      int number = 0;
      // Same rule as the BR3 relay, except that in the single-relay case the output keeps its own
      // key and name and borrows only the parent's address.
      if (node.ParentNode != null && node.ParentNode.Info.HasOwnRelays(out number))
        context.NodeText = number > 1 ? Engine.Utils.TextGenerators.NodeTextGenerator.FirstKey(node) : new Engine.Utils.TextGenerators.CustomStaticDecorator(node.ParentNode.CustomAddres, node.CustomKey, node.CustomName, Engine.Utils.TextGenerators.CustomStaticDecorator.Style.FirstKey, Engine.Utils.TextGenerators.CustomStaticDecorator.StaticMember.Key);
      else
        context.NodeText = Engine.Utils.TextGenerators.NodeTextGenerator.FirstKey(node);
    }
  }
}
