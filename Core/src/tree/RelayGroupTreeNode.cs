/*
 * Represents a group of relay outputs. It names itself from its key and name, exposes its info as
 * a relay group, and joins output nodes to the group through the info's child links.
 */
namespace Core.tree
{
	using System;
	using System.Windows.Forms;
	using System.Xml.Serialization;

	using Localization;
	using Core.Exceptions;
	using Core.DeviceTypes;
	using Core.tree.Utils;

	public class RelayGroupTreeNode : OutputGroupTreeNode
	{
		public override void AcceptVisitor<T>(T context, IVisitor<T> visitor)
		{
			visitor.Visit(context, this);
		}

		public override void RenameNode(string name, bool load)
		{
			this.CustomName = name;
			if (!load)
			{
				this.CustomAddres = this.Info.Number.ToString();
			}

			if (string.IsNullOrEmpty(name))
			{
				this.Text = string.Format("{0}", this.CustomKey);
			}
			else
			{
				this.Text = string.Format("{0}{1}", this.CustomKey, name);
			}
		}

		public CustomRelayGroup RelayGroupInfo
		{
			// This is null when the info is not a CustomRelayGroup.
			get { return this.Info as CustomRelayGroup; }
		}

		public override bool AddEntity(RelayOutputNode node)
		{
			ILinkedInfo groupInfo = this.Info as ILinkedInfo;
			// Nothing changes and false is returned when the info cannot hold links or already
			// links this node's Guid.
			if (groupInfo != null && !groupInfo.ContainChildLink(node.Guid))
			{
				// An Alert output is switched to relay-group mode before it is linked.
				if (node.Info is Alert)
				{
					(node.Info as Alert).SetMode(AlertMode.RelayGroup);
				}

				(this.Info as ILinkedInfo).AddChildLink(this, node);
				return true;
			}

			return false;
		}
	}
}
