/*
 * Sets up the tree-based property form for relay (output) configuration. The constructor installs
 * the drag-over, drag-drop and description visitors, and SetVisitor later replaces the tree
 * visitor and description visitor to match the data model's builder type. AdditionalDrawing tints
 * a node blue when its downward related elements include the currently selected node. The view
 * mode, form type and menu builder overrides give this form its identity in the shared base class.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using Localization;
using Telvanor.Configuration;
using WeifenLuo.WinFormsUI.Docking;
using DataManager.Events;
using Core.tree;
using Core.tree.TreeBuilders;
using Engine;
using Engine.MenuBuilders;
using Engine.Dialogs;
using Aga.Controls.Tree;
using Aga.Controls.Tree.NodeControls;

using Telvanor.GUI.Common.Visitors;
using Telvanor.GUI.Common.TreeEnvironment;
using Telvanor.GUI.Common.Visitors.Relays;
using BshsSystem = Telvanor.GUI.Common.Visitors.Relays.BshsSystem;
using MshsSystem = Telvanor.GUI.Common.Visitors.Relays.MshsSystem;

using Telvanor.GUI.Config.MenuBuilders;

namespace Telvanor.GUI.Config.Controls.RelaysForm
{
    [ToolboxItem(true)]
    public class RelayPropertyForm : CommonPropertyForm
    {
        public RelayPropertyForm()
            : base()
        {
            // The drag-drop visitor takes the base form's controller, node collection and deleter,
            // and the view mode in effect at construction time.
            dragOverVisitor = new RelayFormDragOverVisitor();
            dragDropVisitor = new RelayFormDragDropVisitor(dataController, GetVisitor, nodes, GetViewMode(), NodeDeleter);
            descriptionVisitor = new DescriptionVisitor(GetViewMode(), dataController);
        }

        public override int GetViewMode()
        {
            return (int)Telvanor.GUI.Common.Consts.ViewModes.OutputsConfig;
        }

        protected override void SetVisitor()
        {
            // Bshs and Mshs archives get their own visitor and description visitor pair; SkuAsu,
            // ArchiveSimple and any other type share the common pair.
            switch (dataModel.GetModelType())
            {
                case BuilderTypeEnum.SkuAsu:
                    SetNewVisitor(new Visitor(treeModel, nodes, dataController, GetHolder()));
                    descriptionVisitor = new DescriptionVisitor(GetViewMode(), dataController);
                    break;
                case BuilderTypeEnum.ArchiveSimple:
                    SetNewVisitor(new Visitor(treeModel, nodes, dataController, GetHolder()));
                    descriptionVisitor = new DescriptionVisitor(GetViewMode(), dataController);
                    break;
                case BuilderTypeEnum.ArchiveBshs:
                    SetNewVisitor(new BshsSystem.Visitor(treeModel, nodes, dataController, GetHolder()));
                    descriptionVisitor = new BshsSystem.DescriptionVisitor(GetViewMode(), dataController);
                    break;
                case BuilderTypeEnum.ArchiveMshs:
                    SetNewVisitor(new MshsSystem.Visitor(treeModel, nodes, dataController, GetHolder()));
                    descriptionVisitor = new MshsSystem.DescriptionVisitor(GetViewMode(), dataController);
                    break;
                default:
                    SetNewVisitor(new Visitor(treeModel, nodes, dataController, GetHolder()));
                    descriptionVisitor = new DescriptionVisitor(GetViewMode(), dataController);
                    break;
            }
        }

        protected override bool NeedAditionalNodeDrawing()
        {
            return true;
        }

		/// <summary>
		/// Left empty, so node invalidation notifications from the data model do nothing in this
		/// form.
		/// </summary>
		protected override void DataModel_NodesInvalidate(object sender, NodesArgs e)
		{
		}

		protected override void AdditionalDrawing(Aga.Controls.Tree.TreeNodeAdv nodeAdv, Aga.Controls.Tree.NodeControls.DrawEventArgs e)
		{
			base.AdditionalDrawing(nodeAdv, e);
			var selectedNode = dataModel.GetSelectedNode();
			// Highlighting needs a selected node and a last selected view mode of 100 or higher;
			// otherwise the text color from the base drawing is kept.
			if (selectedNode == null || dataController.GetLastSelectedViewMode() < 100)
				return;
			var d_e = nodeAdv.Tag as IContainCustomTreeNode;
			if (d_e == null)
				return;
			var node = d_e.GetCustomTreeNode();
			// If the selected node's Guid is in this node's related-elements-down list, the text
			// is drawn blue; otherwise it is set to Color.Empty, which clears an earlier
			// highlight.
			var color = node.Info.GetRelatedElementsDown().Contains(selectedNode.Guid) ? Color.Blue : Color.Empty;
			e.TextColor = color;
		}

        protected override CommonPropertyFormTypes GetFormType()
        {
            return CommonPropertyFormTypes.Relays;
        }

        protected override IMenuBuilder GetMenuBuilder()
        {
            return new RelayMenuBuilder();
        }
    }
}
