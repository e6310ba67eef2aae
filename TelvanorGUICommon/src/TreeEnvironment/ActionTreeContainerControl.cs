/*
 * A tree view that pushes the user's node selection into `dataController` and rebuilds its context
 * menu once the data model is updated. Mouse-down and selection-changed events both go through
 * `NodeSelect`. `NodeSelect` reads the selected node's `Tag` as an `IGuid` and asks the controller
 * to select it. After a selection, the menu is prepared only if the model state is already
 * `Updated`. Otherwise `dataModel_DataModelStatusChanged` prepares it when the model later reports
 * `Updated`. `SubscribeControlEvents` and `UnsubscribeControlEvents` attach and detach that status
 * handler alongside the base class's own handlers.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Telvanor.GUI.Common.Visitors;
using Aga.Controls.Tree;
using Core.Commands;
using DataManager;
using DataManager.Events;
using Engine;
using Engine.Controls.Common;
using Engine.Controls.Menu;
using Point = System.Drawing.Point;

namespace Telvanor.GUI.Common.TreeEnvironment
{
    public class ActionTreeContainerControl : TreeContainerControl
    {
        public delegate CommonControlVisitor VisitorGetter();

        CommonControlVisitor currentVisitor;
        private System.ComponentModel.IContainer components;
        protected Engine.Controls.Menu.ContextMenuStripAdv contextNodeMenuStrip;

        public override void SubscribeControlEvents()
        {
            base.SubscribeControlEvents();

            dataModel.DataModelStatusChanged += this.dataModel_DataModelStatusChanged;
        }

        public override void UnsubscribeControlEvents()
        {
            base.UnsubscribeControlEvents();

            // Removing the same method group detaches the handler added in
            // `SubscribeControlEvents`.
            dataModel.DataModelStatusChanged -= this.dataModel_DataModelStatusChanged;
        }

        protected virtual void NodeSelect(object sender, EventArgs e)
        {
            // `currentNodeGuid` becomes null when nothing is selected or the `Tag` is not an
            // `IGuid`, and then nothing is sent to the controller.
            currentNodeGuid = (Tree.SelectedNode != null) ? Tree.SelectedNode.Tag as IGuid : null;

            if (currentNodeGuid != null)
            {
                // Only selections raised by this control's own `Tree` are forwarded; any other
                // sender only refreshes `currentNodeGuid`.
                if (Tree == sender)
                {
                    // Returns early when the controller already holds this node in this view mode,
                    // so it is not asked to select what it has.
                    if (dataController.GetSelectedNode() != null && dataController.GetSelectedNode().Guid == currentNodeGuid.GetGuid() && dataController.GetLastSelectedViewMode() == GetViewMode())
                        return;

                    dataController.SelectNode(this, currentNodeGuid.GetGuid(), GetViewMode());                        
                }
            }
        }

        void tvMain_MouseDown(object sender, MouseEventArgs e)
        {
            NodeSelect(sender, e);
        }

        protected override void tvMain_SelectionChanged(object sender, EventArgs e)
        {
            NodeSelect(sender, e);

            // While the model is not `Updated`, the menu is left alone; the status handler builds
            // it once the model reaches `Updated`.
            if (dataModel.GetState() != DataModelStatus.Updated)
                return;

            PrepareMenu();
        }

        protected virtual void dataModel_DataModelStatusChanged(object sender, ModelStatus e)
        {
            if (e.Status != DataModelStatus.Updated)
                return;

            PrepareMenu();            
        }

        protected CommonControlVisitor GetVisitor()
        {
            return currentVisitor;
        }

        protected void SetNewVisitor(CommonControlVisitor visitor)
        {
            currentVisitor = visitor;
        }

        protected override System.Collections.Generic.ICollection<PairNodes> GetSelectedNodes()
        {
            var list = new System.Collections.Generic.List<PairNodes>();

            // Ordering by `Row` makes the result follow the on-screen order rather than the order
            // of `Tree.SelectedNodes`. Nodes whose `Tag` is not a `TreeEntity` are dropped.
            foreach (var data in from node in Tree.SelectedNodes
                                 orderby node.Row
                                 select node != null ? node.Tag as TreeEntity : null)
            {
                if (data!=null)
                    list.Add(new PairNodes(data.CustomNode, data.ParentGuid));
            }

            return list;
        }

        protected override bool NeedAditionalNodeDrawing()
        {
            return true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.contextNodeMenuStrip = new Engine.Controls.Menu.ContextMenuStripAdv();
            this.contextNodeMenuStrip.SuspendLayout();
            // 
            // contextNodeMenuStrip
            // 
            this.contextNodeMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tempItemToolStripMenuItem});
            this.contextNodeMenuStrip.Name = "ContextNodeMenuStrip";
            this.contextNodeMenuStrip.Size = new System.Drawing.Size(127, 26);
            this.contextNodeMenuStrip.ResumeLayout(false);
            // 
            // mainTreeView
            // 
            this.mainTreeView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tvMain_MouseDown);
        }
    }
}
