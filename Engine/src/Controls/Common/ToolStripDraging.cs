using System.Drawing;
using System.Windows.Forms;

namespace Engine.Controls.Common
{
	/// <summary>
	/// Перетаскивание тулбара: откуда он взят (панель и место), чтобы вернуть его туда,
	/// если его бросили в чужой контейнер тулбаров.
	/// </summary>
	internal sealed class ToolStripDraging
	{
		/// <summary>Тулбар сейчас перетаскивается.</summary>
		public bool IsDrag { get; set; }

		/// <summary>Панель, с которой тулбар взят.</summary>
		public ToolStripPanel Parent { get; set; }

		/// <summary>Последнее место тулбара на этой панели.</summary>
		public Point Location { get; set; }

		/// <summary>Контейнер тулбаров, которому принадлежит панель.</summary>
		public ToolStripContainer ToolStripContainer
		{
			// Null while no panel is recorded, or when the panel is not directly inside a
			// ToolStripContainer.
			get { return Parent == null ? null : Parent.Parent as ToolStripContainer; }
		}
	}
}
