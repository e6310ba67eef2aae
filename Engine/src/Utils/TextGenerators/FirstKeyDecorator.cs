/*
 * Uses the same templates as FirstAddressDecorator but with the type title and number swapped, so
 * the title comes first. The description is added only when it is non-empty, and values come from
 * a node through the base constructor or from three strings.
 */
using Core.Common.Descriptions;
using Core.tree;

namespace Engine.Utils.TextGenerators
{
  public partial class FirstKeyDecorator : CustomTextDecorator
  {
    public FirstKeyDecorator(CustomTreeNode node)
      : base(node)
    {
    }

    public FirstKeyDecorator(string Number, string TypeTitle, string Description)
    {
      this.number = Number;
      this.typeTitle = TypeTitle;
      this.description = Description;
    }

    public override string Text()
    {
      if (string.IsNullOrEmpty(this.Description))
        return string.Format(StringTable.Get(1571078706), this.TypeTitle, this.Number);
      return string.Format(StringTable.Get(1571078694), this.TypeTitle, this.Number, this.Description);
    }
  }
}
