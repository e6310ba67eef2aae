/*
 * Decides which nodes the visitor adds to or skips from a partition tree. For a partition node
 * visited under a LonPartitionTreeNode entity, it resolves the guids of related downward elements
 * through the controller. Each resolved node is then filtered by its input and output role. Relay
 * output and BR3 relay nodes are added only when their parent guid is not already in nodes, except
 * that input-output relays depend only on IsOutputForSchemas.
 */
using System.Collections.Generic;
using System.Linq;
using Telvanor.GUI.Common.TreeEnvironment;
using Telvanor.GUI.Common.Visitors.Partitions;
using Core.DeviceTypes;
using Core.tree;

internal sealed class PartitionTreeVisitor : DetailVisitor
{
    public PartitionTreeVisitor(Engine.Controls.Common.CommonTreeModel treeModel, NodesList nodes, Engine.DataController control, TreeHolder holder)
        : base(treeModel, nodes, control, holder)
    {
    }

    public override void Visit(TreeEntity e, StreletcPartitionTreeNode o)
    {
        // Entities whose custom node is not a LonPartitionTreeNode are left untouched.
        if (!(e.CustomNode is LonPartitionTreeNode))
            return;

        IEnumerable<CustomTreeNode> nodes = o
            .Info
            .GetRelatedElementsDown()
            .Select(guid => controller.GetNode(this, guid))
            .Where(node => node != null);

        int count;
        foreach (var node in nodes)
        {
            // Nodes with their own subinputs go to neither AddNewNode nor SkipNode.
            if (node.Info.HasOwnSubinputs(out count))
                continue;

            if (node.Info is IOutput)
            {
                SkipNode(e, node);
                continue;
            }

            var inputOutputNode = node.Info as IInputOutput;
            // For a schema output, only the node whose guid matches the child guid is added; any
            // other matching node is skipped.
            if (inputOutputNode != null && inputOutputNode.IsOutputForSchemas())
            {
                if (node.Guid == inputOutputNode.GetInputOutputChildGuid())
                {
                    AddNewNode(e, node);
                    continue;
                }
                else
                {
                    SkipNode(e, node);
                    continue;
                }
            }

            // Any other input-output node is added only when it is the owner node itself.
            if (inputOutputNode != null && node.Guid != inputOutputNode.GetInputOutputOwnerGuid())
                continue;

            AddNewNode(e, node);
        }
    }

    public override void Visit(TreeEntity e, RelayOutputNode o)
    {
        var relayOuput = o.Info as IInputOutput; 
        if (relayOuput != null)
        {
            if (relayOuput.IsOutputForSchemas())
            {
                AddNewNode(e, o);
            } 
            return;
        }

        // A relay with its parent guid already in nodes is not added.
        if (nodes.ContainsNode(o.ParentGuid))
            return;

        AddNewNode(e, o);
    }

    public override void Visit(TreeEntity e, BR3RelayNode o)
    {
        if (!nodes.ContainsNode(o.ParentGuid))
            AddNewNode(e, o);
    }
}
