/*
 * Menu classes that draw images for hosted-control items and limit where context-menu shortcuts
 * fire. ContextMenuStripAdv draws a 16x16 image at the left of each item whose class derives
 * directly from ToolStripControlHostAdv, then lets the base paint. ToolStripDropDownButtonAdv and
 * ToolStripMenuItemAdv return ContextMenuStripAdv as their drop-down, so their submenus get that
 * drawing. ToolStripMenuItemAdv runs a shortcut only when the focused control, or one of its
 * parents, owns the item's top-level context menu.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Windows.Forms.Design;
using System.Runtime.InteropServices;

namespace Engine.Controls.Menu
{
	[ClassInterface(ClassInterfaceType.AutoDispatch)]
	[ComVisible(true)]
	public class ContextMenuStripAdv : ContextMenuStrip
	{
		protected override void OnPaint(PaintEventArgs e)
		{
			for (int i = 0; i < Items.Count; i++)
			{
				// A failure while drawing one item is swallowed, so the remaining items still get
				// their images.
				try
				{
					if (Items[i].Image != null && Items[i].GetType().BaseType == typeof(ToolStripControlHostAdv))
					{
						// The image is rescaled to 16x16 because the fixed offsets below assume
						// that size.
						var sourceImage = new Bitmap(Items[i].Image, 16, 16);
						var x = 0 + 5;
						// Centers the image vertically in the item: Bounds.Y 20 and Height 22 give
						// 20 + 11 - 8 = 23, so it covers rows 23 to 39.
						var y = Items[i].Bounds.Y + Items[i].Bounds.Height / 2 - 8;
						e.Graphics.DrawImage(sourceImage, x, y);
					}
				}
				catch (Exception) { }
			}
			base.OnPaint(e);
		}
	}

	/// <summary>
	/// Элемент дерева меню для ContextMenuStrip
	/// </summary>
	[ToolStripItemDesignerAvailability(ToolStripItemDesignerAvailability.ToolStrip | 
                                       ToolStripItemDesignerAvailability.MenuStrip | 
                                       ToolStripItemDesignerAvailability.ContextMenuStrip)]
	[System.ComponentModel.DefaultProperty("Items")]
	public class ToolStripControlHostAdv : ToolStripControlHost
	{
		public ToolStripControlHostAdv(Control c) : base(c)
		{
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[DefaultValue(null)]
		[Browsable(true)]
		public override Image Image
		{
			get { return base.Image; }
			set
			{
				Image imageBuffer = value;
				
				base.Image = imageBuffer;
			}
		}
	}

	[System.ComponentModel.DefaultProperty("Items")]
	[ToolStripItemDesignerAvailability(ToolStripItemDesignerAvailability.ToolStrip)]
	public class ToolStripDropDownButtonAdv : ToolStripDropDownButton
	{
		public ToolStripDropDownButtonAdv(string text, Image image, EventHandler onClick)
			: base(text, image, onClick)
		{
		}

		protected override ToolStripDropDown CreateDefaultDropDown()
		{
			return new ContextMenuStripAdv();
		}
	}

	/// <summary>
	/// Элемент дерева меню для MainMenuStrip
	/// </summary>
	[System.ComponentModel.DefaultProperty("Items")]
	[ToolStripItemDesignerAvailability(ToolStripItemDesignerAvailability.ContextMenuStrip)]
	public class ToolStripMenuItemAdv : ToolStripMenuItem
	{
		public ToolStripMenuItemAdv(string text, Image image, EventHandler onClick)
			: base(text, image, onClick)
		{
		}

		/// <summary>
		/// Windows Forms lets a context menu's shortcut act only while its control (or one inside it) has the focus; Mono
		/// fires the items of every menu of the form, so a hidden tab's Удалить (Delete) removed that tab's node
		/// </summary>
		protected override bool ProcessCmdKey(ref Message m, Keys keyData)
		{
			// Climbs to the root item, because only that item's Owner is the context menu itself.
			ToolStripItem top = this;
			while (top.OwnerItem != null)
				top = top.OwnerItem;
			var menu = top.Owner as ContextMenuStrip;
			Control focused = Control.FromHandle(m.HWnd);
			// Stops at the first control up the parent chain whose ContextMenuStrip is this menu;
			// focused ends null when there is none.
			while (menu != null && focused != null && focused.ContextMenuStrip != menu)
				focused = focused.Parent;
			// Items whose root is not in a ContextMenuStrip keep the normal shortcut handling.
			return (menu == null || focused != null) && base.ProcessCmdKey(ref m, keyData);
		}

		protected override ToolStripDropDown CreateDefaultDropDown()
		{
			return new ContextMenuStripAdv();
		}
	}
}
