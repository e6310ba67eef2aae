/*
 * Builds a label that puts identifiers from one to three ancestors, reached through the Windows
 * Forms Parent chain, in front of a node's own address and key. Each overload picks a template
 * pair: one without the custom name and one with it as an extra last argument. Several node types
 * share a pair, so editing one template changes the labels of all of them. Run uses a fresh
 * instance per node, as EventTextDecorator does.
 */
using Core.tree;
using Core.tree.Utils;

namespace Engine.Utils.TextGenerators
{
  public class SortedTextDecorator : TextDecorator
  {
    /// <summary>
    /// The name field keeps whatever the visited node's overload set; none of the overloads read
    /// the empty context.
    /// </summary>
    public static string Run(CustomTreeNode customNode)
    {
      SortedTextDecorator sortedTextDecorator = new SortedTextDecorator();
      customNode.AcceptVisitor<string>(string.Empty, (IVisitor<string>) sortedTextDecorator);
      return sortedTextDecorator.Name;
    }

    /// <summary>
    /// Expects the sensor to sit two levels below CustomTreeNode ancestors; with any other parent
    /// the as cast yields null, and the member access that follows throws NullReferenceException.
    /// </summary>
    public override void Visit(string context, StreletcSensorTreeNode node)
    {
      CustomTreeNode parent = ((System.Windows.Forms.TreeNode) node).Parent as CustomTreeNode;
      CustomTreeNode grandParent = ((System.Windows.Forms.TreeNode) parent).Parent as CustomTreeNode;
      if (string.IsNullOrEmpty(((CustomTreeNode) node).CustomName))
      {
        // The arguments are the grandparent's number and key, the parent's address, the sensor's
        // address parsed as an integer, and the sensor's key. int.Parse drops leading zeros, so
        // "05" is formatted as 5, and it throws FormatException when the address is not a whole
        // number.
        this.name = string.Format(StringTable.Get(1571078565), new object[5]
        {
          grandParent.Info.Number,
          grandParent.CustomKey,
          parent.CustomAddres,
          int.Parse(((CustomTreeNode) node).CustomAddres),
          ((CustomTreeNode) node).CustomKey
        });
        return;
      }
      // Same five arguments, with the custom name as the sixth.
      this.name = string.Format(StringTable.Get(1571078533), new object[6]
      {
        grandParent.Info.Number,
        grandParent.CustomKey,
        parent.CustomAddres,
        int.Parse(((CustomTreeNode) node).CustomAddres),
        ((CustomTreeNode) node).CustomKey,
        ((CustomTreeNode) node).CustomName
      });
    }

    /// <summary>
    /// Walks three levels up. The great-grandparent supplies its number and key, the grandparent
    /// its address, and the parent its address as an integer and its key.
    /// </summary>
    public override void Visit(string context, StreletcTrailTreeNode node)
    {
      CustomTreeNode parent = ((System.Windows.Forms.TreeNode) node).Parent as CustomTreeNode;
      CustomTreeNode grandParent = ((System.Windows.Forms.TreeNode) parent).Parent as CustomTreeNode;
      CustomTreeNode greatGrandParent = ((System.Windows.Forms.TreeNode) grandParent).Parent as CustomTreeNode;
      if (string.IsNullOrEmpty(((CustomTreeNode) node).CustomName))
      {
        // The sixth argument is a localised label read through LocString; the trail's own address
        // stays as text, whereas the parent's address is parsed.
        this.name = string.Format(StringTable.Get(1571078527), new object[7]
        {
          greatGrandParent.Info.Number,
          greatGrandParent.CustomKey,
          grandParent.CustomAddres,
          int.Parse(parent.CustomAddres),
          parent.CustomKey,
          Localization.LocString.KeyToString(StringTable.Get(1571078485)),
          ((CustomTreeNode) node).CustomAddres
        });
        return;
      }
      // Same seven arguments, with the custom name as the eighth.
      this.name = string.Format(StringTable.Get(1571078458), new object[8]
      {
        greatGrandParent.Info.Number,
        greatGrandParent.CustomKey,
        grandParent.CustomAddres,
        int.Parse(parent.CustomAddres),
        parent.CustomKey,
        Localization.LocString.KeyToString(StringTable.Get(1571078485)),
        ((CustomTreeNode) node).CustomAddres,
        ((CustomTreeNode) node).CustomName
      });
    }

