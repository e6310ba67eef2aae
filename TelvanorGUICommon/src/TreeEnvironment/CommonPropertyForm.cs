/*
 * A WinForms tree control that shows the data model's node hierarchy, keeps it in step with model
 * events, and handles drag-and-drop between its nodes. The constructor subscribes to the data
 * model, event manager and localization events. Handlers that can arrive off the UI thread
 * re-enter through Invoke on the main form or on the control. Visitors build the TreeEntity views,
 * and the `nodes` index maps each model Guid to every entity that currently shows it. Adds and
 * deletes raised while the model is in a transaction are queued and replayed once the model is
 * back in Browse. DragEnter works out which nodes accept the dragged objects; DragOver and text
 * drawing read that result, and DragDrop applies it through dragDropVisitor.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Telvanor.Configuration;
using Telvanor.GUI.Common.Forms;
using Telvanor.GUI.Common.Forms.FormManager;
using Telvanor.GUI.Common.TreeEnvironment.DragDrop;
using Telvanor.GUI.Common.TreeEnvironment.DragOver;
using Aga.Controls.Tree;
using Aga.Controls.Tree.NodeControls;
using Core;
using Core.Common;
using Core.Exceptions;
using Core.Logger;
using Core.tree;
using Core.tree.Utils;
using DataManager.Events;
using Engine;
using Engine.Controls;
using Engine.Controls.Actions;
using Engine.Controls.Common;
using Localization;

#endregion

namespace Telvanor.GUI.Common.TreeEnvironment
{
    [ToolboxItem(true)]
    public class CommonPropertyForm : ActionTreeContainerControl
    {
        /// <summary>
        /// Fetched once at construction; it is the source of ConfigurationTabChangeEvent, which is
        /// routed to TabChangeEvent.
        /// </summary>
        private readonly EventManager _eventManager = ApplicationManager.Instance.GetEventManager();

        /// <summary>
        /// Index from a model Guid (and from a node/parent Guid pair) to the TreeEntity views in
        /// the tree. One Guid can have several entities when the node is shown under several
        /// parents, which is why handlers loop over GetNodes. Every removal from the tree must also
        /// remove the entries here, including those of descendants, as Deleter does.
        /// </summary>
        protected readonly NodesList nodes = new NodesList();
        protected CommonDescriptionVisitor descriptionVisitor;
        protected DragDropVisitor dragDropVisitor;

        protected DragOverVisitor dragOverVisitor;
        protected Cursor dragCursor;
        /// <summary>
        /// Optional; it stays null until SetNewEditVisitor is called, and while null
        /// DataModel_NodeEdit only refreshes the text decoration.
        /// </summary>
        private CommonEditVisitor _editVisitor;
        /// <summary>
        /// Holder captured by ThreadSafeLockTree when a project load starts and released by
        /// ThreadSafeUnlockTree when it ends; null at all other times.
        /// </summary>
        private ITreeHolder _holder;
        private TreeColumn _iconColumn;
        private TreeColumn _nodeColumn;
        /// <summary>
        /// Kept as a delegate instance so DataModel_NodeAddInvoke can pass it to Control.Invoke
        /// when it marshals to the UI thread.
        /// </summary>
        private readonly NodesAddHandler _synchroNodeAdd;
        /// <summary>
        /// Actions queued by DeferChange while the model is not in Browse. They are replayed in
        /// dataModel_DataModelStatusChanged and discarded when a new project is loaded.
        /// </summary>
        private readonly List<Action> _deferredChanges = new List<Action>();
        /// <summary>
        /// Drop candidates recomputed on every DragOver and then consumed by DragDrop.
        /// </summary>
        private readonly List<TreeEntity> _sourceNodes = new List<TreeEntity>();
        /// <summary>
        /// Default drop targets computed once per DragEnter. DragOver uses them when the mouse is
        /// not over any node.
        /// </summary>
        private readonly List<TreeEntity> _targetNodes = new List<TreeEntity>();
        /// <summary>
        /// Null outside a drag. During a drag it holds the address of every shown node that accepts
        /// the dragged objects; DragOver and NodeText_DrawText both read it.
        /// </summary>
        private Dictionary<PairGuids, TreeEntity> _validNodes;
        private IContainer components;

        protected CommonPropertyForm()
        {
            // Attaches the drag-and-drop handlers and lays out the tool strip container before the
            // model events below are wired.
            InitializeComponent();

            dataModel.DataNew += DataModel_NewProject;
            dataModel.NodeChangeView += DataModel_LinksChanged;
            // Node additions enter through DataModel_NodeAddInvoke, which moves them to the UI
            // thread. The delegate created on the next line is the target of that Invoke.
            dataModel.NodeAdd += DataModel_NodeAddInvoke;
            _synchroNodeAdd = new NodesAddHandler(DataModel_SynchroNodeAdd);
            dataModel.NodeChange += DataModel_NodeChanged;
            dataModel.NodeEdit += DataModel_NodeEdit;
            dataModel.AfterNodeDelete += DataModel_AfterNodeDelete;
            dataModel.NodeLinksChanged += DataModel_NodeLinksChanged;
            dataModel.DoubleClickEmited += DataModel_DoubleClickEmited;
            dataModel.DoneSomething += DataModel_DoneSomething;
            dataModel.NodesInvalidate += DataModel_NodesInvalidate;
            // Project loading is bracketed by BeginUpdate/EndUpdate on the visitor's holder, so
            // the tree does not redraw for each node while a project is loaded.
            dataModel.BeforeLoadProjectEvent += ThreadSafeLockTree;
            dataModel.AfterLoadProjectEvent += ThreadSafeUnlockTree;

            _eventManager.ConfigurationTabChangeEvent += TabChangeEvent;

            Tree.NodeMouseDoubleClick += Tree_NodeMouseDoubleClick;
            _Text.EditorShowing += _Text_EditorShowing;
            _Text.EditorHided += _Text_EditorHided;
            LocalizeStringFactory.Instance.LocalizationChanged += LocalizationChangedThreadSafe;

            // Adds the description column only in view modes 1 and 5; in the other modes the tree
            // keeps a single unnamed column.
            InitDescriptionColumn();

            toolStripsManager = new ToolStripsManager();

            Tree.DisplayDraggingNodes = true;
        }

        /// <summary>
        /// Returns a new wrapper around Tree on each call, not a cached instance.
        /// </summary>
        protected TreeHolder GetHolder()
        {
            return new TreeHolder(Tree);
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            InitializeComponentStringsLoc();
        }

        /// <summary>
        /// Rebuilds the whole tree from the root without expanding it, so every node text is
        /// produced again in the new language. The holder's EndUpdate sits in finally, so drawing
        /// resumes even if the rebuild throws.
        /// </summary>
        private void LocalizationChangedThreadSafe(object sender, LocalizeStringFactory.LocalizationChangedArgs e)
        {
            CommonControlVisitor visitor = GetVisitor();
            // без открытой конфигурации (корня нет) обновлять нечего
            if (visitor == null || dataController.GetRootNode(this) == null)
            {
                return;
            }
            ITreeHolder treeHolder = visitor.GetHolder();

            treeHolder.BeginUpdate();
            try
            {
                TreeUpdate(this, new DataEvent(dataController.GetRootNode(this).Guid, Guid.Empty), false);
            }
            finally
            {
                treeHolder.EndUpdate();
            }
        }

        /// <summary>
        /// Releases the holder captured by ThreadSafeLockTree. When called off the UI thread it
        /// re-enters itself through the main form. A failure in EndUpdate is logged, and _holder is
        /// cleared in every case so the next project load starts from a fresh holder.
        /// </summary>
        private void ThreadSafeUnlockTree(object sender, EventArgs e)
        {
            if (FormManager.Instance.MainForm.InvokeRequired)
            {
                FormManager.Instance.MainForm.Invoke(new EventHandler<EventArgs>(ThreadSafeUnlockTree), sender, e);
                return;
            }
            if (_holder == null)
            {
                return;
            }
            try
            {
                _holder.EndUpdate();
            }
            catch (Exception ex)
            {
                Log.Error("UnlockTree", ex);
            }
            finally
            {
                _holder = null;
            }
        }

        /// <summary>
        /// Begins a batched update on the current visitor's holder when a project load starts. The
        /// update stays open until ThreadSafeUnlockTree runs. With no visitor or no holder, nothing
        /// is locked, and the unlock then has nothing to release.
        /// </summary>
        private void ThreadSafeLockTree(object sender, EventArgs e)
        {
            if (FormManager.Instance.MainForm.InvokeRequired)
            {
                FormManager.Instance.MainForm.Invoke(new EventHandler<EventArgs>(ThreadSafeLockTree), sender, e);
                return;
            }
            CommonControlVisitor visitor = GetVisitor();
            if (visitor == null)
            {
                return;
            }
            _holder = visitor.GetHolder();
            if (_holder == null)
            {
                return;
            }
            _holder.BeginUpdate();
        }

        /// <summary>
        /// Rebuilds every listed node in place: its shown entities are removed and the model node
        /// is visited again under the chosen parents. Model Guids that no longer resolve are
        /// skipped.
        /// </summary>
        private void ThreadSafeProcessNodesInvalidate(object sender, NodesArgs e)
        {
            CommonControlVisitor visitor = GetVisitor();
            if (visitor == null)
            {
                return;
            }
            ITreeHolder treeHolder = visitor.GetHolder();
            if (treeHolder != null)
            {
                treeHolder.BeginUpdate();
            }

            try
            {
                foreach (Guid g in e.Guids)
                {
                    CustomTreeNode customNode = dataController.GetNode(this, g);

                    if (customNode == null)
                    {
                        continue;
                    }

                    // Target parents are computed before any deletion because Vision_NodeDelete
                    // sets Parent to null. When the node has no entities, the shown entities of
                    // its model parent are used instead. When neither is shown, nothing is rebuilt
                    // for that Guid.
                    ICollection<TreeEntity> sourceNodes = nodes.ContainsNode(g)
                                                              ? nodes.GetNodes(g)
                                                              : new List<TreeEntity>();
                    List<TreeEntity> targetNodes = sourceNodes.Any()
                                                       ? sourceNodes.Select(e12 => e12.Parent as TreeEntity).ToList()
                                                       : nodes.ContainsNode(customNode.ParentGuid)
                                                             ? nodes.GetNodes(customNode.ParentGuid).ToList()
                                                             : new List<TreeEntity>();

                    foreach (TreeEntity entity in sourceNodes)
                    {
                        Vision_NodeDelete(entity);
                    }

                    foreach (TreeEntity node in targetNodes)
                    {
                        customNode.AcceptVisitor(node, visitor);
                    }
                }
            }
            finally
            {
                if (treeHolder != null)
                {
                    treeHolder.EndUpdate();
                }
            }
        }

        /// <summary>
        /// Ensures ThreadSafeProcessNodesInvalidate always runs on the main form's thread, whether
        /// the event was raised there or on a worker thread.
        /// </summary>
        protected virtual void DataModel_NodesInvalidate(object sender, NodesArgs e)
        {
            if (FormManager.Instance.MainForm.InvokeRequired)
            {
                FormManager.Instance.MainForm.Invoke(new EventHandler<NodesArgs>(ThreadSafeProcessNodesInvalidate), sender, e);
            }
            else
            {
                ThreadSafeProcessNodesInvalidate(sender, e);
            }
        }

        /// <summary>
        /// Only repaints; the tree structure is left unchanged.
        /// </summary>
        private void DataModel_DoneSomething(object sender, EventArgs e)
        {
            Tree.Invalidate();
        }

        private void DataModel_LinksChanged(object sender, DataEvent e)
        {
            Tree.Invalidate();
        }

        /// <summary>
        /// Forwards the double-clicked entity's model Guid to the controller. The controller in
        /// turn raises DoubleClickEmited, which this form and others handle.
        /// </summary>
        protected virtual void Tree_NodeMouseDoubleClick(object sender, TreeNodeAdvMouseEventArgs e)
        {
            if (e.Node == null)
            {
                return;
            }

            var entity = (TreeEntity)e.Node.Tag;

            dataController.DoubleClick(this, entity.CustomNode.Guid);
        }

        /// <summary>
        /// Lets a derived form map a double-clicked Guid it does not show onto one it does.
        /// Guid.Empty means there is no substitute.
        /// </summary>
        protected virtual Guid GetAdvansedDblClickedNodes(Guid nodeGuid)
        {
            return Guid.Empty;
        }

        /// <summary>
        /// When this form raised the double-click, it opens the node's default editor for this view
        /// mode and logs any DefaultEditorException. When another form raised it, this form selects
        /// the first entity showing that Guid, or the substitute's first entity. If nothing
        /// matching is shown, it returns without a change.
        /// </summary>
        protected virtual void DataModel_DoubleClickEmited(object sender, DoubleClickEvent e)
        {
            if (sender == this)
            {
                CustomTreeNode customTreeNode = dataController.GetNode(this, e.NodeGuid);

                if (customTreeNode == null)
                {
                    return;
                }

                try
                {
                    customTreeNode.Info.ShowDefaultEditor(GetViewMode());
                }
                catch (DefaultEditorException deException)
                {
                    ApplicationManager.Instance.GetLogger().Error(deException.Message, deException);
                }
                return;
            }

            Guid nodeId = e.NodeGuid;

            if (!nodes.ContainsNode(nodeId))
            {
                nodeId = GetAdvansedDblClickedNodes(nodeId);
                if ((Guid.Empty == nodeId) || !nodes.ContainsNode(nodeId))
                {
                    return;
                }
            }

            var nodeList = new List<TreeEntity>(nodes.GetNodes(nodeId));

            if (nodeList.Count == 0)
            {
                return;
            }

            TreeEntity node = nodeList[0];

            TreeNodeAdv existNode = Tree.FindNodeByTag(node);

            if (existNode == null)
            {
                return;
            }

            Tree.SelectedNode = existNode;
        }

        /// <summary>
        /// ReinitView runs before the base layout, so the view is prepared before the control first
        /// lays out its children.
        /// </summary>
        protected override void InitLayout()
        {
            ReinitView();
            base.InitLayout();
        }

        /// <summary>
        /// In view modes 1 and 5 the tree gets two columns. Icon and text share the first column,
        /// 450 pixels wide, and a 100-pixel description column is bound to each entity's
        /// Description property.
        /// </summary>
        private void InitDescriptionColumn()
        {
            if ((GetViewMode() != 1) && (GetViewMode() != 5))
            {
                return;
            }

            Tree.UseColumns = true;

            _iconColumn = new TreeColumn(string.Empty, 450);
            Tree.Columns.Add(_iconColumn);

            nodeIcon1.ParentColumn = _iconColumn;
            _Text.ParentColumn = _iconColumn;

            _nodeColumn = new TreeColumn(LocString.KeyToString(CommonStrings.DescriptionLocKey), 100);

            Tree.Columns.Add(_nodeColumn);

            var text1 = new NodeTextBox {ParentColumn = _nodeColumn, DataPropertyName = "Description"};
            Tree.NodeControls.Add(text1);
        }

        /// <summary>
        /// Refreshes the description header when strings are localized. _nodeColumn is null in view
        /// modes without that column.
        /// </summary>
        protected override void InitializeComponentStringsLoc()
        {
            base.InitializeComponentStringsLoc();
            if (_nodeColumn != null)
            {
                _nodeColumn.Header = LocString.KeyToString(CommonStrings.DescriptionLocKey);
            }
        }

        /// <summary>
        /// Deletes one node from one parent by wrapping the pair in a one-element array for the
        /// controller, together with this form's view mode.
        /// </summary>
        protected void NodeDeleter(Guid nodeId, Guid parentId, bool silent)
        {
            var pair = new PairGuids[1];
            pair[0] = new PairGuids(nodeId, parentId);
            dataController.DeleteNode(this, pair, GetViewMode(), silent);
        }

        /// <summary>
        /// Adds the new nodes to the tree, then selects the first added node. The change is queued
        /// instead while the model is in a transaction. Selection prefers the entity under the
        /// exact parent from the event; otherwise it takes the first entity of that Guid that has a
        /// tree node. An event with no Guids adds nothing and selects nothing.
        /// </summary>
        protected virtual void DataModel_SynchroNodeAdd(object sender, DataNodesAddEvent e)
        {
            if (DeferChange(() => DataModel_SynchroNodeAdd(sender, e)))
            {
                return;
            }
            DataModel_NodeAdd(sender, e);
            PairGuids toSelect = null;

            if (e.Guids.Any())
            {
                toSelect = e.Guids.First();
            }
            else
            {
                return;
            }

            if (nodes.ContainsNode(toSelect.NodeGuid))
            {
                TreeNodeAdv selectedNode = null;
                if (nodes.ContainsNode(toSelect.NodeGuid, toSelect.ParentGuid))
                {
                    selectedNode = Tree.FindNodeByTag(nodes.GetNode(toSelect.NodeGuid, toSelect.ParentGuid));
                }
                if (selectedNode == null)
                {
                    ICollection<TreeEntity> coll = nodes.GetNodes(toSelect.NodeGuid);
                    foreach (TreeEntity entity in coll)
                    {
                        selectedNode = Tree.FindNodeByTag(entity);

                        if (selectedNode != null)
                        {
                            break;
                        }
                    }
                }
                if (selectedNode != null)
                {
                    Tree.EnsureVisible(selectedNode);
                    Tree.SelectedNode = selectedNode;
                }
            }
        }

        /// <summary>
        /// Queued changes belong to the previous project, so they are dropped before the full
        /// rebuild. The tree is then expanded and the menu rebuilt.
        /// </summary>
        protected virtual void DataModel_NewProject(object sender, DataEvent e)
        {
            _deferredChanges.Clear();
            TreeUpdate(sender, e, true);
            PrepareMenu();
        }

        /// <summary>
        /// In view mode 1, link changes raised by a BaseCustomInfo sender are ignored; all other
        /// senders and modes rebuild the node.
        /// </summary>
        private void DataModel_NodeLinksChanged(object sender, DataEvent e)
        {
            if ((sender is BaseCustomInfo) && (GetViewMode() == 1))
            {
                return;
            }

            NodeLinksChanged(sender, e);
        }

        /// <summary>
        /// Editing is refused when no node is current. Otherwise the entity is flagged EditMode
        /// while the inline text editor is open.
        /// </summary>
        private void _Text_EditorShowing(object sender, CancelEventArgs e)
        {
            if (Tree.CurrentNode == null)
            {
                e.Cancel = true;
                return;
            }
            var te = Tree.CurrentNode.Tag as TreeEntity;
            if (te != null)
            {
                te.EditMode = true;
                e.Cancel = false;
            }
        }

        /// <summary>
        /// Clears the edit flag and notifies the controller of the edit, but only if the model node
        /// still exists. The final Refresh redraws the text that was just edited.
        /// </summary>
        private void _Text_EditorHided(object sender, EventArgs e)
        {
            var te = Tree.CurrentNode.Tag as TreeEntity;
            if (te != null)
            {
                te.EditMode = false;
                CustomTreeNode node = dataController.GetNode(this, te.Guid);
                if (node != null)
                {
                    dataController.NodeEdited(this, te.Guid);
                }
            }
            Tree.Refresh();
        }

        /// <summary>
        /// Errors in the optional extra drawing are logged, so one bad node does not stop the tree
        /// from painting. During a drag, accepting nodes are drawn bold and all others gray;
        /// outside a drag the text is drawn unchanged.
        /// </summary>
        protected override void NodeText_DrawText(object sender, Aga.Controls.Tree.NodeControls.DrawEventArgs e)
        {
            var treeEntry = e.Node.Tag as TreeEntity;

            if (treeEntry == null)
            {
                return;
            }

            if (NeedAditionalNodeDrawing())
            {
                try
                {
                    AdditionalDrawing(e.Node, e);
                }
                catch (Exception exception)
                {
                    LoggerSingleton.Instance.Logger.Error("AdditionalDrawing", exception);
                }
            }

            if (_validNodes != null)
            {
                if (_validNodes.ContainsKey(new PairGuids(treeEntry.Guid, treeEntry.ParentGuid)))
                {
                    e.Font = new Font(Tree.Font.FontFamily, e.Font.Size, FontStyle.Bold);
                }
                else
                {
                    e.TextColor = Color.Gray;
                }
            }
        }

        /// <summary>
        /// View modes below 100 take part in tab-driven reselection; derived forms can override
        /// this.
        /// </summary>
        protected virtual bool NeedViewMode()
        {
            return GetViewMode() < 100;
        }

        /// <summary>
        /// When the configuration tab matching this form's view mode becomes active, the controller
        /// reselects this form's current node. If nothing is selected, it reselects Guid.Empty.
        /// </summary>
        protected virtual void TabChangeEvent(int tabIndex)
        {
            if (NeedViewMode() && (tabIndex == GetViewMode()))
            {
                if (Tree.SelectedNode == null)
                {
                    dataController.ReSelectNode(this, Guid.Empty, GetViewMode());
                }
                else
                {
                    var entity = (TreeEntity)Tree.SelectedNode.Tag;
                    dataController.ReSelectNode(this, entity.Guid, GetViewMode());
                }
            }
        }

        protected void SetNewEditVisitor(CommonEditVisitor visitor)
        {
            _editVisitor = visitor;
        }

        /// <summary>
        /// Applied only in Browse. Each added node is visited under every shown entity of its
        /// parent; when the parent is not shown, it is visited with a null parent as a root.
        /// SelectionChanged is detached during the batch so selection handlers do not fire for each
        /// inserted node, and it is re-attached in finally even if a visit throws.
        /// </summary>
        protected virtual void DataModel_NodeAdd(object sender, DataNodesAddEvent e)
        {
            if (dataController.GetDataModelState() != DataManager.DataModelStatus.Browse)
            {
                return;
            }

            try
            {
                Tree.BeginUpdate();
                GetVisitor().GetHolder().BeginUpdate();

                Tree.SelectionChanged -= tvMain_SelectionChanged;

                foreach (PairGuids pair in e.Guids)
                {
                    CustomTreeNode customNode = dataController.GetNode(this, pair.NodeGuid);

                    if (customNode == null)
                    {
                        continue;
                    }

                    ICollection<TreeEntity> parentNodes = nodes.ContainsNode(pair.ParentGuid)
                                                              ? nodes.GetNodes(pair.ParentGuid)
                                                              : new List<TreeEntity>();

                    if (parentNodes.Count == 0)
                    {
                        customNode.AcceptVisitor(null, GetVisitor());
                        continue;
                    }

                    foreach (TreeEntity parentNode in parentNodes)
                    {
                        customNode.AcceptVisitor(parentNode, GetVisitor());
                    }
                }
            }
            finally
            {
                GetVisitor().GetHolder().EndUpdate();
                Tree.EndUpdate();

                Tree.SelectionChanged += tvMain_SelectionChanged;
            }
        }

        /// <summary>
        /// On the return to Browse, the queue is copied and cleared before the copies run. A change
        /// that defers again is then appended to a fresh queue instead of changing the list being
        /// iterated.
        /// </summary>
        protected override void dataModel_DataModelStatusChanged(object sender, ModelStatus e)
        {
            if (e.Status == DataManager.DataModelStatus.Browse && _deferredChanges.Count > 0)
            {
                List<Action> changes = _deferredChanges.ToList();
                _deferredChanges.Clear();
                changes.ForEach(change => change());
            }
            base.dataModel_DataModelStatusChanged(sender, e);
        }

        /// <summary>
        /// Дерево формы меняется, только когда модель в покое (Browse). Узлы, добавленные и удаленные в транзакции
        /// (добавление, удаление, импорт), форма показывает, когда транзакция закрыта и модель вернулась в покой.
        /// </summary>
        /// <returns>true, если модель не в покое и изменение сейчас не применяется</returns>
        private bool DeferChange(Action change)
        {
            DataManager.DataModelStatus state = dataModel.GetState();
            if (state == DataManager.DataModelStatus.Browse)
            {
                return false;
            }
            // Only Add, Delete and Import states queue the change. Any other state that is not
            // Browse still returns true, so the change is neither applied nor queued.
            if (state == DataManager.DataModelStatus.Add || state == DataManager.DataModelStatus.Delete ||
                state == DataManager.DataModelStatus.Import)
            {
                _deferredChanges.Add(change);
            }
            return true;
        }

        /// <summary>
        /// Rebuilds the tree from the node named by the event. The visitor is reset and both the
        /// Guid index and the tree model are cleared before the node is visited as a root.
        /// Expansion is requested by the caller: a new project expands, a localization refresh does
        /// not.
        /// </summary>
        protected override void TreeUpdate(object sender,
                                           DataEvent e,
                                           bool needExpand)
        {
            CustomTreeNode node = dataController.GetNode(this, e.Guid);

            Tree.BeginUpdate();

            try
            {
                SetVisitor();
                nodes.Clear();
                treeModel.Nodes.Clear();

                node.AcceptVisitor(null, GetVisitor());
                if (needExpand)
                {
                    Tree.ExpandAll();
                }
            }
            finally
            {
                Tree.EndUpdate();
            }
        }

        /// <summary>
        /// Walks the subtree depth-first and removes every descendant's index entry, but not the
        /// entry of the node passed in, which callers remove themselves. Children stay attached and
        /// leave the tree together with their parent when it is detached.
        /// </summary>
        protected void Deleter(Node node)
        {
            Node n;
            foreach (Node temp in node.Nodes)
            {
                n = temp;
                Deleter(n);
                if (n is TreeEntity)
                {
                    nodes.Remove(((TreeEntity)n).Guid, ((TreeEntity)n).ParentGuid);
                }
            }
        }

        /// <summary>
        /// Removes every shown entity of the deleted Guids, with their subtrees. Tree.BeginUpdate
        /// is called only once a shown node is actually found. The holder is batched as well only
        /// for more than 50 Guids: 60 Guids batch both, 10 batch only the tree. The saved scroll
        /// row is restored afterwards, but only if it was above zero.
        /// </summary>
        protected virtual void DataModel_NodeDelete(object sender,
                                                    DataNodesDeleteEvent e)
        {
            int scrollDelta = Tree.ScrolledVerticalRow;
            bool updateCalled = false;
            bool holderUpdateCalled = false;
            try
            {
                foreach (TypedGuid guid in e.Guids)
                {
                    if (nodes.ContainsNode(guid.Guid))
                    {
                        if (!updateCalled)
                        {
                            updateCalled = true;
                            Tree.BeginUpdate();
                            if (e.Guids.Count > 50)
                            {
                                GetVisitor().GetHolder().BeginUpdate();
                                holderUpdateCalled = true;
                            }
                        }
                        IEnumerable<TreeEntity> nodesList = nodes.GetNodes(guid.Guid);
                        foreach (TreeEntity node in nodesList)
                        {
                            Deleter(node);
                            nodes.Remove(node.Guid, node.ParentGuid);
                            node.Parent = null;
                        }
                    }
                }
            }
            finally
            {
                if (updateCalled)
                {
                    if (holderUpdateCalled)
                    {
                        GetVisitor().GetHolder().EndUpdate();
                    }
                    Tree.EndUpdate();
                    if (scrollDelta > 0)
                    {
                        Tree.ScrollTo(scrollDelta);
                    }
                }
            }
        }

        /// <summary>
        /// Detaches one entity: descendants leave the index, the entity's own entry is removed, and
        /// clearing Parent takes it out of the tree.
        /// </summary>
        protected virtual void Vision_NodeDelete(TreeEntity node)
        {
            Tree.BeginUpdate();
            try
            {
                Deleter(node);
                nodes.Remove(node.Guid, node.ParentGuid);
                node.Parent = null;
            }
            finally
            {
                Tree.EndUpdate();
            }
        }

        /// <summary>
        /// Re-enters itself on the control's own thread when needed. It refreshes the text
        /// decoration of each entity showing the edited Guid, and re-runs the edit visitor on it
        /// when one is set.
        /// </summary>
        protected virtual void DataModel_NodeEdit(object sender, DataEvent e)
        {
            if (InvokeRequired)
            {
                var m = new EventHandler<DataEvent>(DataModel_NodeEdit);
                Invoke(m, new[] {sender, e});
                return;
            }

            Tree.Refresh();
            if (!nodes.ContainsNode(e.Guid))
            {
                return;
            }

            CustomTreeNode node = dataController.GetNode(this, e.Guid);

            if (node == null)
            {
                return;
            }

            IEnumerable<TreeEntity> realNodes = nodes.GetNodes(e.Guid);
            foreach (TreeEntity realNode in realNodes)
            {
                if (realNode != null)
                {
                    realNode.SetTextDecor(node);

                    if (_editVisitor != null)
                    {
                        node.AcceptVisitor(realNode, _editVisitor);
                    }
                }
            }
            Tree.Refresh();
        }

        /// <summary>
        /// Recreates each entity showing the node so its children reflect the new links. The parent
        /// is captured before Vision_NodeDelete clears it. An entity whose parent is not a
        /// TreeEntity is recreated with a null parent as a root.
        /// </summary>
        protected virtual void NodeLinksChanged(object sender, DataEvent e)
        {
            if (!nodes.ContainsNode(e.Guid))
            {
                return;
            }
            CustomTreeNode node = dataController.GetNode(this, e.Guid);

            if (node == null)
            {
                return;
            }

            IEnumerable<TreeEntity> realNodes = nodes.GetNodes(e.Guid);

            Tree.BeginUpdate();
            try
            {
                foreach (TreeEntity realNode in realNodes)
                {
                    if (realNode != null)
                    {
                        if (realNode.Parent is TreeEntity)
                        {
                            var p = (TreeEntity)realNode.Parent;
                            Vision_NodeDelete(realNode);
                            node.AcceptVisitor(p, GetVisitor());
                        }
                        else
                        {
                            Vision_NodeDelete(realNode);
                            node.AcceptVisitor(null, GetVisitor());
                        }
                    }
                }
            }
            finally
            {
                Tree.EndUpdate();
            }
        }

        /// <summary>
        /// Unknown Guids are logged, and changes outside Browse are ignored. Otherwise the node is
        /// visited under each shown entity of its model parent, or as a root when the parent is not
        /// shown, and the scroll position is restored.
        /// </summary>
        protected virtual void DataModel_NodeChange(object sender, DataNodeChangeEvent e)
        {
            CustomTreeNode node = dataController.GetNode(this, e.Guid);

            if (node == null)
            {
                Log.Error("DataModel_NodeChange node is null {0}", e.Guid);
                return;
            }

            if (dataController.GetDataModelState() != DataManager.DataModelStatus.Browse)
            {
                return;
            }

            int scrollDelta = Tree.ScrolledVerticalRow;

            Tree.BeginUpdate();
            try
            {
                ICollection<TreeEntity> nodes1 = nodes.ContainsNode(node.ParentGuid)
                                                     ? nodes.GetNodes(node.ParentGuid)
                                                     : new List<TreeEntity>();

                if (nodes1.Count > 0)
                {
                    foreach (TreeEntity entity in nodes1)
                    {
                        node.AcceptVisitor(entity, GetVisitor());
                    }
                }
                else
                {
                    node.AcceptVisitor(null, GetVisitor());
                }
            }
            finally
            {
                Tree.EndUpdate();
                if (scrollDelta > 0)
                {
                    Tree.ScrollTo(scrollDelta);
                }
            }
        }

        /// <summary>
        /// Derived forms return their own kind; the base form reports UnknownTreeForm.
        /// </summary>
        protected virtual CommonPropertyFormTypes GetFormType()
        {
            return CommonPropertyFormTypes.UnknownTreeForm;
        }

        /// <summary>
        /// Looked up from the application manager on each access instead of being cached.
        /// </summary>
        protected static Logger Log
        {
            get { return ApplicationManager.Instance.GetLogger(); }
        }

        /// <summary>
        /// Moves node additions onto the main form's thread through the stored delegate; on that
        /// thread it calls the handler directly.
        /// </summary>
        private void DataModel_NodeAddInvoke(object e, DataNodesAddEvent args)
        {
            if (FormManager.Instance.MainForm.InvokeRequired)
            {
                FormManager.Instance.MainForm.Invoke(_synchroNodeAdd,
                                                     new[] {e, args});
            }
            else
            {
                DataModel_SynchroNodeAdd(e, args);
            }
        }

        /// <summary>
        /// Queued while the model is in a transaction. Once applied, the menu is rebuilt because
        /// the removed nodes may have changed which actions apply.
        /// </summary>
        private void DataModel_AfterNodeDelete(object sender, DataNodesDeleteEvent e)
        {
            if (DeferChange(() => DataModel_AfterNodeDelete(sender, e)))
            {
                return;
            }
            DataModel_NodeDelete(sender, e);
            PrepareMenu();
        }

        private void DataModel_NodeChanged(object sender, DataNodeChangeEvent e)
        {
            DataModel_NodeChange(sender, e);
        }

        /// <summary>
        /// Drags the model nodes behind the selected entities and skips any selection without a
        /// TreeEntity or a CustomNode. The drag cursor is chosen from the first of them. DoDragDrop
        /// does not return until the drag ends, so Reselect runs after the drop or cancel.
        /// </summary>
        private void tvMain_ItemDrag(object sender, ItemDragEventArgs e)
        {
            TreeNodeAdv n;
            if (Tree.SelectedNodes.Count > 0)
            {
                var customNodes = new List<CustomTreeNode>();
                foreach (TreeNodeAdv node in Tree.SelectedNodes)
                {
                    n = node;
                    var treeEntity = n.Tag as TreeEntity;
                    if (treeEntity == null)
                    {
                        continue;
                    }
                    if (treeEntity.CustomNode != null)
                    {
                        customNodes.Add(treeEntity.CustomNode);
                    }
                }
                if (CanDrag(customNodes))
                {
                    Cursor cur = GetDragCursor(customNodes.ListFirstOrDefault<CustomTreeNode>());
                    if (cur != null)
                    {
                        Tree.Cursor = cur;
                        dragCursor = cur;
                    }
                    DoDragDrop(customNodes, DragDropEffects.All);
                }
            }
            dataController.Reselect(this);
        }

        /// <summary>
        /// Drops the dragged objects on each candidate chosen by the last DragOver. _validNodes is
        /// cleared first so the bold and gray highlighting ends. The PropertyFormLocker is disposed
        /// in finally, and the scroll position is restored after the drop.
        /// </summary>
        private void tvMain_DragDrop(object sender, DragEventArgs e)
        {
            var indent = Tree.ScrolledVerticalRow;
            CustomTreeNode target;
            DragDropStrategy dragDropStrategy;

            var DraggedObj = new PropertyFormLocker(this);

            try
            {
                _validNodes = null;
                if (dragDropVisitor == null)
                {
                    return;
                }

                // Every data format in the drag is offered to the strategy. A List<CustomTreeNode>
                // is unpacked into single nodes, and any other payload is added whole.
                string[] m_Formats = e.Data.GetFormats(false);
                foreach (TreeEntity targetEntity in _sourceNodes)
                {
                    if (targetEntity == null)
                    {
                        return;
                    }

                    target = dataController.GetNode(this, targetEntity.Guid);
                    dragDropStrategy = new DragDropStrategy(target, targetEntity);

                    var dragOnlyInsideSegment = dragDropVisitor.DragOnlyInsideSegment();

                    foreach (string m_Format in m_Formats)
                    {
                        object m_Object = e.Data.GetData(m_Format);
                        if (m_Object is List<CustomTreeNode>)
                        {
                            var list = (List<CustomTreeNode>)m_Object;
                            foreach (CustomTreeNode o in list)
                            {
                                // When the visitor limits drags to one segment, nodes from a
                                // segment other than the target's are left out of the drop.
                                if (dragOnlyInsideSegment)
                                {
                                    if (o.SegmentGuid != target.SegmentGuid)
                                    {
                                        continue;
                                    }
                                }
                                dragDropStrategy.AddDraggedObject(o);
                            }
                            continue;
                        }
                        dragDropStrategy.AddDraggedObject(m_Object);
                    }
                    Tree.BeginUpdate();
                    try
                    {
                        // Exceeding the element limit or creating a cycle is shown as a warning
                        // box; the remaining candidates are still processed.
                        target.AcceptVisitor(dragDropStrategy, dragDropVisitor);
                    }
                    catch (MaxElementCountExceededException ex)
                    {
                        Core.MessageBox.Show(ex.Message, LocString.KeyToString(CommonStrings.AddElementLocKey),
                                             MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    catch (TreeEntityCycleException ex)
                    {
                        Core.MessageBox.Show(ex.Message, LocString.KeyToString(CommonStrings.AddElementLocKey),
                                             MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    finally
                    {
                        Tree.EndUpdate();
                    }
                }
            }
            finally
            {
                DraggedObj.Dispose();
            }

            Tree.ScrollTo(indent);
        }

        /// <summary>
        /// Recomputes the drop candidates under the mouse. The drop is allowed as Copy when any
        /// candidate was marked valid at DragEnter.
        /// </summary>
        private void tvMain_DragOver(object sender, DragEventArgs e)
        {
            _sourceNodes.Clear();
            if (dragOverVisitor == null)
            {
                return;
            }

            DropPosition dp = Tree.DropPosition;
            // For a Before or After position the candidate is the hovered node's parent, because
            // the drop inserts beside it; for Inside it is the hovered node. When no node results,
            // the default targets from DragEnter are used.
            TreeNodeAdv node = (dp.Position != NodePosition.Inside) && (dp.Node != null) ? dp.Node.Parent : Tree.DropPosition.Node;
            if (node == null)
            {
                _sourceNodes.AddRange(_targetNodes);
            }
            else
            {
                var aware = (TreeEntity)node.Tag;
                if (aware != null)
                {
                    _sourceNodes.Add(aware);
                }
            }
            if (_sourceNodes.Any())
            {
                // OR over all candidates: with two candidates of which one is in _validNodes, the
                // result is true and the effect is Copy.
                bool allow = _sourceNodes.Aggregate(false, (current, n) => current | ((_validNodes != null)
                                                                            && _validNodes.ContainsKey(new PairGuids(n.Guid, n.ParentGuid))));
                e.Effect = allow ? DragDropEffects.Copy : DragDropEffects.None;
            }
        }

        /// <summary>
        /// Null keeps the system drag cursor; derived forms can supply one per node.
        /// </summary>
        protected virtual Cursor GetDragCursor(CustomTreeNode node)
        {
            return null;
        }

        /// <summary>
        /// Replaces the default drag feedback cursor only when ItemDrag stored a custom one.
        /// </summary>
        protected virtual void mainTreeView_GiveFeedback(object sender, GiveFeedbackEventArgs e)
        {
            if (dragCursor != null)
            {
                e.UseDefaultCursors = false;
                Tree.Cursor = dragCursor;
            }
        }

        /// <summary>
        /// Once the drag is dropped or cancelled, the custom cursor is cleared so the tree gets its
        /// normal cursor back.
        /// </summary>
        protected virtual void CommonPropertyForm_QueryContinueDrag(object sender, QueryContinueDragEventArgs e)
        {
            if (e.Action == DragAction.Continue)
            {
                return;
            }
            Tree.Cursor = DefaultCursor;
            dragCursor = null;
        }

        /// <summary>
        /// The base rule allows any non-empty selection to be dragged.
        /// </summary>
        protected virtual bool CanDrag(IList<CustomTreeNode> items)
        {
            return items.Count > 0;
        }

        /// <summary>
        /// Leaving the tree ends the drag state, so drawing returns to normal and a later drop
        /// cannot reuse old candidates.
        /// </summary>
        private void tvMain_DragLeave(object sender, EventArgs e)
        {
            _validNodes = null;
            _targetNodes.Clear();
            _sourceNodes.Clear();
        }

        /// <summary>
        /// Tests every shown node once per drag with dragOverVisitor against all dragged objects.
        /// Nodes that set Copy are stored in _validNodes by address. Copy is reset before each node
        /// so one node's result does not carry over to the next.
        /// </summary>
        private void tvMain_DragEnter(object sender, DragEventArgs e)
        {
            _sourceNodes.Clear();
            _targetNodes.Clear();
            if (dragOverVisitor == null)
            {
                return;
            }

            _validNodes = new Dictionary<PairGuids, TreeEntity>();

            string[] m_Formats = e.Data.GetFormats(false);

            var dragOverStrategy = new DragOverStrategy();

            foreach (string m_Format in m_Formats)
            {
                object m_Object = e.Data.GetData(m_Format);

                if (m_Object is List<CustomTreeNode>)
                {
                    var list = (List<CustomTreeNode>)m_Object;

                    foreach (CustomTreeNode o in list)
                    {
                        dragOverStrategy.AddDraggedObject(o);
                    }
                }
                else
                {
                    dragOverStrategy.AddDraggedObject(m_Object);
                }
            }

            _targetNodes.AddRange(dragOverVisitor.GetDefaultTargets(nodes, dragOverStrategy));

            foreach (var pair in nodes.GetPlanarNodes())
            {
                dragOverStrategy.Copy = false;
                var customNode = pair.Entity.CustomNode;
                customNode.AcceptVisitor(dragOverStrategy, dragOverVisitor);
                if (dragOverStrategy.Copy)
                {
                    _validNodes.Add(pair.Adress, pair.Entity);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Besides the layout, this wires the tree's drag events and the control's feedback and
        /// query-continue events to the handlers above.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(CommonPropertyForm));
            toolStripTree.SuspendLayout();
            toolStripContainer.ContentPanel.SuspendLayout();
            toolStripContainer.TopToolStripPanel.SuspendLayout();
            toolStripContainer.SuspendLayout();
            ((ISupportInitialize)actionListTree).BeginInit();
            SuspendLayout();

            mainTreeView.DragOver += tvMain_DragOver;
            GiveFeedback += mainTreeView_GiveFeedback;
            QueryContinueDrag += CommonPropertyForm_QueryContinueDrag;
            mainTreeView.DragLeave += tvMain_DragLeave;
            mainTreeView.DragDrop += tvMain_DragDrop;
            mainTreeView.DragEnter += tvMain_DragEnter;
            mainTreeView.ItemDrag += tvMain_ItemDrag;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(toolStripContainer);
            Name = "CommonPropertyForm";
            Size = new Size(234, 114);
            toolStripTree.ResumeLayout(false);
            toolStripTree.PerformLayout();
            toolStripContainer.ContentPanel.ResumeLayout(false);
            toolStripContainer.TopToolStripPanel.ResumeLayout(false);
            toolStripContainer.TopToolStripPanel.PerformLayout();
            toolStripContainer.ResumeLayout(false);
            toolStripContainer.PerformLayout();
            ((ISupportInitialize)actionListTree).EndInit();
            ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// Signature of the node-add handler, used so it can be passed to Control.Invoke.
        /// </summary>
        private delegate void NodesAddHandler(object p0, DataNodesAddEvent p1);
    }

    /// <summary>
    /// Kinds of tree form reported by GetFormType; the base form returns UnknownTreeForm.
    /// </summary>
    public enum CommonPropertyFormTypes
    {
        UnknownTreeForm,
        ProjectTreeForm,
        BlockTreeForm,
        ControlTreeForm,
        ControlNodeTreeForm,
        ArtefactTreeForm,
        ModuleTreeForm,
        TestNodeForm,
        SlotTreeForm,
        DirectionTreeForm,
        Relays
    };
}
