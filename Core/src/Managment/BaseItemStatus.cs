/*
 * Holds only an item's color, read and written through ItemColor.
 */
namespace Core.Managment
{
	using System.Drawing;

	public class BaseItemStatus
	{
		public Color ItemColor
		{
			get { return this.itemColor; }
			set { this.itemColor = value; }
		}

		private Color itemColor;
	}
}
