/*
 * Tree node for a trail, labelled by its key with the custom name in brackets when one is set. Its
 * address is refreshed from its number except during load. DropProgrammed is passed on to the
 * parent device, and Load always returns true.
 */
namespace Core.tree
{
    using global::Core.tree.Utils;

    public class BR3TrailTreeNode : CustomTrailTreeNode
    {
        #region Public Methods and Operators

        public override void AcceptVisitor<T>(T context, IVisitor<T> visitor)
        {
            visitor.Visit(context, this);
        }

        public override void RenameNode(string name, bool load)
        {
            CustomName = name;
            if (!load)
            {
                var addres = Info.Number;
                CustomAddres = addres.ToString();
            }

            if (!string.IsNullOrEmpty(name))
            {
                Text = string.Format("{0} [{1}]", CustomKey, name);
            }
            else
            {
                Text = CustomKey;
            }
        }

        public bool Load()
        {
            return true;
        }

        /// <summary>
        /// The result is the parent device's answer, or false when there is no DeviceTreeNode
        /// parent.
        /// </summary>
        public override bool DropProgrammed()
        {
            if (ParentNode is DeviceTreeNode pr)
            {
                return pr.DropProgrammed();
            }

            return false;
        }

        #endregion
    }
}
