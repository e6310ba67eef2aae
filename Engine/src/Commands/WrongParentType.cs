using System;

namespace Engine.Commands
{
  /// <summary>
  /// Родительский узел не может хранить ссылки на дочерние элементы (его информация не ILinkedInfo).
  /// </summary>
  public class WrongParentType : Exception
  {
    /// <summary>
    /// parentType goes into string.Format, so a null type gives an empty name in the message.
    /// </summary>
    public WrongParentType(Type parentType)
      : base(string.Format("Узел типа {0} не хранит ссылок на дочерние элементы", parentType))
    {
    }
  }
}
