/*
 * Tree node for a relay. It builds its label from its key and optional name, and passes requests
 * to drop programmed state on to its parent device node.
 */
namespace Core.tree
{
    using global::Core.tree.Utils;

    public class BR3RelayNode : RelayOutputNode
    {
        #region Public Methods and Operators

        public override void AcceptVisitor<T>(T context, IVisitor<T> visitor)
        {
            visitor.Visit(context, this);
        }

        public override void RenameNode(string name, bool load)
        {
            CustomName = name;
            // The address is refreshed from the relay number only outside project load.
            if (!load)
            {
                int addres = Info.Number;
                CustomAddres = addres.ToString();
            }

            Text = !string.IsNullOrEmpty(name) ? string.Format("{0} [{1}]", CustomKey, name) : CustomKey;
        }

        public override bool DropProgrammed()
        {
            // Returns false without doing anything when the parent is not a DeviceTreeNode.
            if (ParentNode is DeviceTreeNode pr)
            {
                return pr.DropProgrammed();
            }

            return false;
        }
        #endregion
    }
}
