/*
 * Factory helpers that each return a new decorator for a node or a bare key. Calling Text on the
 * returned object produces the string, and nothing is cached between calls.
 */
using Core.tree;

namespace Engine.Utils.TextGenerators
{
  public static class NodeTextGenerator
  {
    public static FirstKeyDecorator FirstKey(CustomTreeNode node)
    {
      return new FirstKeyDecorator(node);
    }

    public static FirstAddressDecorator FirstAddress(CustomTreeNode node)
    {
      return new FirstAddressDecorator(node);
    }

    public static OnlyKeyDecorator OnlyKey(CustomTreeNode node)
    {
      return new OnlyKeyDecorator(node);
    }

    public static OnlyKeyDecorator OnlyKey(string Key)
    {
      return new OnlyKeyDecorator(Key);
    }
  }
}
