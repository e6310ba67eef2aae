/*
 * A positioned output node. It builds its text from its key and name and passes the
 * programmed-state reset to the device node above it.
 */
namespace Core.tree
{
	using System.Windows.Forms;
	using System.Xml.Serialization;

	using Localization;
	using Core.Exceptions;
	using Core.DeviceTypes;
	using Core.tree.Utils;

	public class RelayOutputNode : PositionatingTreeNode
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
            
            // A null or empty name leaves the key alone as the text.
            this.Text = !string.IsNullOrEmpty(name) ? string.Format("{0}{1}", this.CustomKey, name) : this.CustomKey;
		}

		public BaseOutputInfo GetRelayInfo()
		{
			// This is null when the info is not a BaseOutputInfo.
			return this.Info as BaseOutputInfo;
		}

		public bool Load()
		{
			return true;
		}

		public override bool DropProgrammed()
		{
			DeviceTreeNode deviceNode = this.ParentNode as DeviceTreeNode;
			// With no DeviceTreeNode parent, nothing is reset and false is returned.
			return deviceNode != null ? deviceNode.DropProgrammed() : false;
		}

	}
}
