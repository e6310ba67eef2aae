/*
 * Builds a one-line event label for a tree node. Run visits the node with a fresh instance, and
 * the overload for the node's concrete type fills the name field. Most overloads go through
 * SetName, which formats the node's address and key with one of two templates chosen by
 * VisitorPrefs, then wraps a non-empty custom name around the result. The start relay and start
 * trail overloads first derive a number from Info.Number.
 */
using Core.tree;
using Core.tree.Utils;

namespace Engine.Utils.TextGenerators
{
  public class EventTextDecorator : TextDecorator
  {
    /// <summary>
    /// Each call gets its own instance, so nothing from an earlier node carries into the result;
    /// none of the overloads here read the empty context.
    /// </summary>
    public static string Run(CustomTreeNode customNode)
    {
      EventTextDecorator eventTextDecorator = new EventTextDecorator();
      customNode.AcceptVisitor<string>(string.Empty, (IVisitor<string>) eventTextDecorator);
      return eventTextDecorator.Name;
    }

    /// <summary>
    /// Both templates receive the address first and the key second; only the template chosen by
    /// prefs differs. A non-empty customName is wrapped around the first result, which becomes the
    /// first argument with customName second.
    /// </summary>
    private void SetName(string address, string key, string customName, EventTextDecorator.VisitorPrefs prefs)
    {
      string text = StringTable.Get(1571078706);
      if (prefs == EventTextDecorator.VisitorPrefs.CustomKeyFirst)
        text = StringTable.Get(1571078660);
      this.name = string.Format(text, address, key);
      if (!string.IsNullOrEmpty(customName))
        this.name = string.Format(StringTable.Get(1571078678), this.name, customName);
    }

    private void SetName(CustomTreeNode node, EventTextDecorator.VisitorPrefs prefs)
    {
      this.SetName(node.CustomAddres, node.CustomKey, node.CustomName, prefs);
    }

    public override void Visit(string context, BR3RelayNode node)
    {
      this.SetName((CustomTreeNode) node, EventTextDecorator.VisitorPrefs.AddressFirst);
    }

    public override void Visit(string context, StartRelayNode node)
    {
      CustomTreeNode parentNode = ((CustomTreeNode) node).ParentNode;
      if (parentNode == null)
        return;
      // Number 5 shows the key alone, plus the custom name if there is one.
      if (((CustomTreeNode) node).Info.Number == 5)
      {
        this.name = EventTextDecorator.AppendCustomName(((CustomTreeNode) node).CustomKey, (CustomTreeNode) node);
        return;
      }
      int number = ((CustomTreeNode) node).Info.Number;
      // Numbers 6 to 8 are shifted down by five, so 7 becomes 2; any other number is used as it
      // stands.
      if (((CustomTreeNode) node).Info.Number > 5 && ((CustomTreeNode) node).Info.Number <= 8)
        number = ((CustomTreeNode) node).Info.Number - 5;
      // This uses the CustomKeyFirst template, with the key first and the computed number second.
      this.name = EventTextDecorator.AppendCustomName(string.Format(StringTable.Get(1571078660), ((CustomTreeNode) node).CustomKey, number), (CustomTreeNode) node);
    }

    public override void Visit(string context, StartTrailTreeNode node)
    {
      // Numbers up to 10 are rebased by eight, so 9 gives 1 and 10 gives 2, and go first into the
      // AddressFirst template; higher numbers show the key alone.
      if (((CustomTreeNode) node).Info.Number <= 10)
        this.name = string.Format(StringTable.Get(1571078706), ((CustomTreeNode) node).Info.Number - 8, ((CustomTreeNode) node).CustomKey);
      else
        this.name = ((CustomTreeNode) node).CustomKey;
      if (!string.IsNullOrEmpty(((CustomTreeNode) node).CustomName))
        this.name = string.Format(StringTable.Get(1571078678), this.name, ((CustomTreeNode) node).CustomName);
    }

    public override void Visit(string context, BSLChildTreeNode node)
    {
      this.SetName((CustomTreeNode) node, EventTextDecorator.VisitorPrefs.AddressFirst);
    }

    public override void Visit(string context, LonPartitionTreeNode node)
    {
      this.SetName((CustomTreeNode) node, EventTextDecorator.VisitorPrefs.CustomKeyFirst);
    }

    public override void Visit(string context, RelayGroupTreeNode node)
    {
      this.SetName((CustomTreeNode) node, EventTextDecorator.VisitorPrefs.CustomKeyFirst);
    }

    public override void Visit(string context, AlertZoneTreeNode node)
    {
      this.SetName((CustomTreeNode) node, EventTextDecorator.VisitorPrefs.CustomKeyFirst);
    }

    public override void Visit(string context, ExtinguisherZoneTreeNode node)
    {
      this.SetName((CustomTreeNode) node, EventTextDecorator.VisitorPrefs.CustomKeyFirst);
    }

    public override void Visit(string context, HWUserTreeNode node)
    {
      // Users under a SYSUserGroupTreeNode show a localised string in place of their own
      // CustomKey; the address and custom name still come from the node.
      if (((CustomTreeNode) node).ParentNode is SYSUserGroupTreeNode)
      {
        this.SetName(((CustomTreeNode) node).CustomAddres, Localization.LocString.KeyToString(StringTable.Get(1571078630)), ((CustomTreeNode) node).CustomName, EventTextDecorator.VisitorPrefs.CustomKeyFirst);
        return;
      }
      this.SetName((CustomTreeNode) node, EventTextDecorator.VisitorPrefs.CustomKeyFirst);
    }

    /// <summary>
    /// Applies the same wrapping as the last step of SetName, for overloads that build the base
    /// text themselves.
    /// </summary>
    private static string AppendCustomName(string text, CustomTreeNode node)
    {
      if (string.IsNullOrEmpty(node.CustomName))
        return text;
      return string.Format(StringTable.Get(1571078678), text, node.CustomName);
    }

    /// <summary>
    /// Chooses which of SetName's two templates is used.
    /// </summary>
    private enum VisitorPrefs
    {
      AddressFirst,
      CustomKeyFirst,
    }
  }
}
