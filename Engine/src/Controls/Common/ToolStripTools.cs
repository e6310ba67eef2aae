using System;
using System.Windows.Forms;

namespace Engine.Controls.Common
{
	/// <summary>
	/// Кнопки тулбара для пунктов меню.
	/// </summary>
	public static class ToolStripTools
	{
		/// <summary>
		/// Кнопка, повторяющая пункт меню: его картинку, подсказку и доступность; нажатие выполняет пункт.
		/// </summary>
		public static ToolStripButton CreateToolStripButton(ToolStripDropDownItem item)
		{
			// Image only when the item has one, else text; an empty tooltip falls back to the
			// item's text.
			var button = new ToolStripButton(item.Text, item.Image)
			{
				Name = item.Name,
				DisplayStyle = item.Image != null ? ToolStripItemDisplayStyle.Image : ToolStripItemDisplayStyle.Text,
				ToolTipText = string.IsNullOrEmpty(item.ToolTipText) ? item.Text : item.ToolTipText,
				Enabled = item.Enabled,
				Visible = item.Available
			};
			// These handlers link button and item both ways and are never removed, so the item
			// keeps the button referenced while it lives.
			button.Click += (sender, e) => item.PerformClick();
			item.EnabledChanged += (sender, e) => button.Enabled = item.Enabled;
			item.VisibleChanged += (sender, e) => button.Visible = item.Available;
			return button;
		}
	}
}
