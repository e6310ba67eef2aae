/*
 * Abstract base for local partition nodes; it casts Info to CustomPartition and clears its
 * programmed state up to the owning device.
 */
using System.Collections.Generic;
using Core.ConfigCreation;
using Localization;
using Core.tree.Utils;
using Core.Exceptions;

namespace Core.tree
{
	public abstract class LocalPartitionTreeNode : PositionatingTreeNode	
	{
		public abstract System.Collections.Generic.List<CustomTreeNode> GetChildEntities();
		public CustomPartition PartitionInfo
		{
			get 
			{ 
				return (CustomPartition)Info; 
			}
		}

        public override bool DropProgrammed()
        { 
            // Two state flags are cleared, then a DeviceTreeNode parent is reset; any other parent
            // gives false.
            State &= ~TreeNodeState.ChosenToAction;
            State &= ~TreeNodeState.WasProgrammed;

            DeviceTreeNode node = ParentNode as DeviceTreeNode;

            if (node != null)
                return node.DropProgrammed();

           return false;
        }
	}
}