    /// <summary>
    /// Puts the direct parent's number and key in front of the node's own address and key, all
    /// passed as read. The BR3, start and BSL child overloads use the same template pair, so
    /// changing one template alters all four labels.
    /// </summary>
    public override void Visit(string context, Bshes8TrailTreeNode node)
    {
      CustomTreeNode parent = ((System.Windows.Forms.TreeNode) node).Parent as CustomTreeNode;
      if (string.IsNullOrEmpty(((CustomTreeNode) node).CustomName))
      {
        this.name = string.Format(StringTable.Get(1571078378), new object[4]
        {
          parent.Info.Number,
          parent.CustomKey,
          ((CustomTreeNode) node).CustomAddres,
          ((CustomTreeNode) node).CustomKey
        });
        return;
      }
      this.name = string.Format(StringTable.Get(1571078384), new object[5]
      {
        parent.Info.Number,
        parent.CustomKey,
        ((CustomTreeNode) node).CustomAddres,
        ((CustomTreeNode) node).CustomKey,
        ((CustomTreeNode) node).CustomName
      });
    }

    /// <summary>
    /// Same template pair and arguments as the Bshes8 trail overload.
    /// </summary>
    public override void Visit(string context, BR3TrailTreeNode node)
    {
      CustomTreeNode parent = ((System.Windows.Forms.TreeNode) node).Parent as CustomTreeNode;
      if (string.IsNullOrEmpty(((CustomTreeNode) node).CustomName))
      {
        this.name = string.Format(StringTable.Get(1571078378), new object[4]
        {
          parent.Info.Number,
          parent.CustomKey,
          ((CustomTreeNode) node).CustomAddres,
          ((CustomTreeNode) node).CustomKey
        });
        return;
      }
      this.name = string.Format(StringTable.Get(1571078384), new object[5]
      {
        parent.Info.Number,
        parent.CustomKey,
        ((CustomTreeNode) node).CustomAddres,
        ((CustomTreeNode) node).CustomKey,
        ((CustomTreeNode) node).CustomName
      });
    }

    /// <summary>
    /// Same as the Bshes8 trail overload; unlike EventTextDecorator's overload for this node type,
    /// it uses the parent's identifiers instead of a number derived from the node.
    /// </summary>
    public override void Visit(string context, StartTrailTreeNode node)
    {
      CustomTreeNode parent = ((System.Windows.Forms.TreeNode) node).Parent as CustomTreeNode;
      if (string.IsNullOrEmpty(((CustomTreeNode) node).CustomName))
      {
        this.name = string.Format(StringTable.Get(1571078378), new object[4]
        {
          parent.Info.Number,
          parent.CustomKey,
          ((CustomTreeNode) node).CustomAddres,
          ((CustomTreeNode) node).CustomKey
        });
        return;
      }
      this.name = string.Format(StringTable.Get(1571078384), new object[5]
      {
        parent.Info.Number,
        parent.CustomKey,
        ((CustomTreeNode) node).CustomAddres,
        ((CustomTreeNode) node).CustomKey,
        ((CustomTreeNode) node).CustomName
      });
    }

