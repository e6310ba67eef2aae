using Core.Common.Descriptions;

namespace Engine.Utils.TextGenerators
{
  public partial class FirstKeyDecorator : CustomTextDecorator
  {
    public override string Text()
    {
      if (string.IsNullOrEmpty(this.Description))
        return string.Format(v.A(1571078706), (object) this.TypeTitle, (object) this.Number);
      return string.Format(v.A(1571078694), (object) this.TypeTitle, (object) this.Number, (object) this.Description);
    }
  }
}
