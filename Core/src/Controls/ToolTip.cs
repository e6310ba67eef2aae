/*
 * Plain mutable holder pairing a text with an image key; it has no behaviour of its own.
 */
namespace Core.Controls
{
	public class ToolTip
	{
		private string imageKey;
		private string text;
		public string ImageKey
		{
			get
			{
				return imageKey;
			}
			set
			{
				imageKey = value;
			}
		}
		public string Text
		{
			get
			{
				return text;
			}
			set
			{
				text = value;
			}
		}
	}
}
