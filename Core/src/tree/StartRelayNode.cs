/*
 * A start relay node built on the BR3 relay node. It labels itself by key and name, takes its
 * DropProgrammed result from its parent device node, and exposes the relay group of its relay
 * info.
 */
using Core.tree.Utils;

namespace Core.tree
{
    public class StartRelayNode : BR3RelayNode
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
            Text = !string.IsNullOrEmpty(name) ?
                string.Format("{0} - {1}", CustomKey, name) :
                CustomKey;
        }

        /// <summary>
        /// Returns the parent's DropProgrammed result, or false when the parent is not a
        /// DeviceTreeNode. The base implementation is not called.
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

        /// <summary>
        /// Номер группы (зоны тушения), в которую включено пусковое реле
        /// </summary>
        public int IntegrationID
        {
            // Read from GetRelayInfo on every access, so it follows later changes to the relay
            // info.
            get { return GetRelayInfo().RelayGroup; }
        }
    }
}
