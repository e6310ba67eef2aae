/*
 * An abstract base for configuration readers that passes its adapter, progress and form callbacks
 * to BaseConfigThread. It also keeps a shared record of nodes that derived readers mark as not to
 * be replayed.
 */
#region Using Directives

using System.Collections.Generic;
using Core;
using Core.tree;
using Localization;
using Crad.Windows.Forms.Actions;

#endregion

namespace Engine
{
	public abstract class BaseConfigReader : BaseConfigThread
	{
		protected readonly Dictionary<int, CustomTreeNode> notReplayNodes =
			new Dictionary<int, CustomTreeNode>();

		protected BaseConfigReader(DeviceTreeNode ksNode, CustomTreeNode node,
		                           IAdapter adapter, ChangeProgress changeProgress, ShowSpeed showSpeed)
			: base(ksNode, node, adapter, changeProgress, showSpeed)
		{
		}

		protected BaseConfigReader(IAdapter adapter, ChangeProgress changeProgress, CloseForm closeForm)
			: base(adapter, changeProgress, closeForm)
		{
		}

		/// <summary>
		/// Keyed by the node's Info.Number, so the first node added for a number is kept and later
		/// nodes with the same number are ignored.
		/// </summary>
		protected void AddNotReplayNode(CustomTreeNode node)
		{
			if (!notReplayNodes.ContainsKey(node.Info.Number))
				notReplayNodes.Add(node.Info.Number, node);
		}
	}
}
