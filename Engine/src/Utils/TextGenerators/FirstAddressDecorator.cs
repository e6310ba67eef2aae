/*
 * Produces display text with the number first and the type title second, and adds the description
 * as a third argument only when it is non-empty. Values come either from a tree node, through the
 * base constructor, or from the three strings written straight into the fields.
 */
using Core.Common.Descriptions;
using Core.tree;

namespace Engine.Utils.TextGenerators
{
  public partial class FirstAddressDecorator : CustomTextDecorator
  {
    public FirstAddressDecorator(CustomTreeNode node)
      : base(node)
    {
    }

    public FirstAddressDecorator(string Number, string TypeTitle, string Description)
    {
      this.number = Number;
      this.typeTitle = TypeTitle;
      this.description = Description;
    }

    public override string Text()
    {
      if (string.IsNullOrEmpty(this.Description))
        return string.Format(StringTable.Get(1571078706), this.Number, this.TypeTitle);
      return string.Format(StringTable.Get(1571078694), this.Number, this.TypeTitle, this.Description);
    }
  }
}
