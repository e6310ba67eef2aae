/*
 * A control node whose address joins the parent device's number with its own, so parent 2 and own
 * number 7 give "2.7".
 */
namespace Core.tree
{
	using System.Windows.Forms;
	using System.Xml.Serialization;

	using Localization;
	using Core.Exceptions;
	using Core.DeviceTypes;

	public class SegmentControlTreeNode : RropTreeNode
	{
		public override void AcceptVisitor<T>(T context, Utils.IVisitor<T> visitor)
		{
			visitor.Visit(context, this);
		}

		public override void RenameNode(string name, bool load)
		{
			this.CustomName = name;
			if (!load)
			{
				// When not loading, the parent's info must be a DeviceCustomInfo, since the
				// as-cast otherwise gives null.
				DeviceCustomInfo parentDevice = this.ParentNode.Info as DeviceCustomInfo;
				this.CustomAddres = string.Format("{0}.{1}", parentDevice.Number, this.Info.Number);
			}

			if (!string.IsNullOrEmpty(name))
			{
				this.Text = string.Format("{0}{1}", this.CustomKey, name);
			}
			else
			{
				this.Text = string.Format("{0}", this.CustomKey);
			}
		}
	}
}
