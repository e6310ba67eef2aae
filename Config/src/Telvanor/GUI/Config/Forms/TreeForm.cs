/*
 * Hosts a config panel that fills the form, and saves and restores the form's state as XML. Saving
 * serialises the form under a TreeForm element, and loading hands each savable child control the
 * first element named after it.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Telvanor.Configuration;
using Telvanor.GUI.Common.Forms.FormManager;
using Telvanor.GUI.Common.Properties;
using Localization;

using System.Drawing;
using System.Xml;

namespace Telvanor.GUI.Config.Forms
{
	public class TreeForm : RegisteredForm, ISavableControl
	{
		public static readonly System.Guid ID;

		private IContainer components;

		private ConfigPanel treeWidget;
		
		static TreeForm()
		{
			ID = new System.Guid("5A7CD260-62A5-46e7-A76D-2C2C8C4CAA4A");
		}

		public TreeForm()
		{
			InitializeComponent();
		}

		private void Localize()
		{
			((System.Windows.Forms.Control) this).Text = LocString.KeyToString("FORM_TITLE_STREAMS");
		}

		protected override void OnCreateControl()
		{
			base.OnCreateControl();
			Localize();
		}

		public override System.Guid GetFormID()
		{
			return ID;
		}

		/// <summary>
		/// Creates an element named TreeForm in no namespace and lets ControlSerializer write the
		/// form's state into it; the node is not appended, so the caller must attach the returned
		/// node.
		/// </summary>
		public XmlNode SaveConfiguration(XmlDocument mainXmlDocument)
		{
			XmlNode xmlNode = mainXmlDocument.CreateNode(XmlNodeType.Element, "TreeForm", string.Empty);
			ControlSerializer.SaveControl(this, xmlNode, mainXmlDocument);
			return xmlNode;
		}

		/// <summary>
		/// Input that is not an XML element is ignored. Only direct child controls that implement
		/// ISavableControl are restored, each from the first descendant element whose tag equals
		/// its Name; when none matches, the indexer yields null and the control keeps its current
		/// state.
		/// </summary>
		public void LoadConfiguration(XmlNode xmlConfiguration) {
			System.Xml.XmlElement element = xmlConfiguration as System.Xml.XmlElement;
			if (element == null) {
				return;
			}
			foreach (System.Windows.Forms.Control control in ((System.Windows.Forms.Control) this).Controls) {
				if (!(control is ISavableControl)) {
					continue;
				}
				System.Xml.XmlNode controlNode = element.GetElementsByTagName(control.Name)[0];
				if (controlNode == null)
				{
					continue;
				}
				((ISavableControl) control).LoadConfiguration(controlNode);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			treeWidget = new ConfigPanel();
			((System.Windows.Forms.Control) this).SuspendLayout();
			((System.Windows.Forms.Control) treeWidget).Dock = DockStyle.Fill;
			((System.Windows.Forms.Control) treeWidget).Location = new Point(0, 0);
			((System.Windows.Forms.Control) treeWidget).Name = "treeWidget";
			((System.Windows.Forms.Control) treeWidget).Size = new Size(284, 264);
			((System.Windows.Forms.Control) treeWidget).TabIndex = 0;
			((System.Windows.Forms.Form) this).ClientSize = new Size(284, 264);
			((System.Windows.Forms.Control) this).Controls.Add((System.Windows.Forms.Control) treeWidget);
			((System.Windows.Forms.Control) this).Name = "TreeForm";
			((System.Windows.Forms.Form) this).Icon = Resources.master;
			base.CloseButtonVisible = false;
			((System.Windows.Forms.Control) this).ResumeLayout(false);
		}
	}
}
