/*
 * Accumulates tree nodes in insertion order, keeping duplicates, and returns the live list for
 * enumeration.
 */
using System.Collections.Generic;

namespace Core.tree
{
	internal sealed class LegacyNode
	{
		private readonly List<CustomTreeNode> legacyNodes = new List<CustomTreeNode>();

		public void AddNode(CustomTreeNode node)
		{
			legacyNodes.Add(node);
		}

		public IEnumerable<CustomTreeNode> GetNodes()
		{
			return legacyNodes;
		}
	}
}
