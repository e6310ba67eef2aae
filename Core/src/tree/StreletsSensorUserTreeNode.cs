/*
 * User node that renames like other user nodes, except that its address comes from
 * Info.GetAddress() rather than Info.Number.
 */
namespace Core.tree
{
    /// <summary>
    /// Класс пользователя в дереве
    /// </summary>
    public class StreletsSensorUserTreeNode : HWUserTreeNode
    {
        public override void AcceptVisitor<T>(T context, Core.tree.Utils.IVisitor<T> visitor)
        {
            visitor.Visit(context, this);
        }

        public override void RenameNode(string name, bool load)
        {
            CustomName = name;
            // Only outside loading; a loaded node keeps its stored address, and an empty name
            // leaves CustomKey alone as the caption.
            if (load == false)
                CustomAddres = Info.GetAddress();

            if (string.IsNullOrEmpty(name) == false)
                Text = string.Format(StringTable.Get(774969305), CustomKey, name);
            else
                Text = CustomKey;
        }
    }
}
