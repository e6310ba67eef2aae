/*
 * Hosts a ToolStripContainer that fills the control, names its four edge panels with shared
 * constants, and saves and restores toolbar placement as XML. SaveConfiguration writes every
 * visible toolbar from the four panels under one element. While the main window is minimized it
 * instead returns a copy of the XML last given to LoadConfiguration. LoadConfiguration detaches
 * the top panel's toolbars, lets ToolStripSerializer read each one's settings and target parent
 * name, then reattaches them by that name. The three drag handlers share one ToolStripDraging
 * instance that records the start panel and position of a drag.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using Telvanor.Configuration;

namespace Engine.Controls.Common
{
	/// <summary>
	/// На основе этого контрола необходимо создавать другие контролы, которые используют ToolStripContainer для размещения
	/// дочерних тулбаров.
	/// </summary>
	public class CommonContainerControl : UserControl, ISavableControl
	{
		/// <summary>
		/// Element last passed to LoadConfiguration; it stays null until then, or if the node given
		/// was not an element.
		/// </summary>
		protected XmlElement currentConfig;

		public CommonContainerControl()
		{
			InitializeComponent();

			// LoadConfiguration finds parents by name through Controls.Find, so a stored parent
			// name can only match a panel named here.
			toolStripContainer.TopToolStripPanel.Name = CommonConstants.TOP_TOOLBAR_PANEL_NAME;
			toolStripContainer.BottomToolStripPanel.Name = CommonConstants.BOTTOM_TOOLBAR_PANEL_NAME;
			toolStripContainer.LeftToolStripPanel.Name = CommonConstants.LEFT_TOOLBAR_PANEL_NAME;
			toolStripContainer.RightToolStripPanel.Name = CommonConstants.RIGHT_TOOLBAR_PANEL_NAME;
		}

		/// <summary>
		/// Отображает/скрывает полоски с тулбарами
		/// </summary>
		/// <param name="value"></param>
		public void SetVisibleToolStripPanel(bool value)
		{
			// One flag drives all four edges, so the panels cannot be toggled separately through
			// this method.
			toolStripContainer.TopToolStripPanelVisible = value;
			toolStripContainer.BottomToolStripPanelVisible = value;
			toolStripContainer.LeftToolStripPanelVisible = value;
			toolStripContainer.RightToolStripPanelVisible = value;
		}

		private readonly ToolStripDraging toolStripDraging = new ToolStripDraging();

		#region ISavableControl Members

		/// <summary>
		/// Non-ToolStrip children and hidden toolbars are skipped, so a hidden toolbar leaves no
		/// entry in the saved XML.
		/// </summary>
		protected static void SerializeToolStrips(ToolStripPanel toolStripPanel, XmlNode node, XmlDocument mainXmlDocument)
		{
			ToolStrip toolStrip;
			foreach (Control control in toolStripPanel.Controls)
			{
				toolStrip = control as ToolStrip;
				if (toolStrip is null)
					continue;

				if (toolStrip.Visible)
					node.AppendChild(ToolStripSerializer.Serialize(toolStrip, mainXmlDocument));
			}
		}

		public virtual XmlNode SaveConfiguration(XmlDocument mainXmlDocument)
		{
			// If no open form has this name, form is null, the null-conditional comparison is
			// false, and a full save runs.
			Form form = Application.OpenForms[CommonConstants.MAIN_WINDOW_FORM];

			if (form?.WindowState == FormWindowState.Minimized)
			{
				// Форма сейчас свёрнута, и никакие настройки не нужно записывать
				if (currentConfig is null)
					return null;

				// в данном случае создаём "неглубокую копию" ранее загруженных настроек
				// ПРИМЕЧАНИЕ: неглубокая копия - это узел только первого уровня вложенности
				XmlNode shallowCopy = mainXmlDocument.CreateNode(XmlNodeType.Element, currentConfig.Name, string.Empty);
				// Only the child content is copied into a new element owned by mainXmlDocument;
				// attributes of currentConfig are not carried over.
				shallowCopy.InnerXml = currentConfig.InnerXml;

				return shallowCopy;
			}

			XmlNode node = mainXmlDocument.CreateNode(XmlNodeType.Element, CommonConstants.TOOLSTRIP_PANEL, string.Empty);

			// All toolbars become siblings under one node, in the order top, bottom, left, right.
			SerializeToolStrips(toolStripContainer.TopToolStripPanel, node, mainXmlDocument);
			SerializeToolStrips(toolStripContainer.BottomToolStripPanel, node, mainXmlDocument);
			SerializeToolStrips(toolStripContainer.LeftToolStripPanel, node, mainXmlDocument);
			SerializeToolStrips(toolStripContainer.RightToolStripPanel, node, mainXmlDocument);

			return node;
		}

		public virtual void LoadConfiguration(XmlNode xmlConfiguration)
		{
			currentConfig = xmlConfiguration as XmlElement;

			if (currentConfig is null)
				return;

			// Takes the first matching descendant at any depth; with no match the XmlNodeList
			// indexer yields null, which the check below handles.
			XmlNode node = currentConfig.GetElementsByTagName(CommonConstants.TOOLSTRIP_PANEL)[0];

			if (node != null)
			{
				toolStripContainer.TopToolStripPanel.SuspendLayout();
				try
				{
					List<ToolStrip> toolStrips = new List<ToolStrip>();

					// Only toolbars now in the top panel are restored. They are gathered into a
					// list first because setting Parent to null removes them from the Controls
					// collection being enumerated.
					foreach (Control control in toolStripContainer.TopToolStripPanel.Controls)
					{
						ToolStrip toolStrip = control as ToolStrip;
						if (toolStrip is object)
							toolStrips.Add(toolStrip);
					}

					foreach (ToolStrip toolStrip in toolStrips)
						toolStrip.Parent = null;

					{
						// загружаем тулбары и запоминаем в словаре их будущих родителей
						Dictionary<ToolStrip, string> parents = new Dictionary<ToolStrip, string>();

						foreach (ToolStrip toolStrip in toolStrips)
							parents.Add(toolStrip, ToolStripSerializer.Deserialize(toolStrip, node, false));

						// восстанавливаем родительскую связь
						foreach (KeyValuePair<ToolStrip, string> pair in parents)
						{
							// An empty or unknown name leaves Parent null from the detach above,
							// so the toolbar falls back to the top panel. A toolbar whose stored
							// name is the left panel's name goes to the left panel.
							if (pair.Value != string.Empty)
							{
								Control[] n = Controls.Find(pair.Value, true);
								if (n.Length > 0 && n[0] != null)
									pair.Key.Parent = n[0];
							}
							if (pair.Key.Parent is null)
								pair.Key.Parent = toolStripContainer.TopToolStripPanel;
						}
					}
				}
				finally
				{
					toolStripContainer.TopToolStripPanel.ResumeLayout();
				}
			}
		}

		#endregion		

		#region Dragging

		protected void toolStrip_BeginDrag(object sender, EventArgs e)
		{
			ToolStrip toolStrip = sender as ToolStrip;
			if (toolStrip != null)
			{
				toolStripDraging.IsDrag = true;
				// If the toolbar is not inside a ToolStripPanel, the recorded parent becomes null.
				toolStripDraging.Parent = toolStrip.Parent as ToolStripPanel;
				toolStripDraging.Location = toolStrip.Location;
			}
		}

		protected void toolStrip_EndDrag(object sender, EventArgs e)
		{
			toolStripDraging.IsDrag = false;

			ToolStrip toolStrip = sender as ToolStrip;
			if (toolStrip != null)
			{
				// For a toolbar inside a panel, Parent.Parent is the panel's container. A drop in
				// the container held by toolStripDraging is kept; any other drop moves the toolbar
				// back to the recorded panel and position.
				ToolStripContainer c = toolStrip.Parent.Parent as ToolStripContainer;
				if (c == toolStripDraging.ToolStripContainer)
					return;

				toolStrip.Parent.Controls.Remove(toolStrip);
				toolStripDraging.Parent.Controls.Add(toolStrip);

				toolStrip.Location = toolStripDraging.Location;
			}
		}

		protected void toolStrip_LocationChanged(object sender, EventArgs e)
		{
			ToolStrip toolStrip = sender as ToolStrip;

			// Only moves within the start panel update the recorded position, so a rejected drop
			// returns the toolbar to its last spot there.
			if (toolStrip != null)
				if (toolStripDraging.IsDrag &&
					toolStripDraging.Parent == toolStrip.Parent)
				{
					toolStripDraging.Location = toolStrip.Location;
				}
		}

		#endregion // dragging		

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// The designer components container is disposed only on explicit disposal, not
				// from a finalizer path.
				if (components != null)
				{
					components.Dispose();
				}
			}

			base.Dispose(disposing);
		}

		private IContainer components;

		public ToolStripPanel TopToolStripPanel;

		public ToolStripContainer toolStripContainer;

		private void InitializeComponent()
		{
			toolStripContainer = new ToolStripContainer();
			toolStripContainer.SuspendLayout();
			SuspendLayout();
			// 
			// toolStripContainer
			// 
			toolStripContainer.ContentPanel.Size = new Size(296, 93);
			toolStripContainer.Dock = DockStyle.Fill;
			toolStripContainer.Location = new Point(0, 0);
			toolStripContainer.Name = "toolStripContainer";
			toolStripContainer.Size = new Size(296, 118);
			toolStripContainer.TabIndex = 0;
			toolStripContainer.Text = "toolStripContainer";
			// 
			// CommonContainerControl
			// 
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(toolStripContainer);
			Name = "CommonContainerControl";
			Size = new Size(296, 118);
			toolStripContainer.ResumeLayout(false);
			toolStripContainer.PerformLayout();
			ResumeLayout(false);
		}
	}
}
