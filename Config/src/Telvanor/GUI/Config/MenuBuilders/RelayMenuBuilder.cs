/*
 * Builds relay view menus whose commands apply only to nodes whose info is linked or is a
 * CustomStrelecExpander.
 */
using System.Collections.Generic;
using Core;
using Core.Commands;
using Engine.MenuBuilders;

namespace Telvanor.GUI.Config.MenuBuilders
{
	public class RelayMenuBuilder : DefaultMenuBuilder
	{
		protected override int GetViewMode()
		{
			return Core.Commands.ViewMode.Relay;
		}

		/// <summary>
		/// Clears the earlier nodes first; each kept pair is re-created with the same node and
		/// parent guid, and all other nodes are dropped.
		/// </summary>
		protected override void SaveNodesGuid(ICollection<PairNodes> nodes)
		{
			base.appliesNodes.Clear();
			foreach (PairNodes node in nodes) {
				if (!(node.Node.Info is ILinkedInfo) && !(node.Node.Info is CustomStrelecExpander)) {
					continue;
				}
				base.appliesNodes.Add(new PairNodes(node.Node, node.ParentGuid));
			}
		}
	}
}
