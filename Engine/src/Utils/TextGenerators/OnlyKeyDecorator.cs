/*
 * Produces text from the type title alone, or the title followed by the description when that is
 * non-empty. It uses the same wrapping template as EventTextDecorator's custom-name step.
 */
using Core.Common.Descriptions;
using Core.tree;

namespace Engine.Utils.TextGenerators
{
  public partial class OnlyKeyDecorator : CustomTextDecorator
  {
    public OnlyKeyDecorator(CustomTreeNode node)
      : base(node)
    {
    }

    public OnlyKeyDecorator(string Key)
    {
      this.typeTitle = Key;
    }

    public override string Text()
    {
      if (string.IsNullOrEmpty(this.Description))
        return string.Format(StringTable.Get(1571078575), this.TypeTitle);
      return string.Format(StringTable.Get(1571078678), this.TypeTitle, this.Description);
    }

    public OnlyKeyDecorator(string Key, string Description)
    {
      this.typeTitle = Key;
      this.description = Description;
    }

    /// <summary>
    /// The setter discards every assignment, so the title cannot be changed through this property
    /// once a constructor has written the typeTitle field.
    /// </summary>
    public override string TypeTitle
    {
      get
      {
        return base.TypeTitle;
      }
      set
      {
      }
    }
  }
}
