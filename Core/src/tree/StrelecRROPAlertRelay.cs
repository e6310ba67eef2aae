/*
 * An alert relay node that differs from AlertTreeNode only by dispatching visitors to its own
 * Visit overload.
 */
using Core.tree.Utils;

namespace Core.tree
{
    public class StrelecRROPAlertRelay : AlertTreeNode
    {
        public override void AcceptVisitor<T>(T context, IVisitor<T> visitor)
        {
            visitor.Visit(context, this);
        }
    }
}
