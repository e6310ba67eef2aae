/*
 * Sensor node under a router; it routes visitors to the overload for its own type, and Load always
 * reports true.
 */
using Core.ConfigCreation;


namespace Core.tree
{
    public class StreletcSensorTreeNode : DeviceTreeNode, IProgrammable
    {
        public override void AcceptVisitor<T>(T context, Core.tree.Utils.IVisitor<T> visitor)
        {

            visitor.Visit(context, this);
        }

        public bool Load()
        {
            return true;
        }
    }
}
