
/*
 * Relay output node without an address: on rename it clears the address instead of deriving one
 * from a number, and labels itself with the key and the name when one is given.
 */
namespace Core.tree
{
	public class NoAddressRelayOutputNode : RelayOutputNode
	{
		public override void AcceptVisitor<T>(T context, Core.tree.Utils.IVisitor<T> visitor)
		{
			visitor.Visit(context, this);
		}
        public override void RenameNode(string name, bool load)
        {
            CustomName = name;
            if (!load)
            {
                CustomAddres = string.Empty;
            }
            if (!string.IsNullOrEmpty(name))
                Text = string.Format("{0}: {1}", CustomKey, name);
            else
                Text = CustomKey;
        }
	}
}
