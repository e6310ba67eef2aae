/*
 * Sets indication colors for delay values. Only the exact key "@+ManagmentDelay" gets foreground
 * RGB (0, 204, 0); any other value is black, and the background is always white.
 */
using System.Drawing;
using Core.Attributes;

namespace Core.Managment
{
	public class DelaysIndication : IManagmentItemIndication
	{
		public Color GetColorByValue(string value)
		{
			switch (value)
			{
				case "@+ManagmentDelay":
					return Color.FromArgb(0, 204, 0);
				default:
					return Color.Black;
			}
		}

		public Color GetBackColorByValue(string value)
		{
			return Color.White;
		}
	}
}
