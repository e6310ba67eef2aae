/*
 * Immutable pair of a tree node and the Guid of its parent, fixed in the constructor;
 * BaseCommand.IsVisible receives a collection of these.
 */
using Core.tree;

namespace Core.Commands
{
	public class PairNodes
	{
		private readonly CustomTreeNode node;
		private readonly System.Guid parentGuid;

		public PairNodes(CustomTreeNode node, System.Guid parentGuid)
		{
			this.node = node;
			this.parentGuid = parentGuid;
		}

		public CustomTreeNode Node
		{
			get { return node; }
		}

		public System.Guid ParentGuid
		{
			get { return parentGuid; }
		}
	}
}
