/*
 * A start trail node derived from the BR3 trail node. It is labelled by key and name, and its
 * DropProgrammed result is taken entirely from its parent device node.
 */
using Core.tree.Utils;

namespace Core.tree
{
    //Шлейф
    public class StartTrailTreeNode : BR3TrailTreeNode
    {
        public override void AcceptVisitor<T>(T context, IVisitor<T> visitor)
        {
            visitor.Visit(context, this);
        }

        public override void RenameNode(string name, bool load)
        {            
            CustomName = name;

            if (!load)
                CustomAddres = Info.Number.ToString();

            if (!string.IsNullOrEmpty(name))
            {
                Text = string.Format("{0} - {1}", CustomKey, name);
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
        /// The base implementation is not called. Returns the parent's result, or false when the
        /// parent is not a DeviceTreeNode.
        /// </summary>
        public override bool DropProgrammed()
        {           
            DeviceTreeNode parent = ParentNode as DeviceTreeNode;
            if (parent != null)
            {
                return parent.DropProgrammed();
            }
            return false;           
        }

    }
}