    /// <summary>
    /// Same argument layout as the trail overloads that use a parent, but with a separate template
    /// pair, which the router overload shares.
    /// </summary>
    public override void Visit(string context, StreletcExpanderTreeNode node)
    {
      CustomTreeNode parent = ((System.Windows.Forms.TreeNode) node).Parent as CustomTreeNode;
      if (string.IsNullOrEmpty(((CustomTreeNode) node).CustomName))
      {
        this.name = string.Format(StringTable.Get(1571078352), new object[4]
        {
          parent.Info.Number,
          parent.CustomKey,
          ((CustomTreeNode) node).CustomAddres,
          ((CustomTreeNode) node).CustomKey
        });
        return;
      }
      this.name = string.Format(StringTable.Get(1571078327), new object[5]
      {
        parent.Info.Number,
        parent.CustomKey,
        ((CustomTreeNode) node).CustomAddres,
        ((CustomTreeNode) node).CustomKey,
        ((CustomTreeNode) node).CustomName
      });
    }

    /// <summary>
    /// Same template pair and arguments as the expander overload.
    /// </summary>
    public override void Visit(string context, StreletcRouterTreeNode node)
    {
      CustomTreeNode parent = ((System.Windows.Forms.TreeNode) node).Parent as CustomTreeNode;
      if (string.IsNullOrEmpty(((CustomTreeNode) node).CustomName))
      {
        this.name = string.Format(StringTable.Get(1571078352), new object[4]
        {
          parent.Info.Number,
          parent.CustomKey,
          ((CustomTreeNode) node).CustomAddres,
          ((CustomTreeNode) node).CustomKey
        });
        return;
      }
      this.name = string.Format(StringTable.Get(1571078327), new object[5]
      {
        parent.Info.Number,
        parent.CustomKey,
        ((CustomTreeNode) node).CustomAddres,
        ((CustomTreeNode) node).CustomKey,
        ((CustomTreeNode) node).CustomName
      });
    }

    /// <summary>
    /// Same shape as the sensor overload: grandparent number and key, parent address, own address
    /// as an integer, then own key. It has its own template pair.
    /// </summary>
    public override void Visit(string context, RropTrailTreeNode node)
    {
      CustomTreeNode parent = ((System.Windows.Forms.TreeNode) node).Parent as CustomTreeNode;
      CustomTreeNode grandParent = ((System.Windows.Forms.TreeNode) parent).Parent as CustomTreeNode;
      if (string.IsNullOrEmpty(((CustomTreeNode) node).CustomName))
      {
        this.name = string.Format(StringTable.Get(1571078296), new object[5]
        {
          grandParent.Info.Number,
          grandParent.CustomKey,
          parent.CustomAddres,
          int.Parse(((CustomTreeNode) node).CustomAddres),
          ((CustomTreeNode) node).CustomKey
        });
        return;
      }
      this.name = string.Format(StringTable.Get(1571078270), new object[6]
      {
        grandParent.Info.Number,
        grandParent.CustomKey,
        parent.CustomAddres,
        int.Parse(((CustomTreeNode) node).CustomAddres),
        ((CustomTreeNode) node).CustomKey,
        ((CustomTreeNode) node).CustomName
      });
    }

    /// <summary>
    /// The body and templates match the Bshes8 trail overload, with the parent's number and key in
    /// front.
    /// </summary>
    public override void Visit(string context, Core.tree.BSLChildTreeNode node)
    {
      CustomTreeNode parent = ((System.Windows.Forms.TreeNode) node).Parent as CustomTreeNode;
      if (string.IsNullOrEmpty(((CustomTreeNode) node).CustomName))
      {
        this.name = string.Format(StringTable.Get(1571078378), new object[4]
        {
          parent.Info.Number,
          parent.CustomKey,
          ((CustomTreeNode) node).CustomAddres,
          ((CustomTreeNode) node).CustomKey
        });
        return;
      }
      this.name = string.Format(StringTable.Get(1571078384), new object[5]
      {
        parent.Info.Number,
        parent.CustomKey,
        ((CustomTreeNode) node).CustomAddres,
        ((CustomTreeNode) node).CustomKey,
        ((CustomTreeNode) node).CustomName
      });
    }
  }
}
