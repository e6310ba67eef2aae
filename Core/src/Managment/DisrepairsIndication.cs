/*
 * Sets indication colors for repair values. Only the exact key "@+ManagmentRepair" gets background
 * RGB (255, 204, 102); any other value gets white, and the foreground is always black.
 */
using System.Drawing;
using Core.Attributes;

namespace Core.Managment
{
	public class DisrepairsIndication : IManagmentItemIndication
	{
		public Color GetColorByValue(string value)
		{
			return Color.Black;
		}

		public Color GetBackColorByValue(string value)
		{
			switch (value)
			{
				case "@+ManagmentRepair":
					return Color.FromArgb(255, 204, 102);
				default:
					return Color.White;
			}
		}
	}
}
