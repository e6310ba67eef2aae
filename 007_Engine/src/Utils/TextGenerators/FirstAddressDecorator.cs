using Core.Common.Descriptions;

namespace Engine.Utils.TextGenerators
{
  public partial class FirstAddressDecorator : CustomTextDecorator
  {
    public override string Text()
    {
      if (string.IsNullOrEmpty(this.Description))
        return string.Format(v.A(1571078706), (object) this.Number, (object) this.TypeTitle);
      return string.Format(v.A(1571078694), (object) this.Number, (object) this.TypeTitle, (object) this.Description);
    }
  }
}
