/*
 * Trail node captioned with CustomKey plus an optional name, taking its address from Info.Number
 * except while loading.
 */
namespace Core.tree
{
    public class StreletcTrailTreeNode : CustomTrailTreeNode
    {
        public override void AcceptVisitor<T>(T context, Core.tree.Utils.IVisitor<T> visitor)
        {
            visitor.Visit(context, this);
        }

        public override void RenameNode(string name, bool load)
        {
            CustomName = name;
            if (load == false)
                CustomAddres = Info.Number.ToString();

            Text = string.IsNullOrEmpty(name) ? CustomKey : string.Format(StringTable.Get(774969305), CustomKey, name);
        }

        public bool Load()
        {
            return true;
        }

        /// <summary>
        /// Delegates to a parent StreletcSensorTreeNode; with another parent or none it returns
        /// false, and no base call is made.
        /// </summary>
        public override bool DropProgrammed()
        {
            StreletcSensorTreeNode group = ParentNode as StreletcSensorTreeNode;
            return (group != null) && group.DropProgrammed();
        }
    }
}
