/*
 * Sets a user node's display text from its key and name, and sets its address from the info number
 * when it is not being loaded.
 */
namespace Core.tree
{
	using System.Windows.Forms;
	using System.Xml.Serialization;

	using Localization;
	using Core.Exceptions;
	using Core.DeviceTypes;

	public class RROPUserTreeNode : HWUserTreeNode
	{
		public override void AcceptVisitor<T>(T context, Utils.IVisitor<T> visitor)
		{
			// The cast routes the visit to the visitor's HWUserTreeNode overload.
			visitor.Visit(context, (HWUserTreeNode)this);
		}

		public override void RenameNode(string name, bool load)
		{
			this.CustomName = name;
			if (!load)
			{
				// During load, the stored address is kept; otherwise info number 5 gives address
				// "5".
				this.CustomAddres = this.Info.Number.ToString();
			}
            
            if (!string.IsNullOrEmpty(name))
            {
                this.Text = string.Format("{0}{1}", this.CustomKey, name);
            }
            else
            {
                this.Text = this.CustomKey;
            }
		}
	}
}
