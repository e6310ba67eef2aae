/*
 * Puts the number first and the type title second, as FirstAddressDecorator does, with the
 * description added only when it is non-empty. Values come only from the three constructor
 * strings.
 */
using Core.Common.Descriptions;

namespace Engine.Utils.TextGenerators
{
  public class StaticNumberDecorator : CustomTextDecorator
  {
    public StaticNumberDecorator(string Number, string TypeTitle, string Description)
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

    /// <summary>
    /// Assignments through this property are discarded, so callers cannot change the number after
    /// construction; reads go to the base getter.
    /// </summary>
    public override string Number
    {
      get
      {
        return base.Number;
      }
      set
      {
      }
    }
  }
}
