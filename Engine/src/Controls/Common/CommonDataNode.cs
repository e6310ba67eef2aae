using System;
using Core.tree;

namespace Engine.Controls.Common
{
	/// <summary>
	/// Базовый класс для узлов, которые содержат CustomTreeNode
	/// </summary>
	public class CommonDataNode : GuidNode, IContainCustomTreeNode
	{
		/// <summary>
		/// Stored as given, without a null check; GetCustomTreeNode returns this same instance.
		/// </summary>
		private readonly CustomTreeNode node;

		public CommonDataNode(Guid guid, CustomTreeNode node)
			: base(guid)
		{
			this.node = node;
		}

		#region IContainCustomTreeNode Members

		public CustomTreeNode GetCustomTreeNode()
		{
			return node;
		}

		#endregion
	}
}
