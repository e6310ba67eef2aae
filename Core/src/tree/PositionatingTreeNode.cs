/*
 * Adds an integer top/left position to a tree node and carries it through XML. Load reads the
 * optional attributes before the base loader runs, and Save lets the base build the element before
 * writing both attributes onto it.
 */
namespace Core.tree
{
	using System;
	using System.Xml;
	using System.Windows.Forms;
	using System.Xml.Serialization;

	using Localization;
	using Core.Exceptions;
	using Core.DeviceTypes;

	public class PositionatingTreeNode : CustomTreeNode
	{
		public int top;
		public int left;

		/// <summary>
		/// Minus one marks a position that was never set. A loaded node without the attribute keeps
		/// that value.
		/// </summary>
		public PositionatingTreeNode()
		{
			top = -1;
			left = -1;
		}

		public override void Load(XmlNode node)
		{
			if (node.Attributes["top"] != null)
			{
				// On unparsable text, TryParse writes 0 into the field, so a bad attribute yields
				// 0 rather than -1.
				int.TryParse(node.Attributes["top"].Value, out this.top);
			}
			if (node.Attributes["left"] != null)
			{
				int.TryParse(node.Attributes["left"].Value, out this.left);
			}

			base.Load(node);
		}

		public override global::System.Xml.XmlNode Save(global::System.Xml.XmlDocument document, Guid id)
		{
			XmlNode node = base.Save(document, id);

			XmlNode atribute1 = document.CreateNode(XmlNodeType.Attribute, "top", string.Empty);
			atribute1.Value = this.top.ToString();
			// SetNamedItem replaces an existing attribute of the same name instead of adding a
			// second one.
			node.Attributes.SetNamedItem(atribute1);

			XmlNode atribute2 = document.CreateNode(XmlNodeType.Attribute, "left", string.Empty);
			atribute2.Value = this.left.ToString();
			node.Attributes.SetNamedItem(atribute2);

			return node;
		}
	}
}
