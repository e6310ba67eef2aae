/*
 * Base form for a management item card: it finds which tree visitor type can show a given node and
 * starts a TreeInfo loader with that type. SetObject stores the node id and the auto-update flag,
 * and OnLoad later passes that id to InitTree. InitTree moves up to the parent or grandparent when
 * the node itself has no visitor type. With auto-update on, the loader reports progress through
 * three callbacks that drive a progress bar on the bar's UI thread. OnClosing stops the loader and
 * detaches those callbacks.
 */
using System;
using System.Linq;
using System.Windows.Forms;

using Aga.Controls.Tree;

using Core;
using Core.tree;
using Core.Managment;

using Engine;
using Engine.Sweepers;
using Engine.Managment;

using Telvanor.GUI.Common.Visitors;
using Telvanor.GUI.Common.Visitors.Partitions;
using Telvanor.GUI.Common.Visitors.PartitionGroup;
using Telvanor.GUI.Common.Visitors.Relays;
using Telvanor.GUI.Common.Forms.FormManager;

using Telvanor.Configuration;
using Telvanor.GUI.Management.Controls.TreeStates;

namespace Telvanor.GUI.Management.Forms
{
	public  abstract class BaseManagmentItemCard : Core.Form
    {
        #region Declarations

        /// <summary>
        /// Node id stored by SetObject and read only in OnLoad; it stays Guid.Empty if SetObject is
        /// not called before the form loads.
        /// </summary>
        private Guid _id;
		/// <summary>
		/// Decides in InitTree whether the loader runs with progress callbacks and visible loader
		/// controls; it also decides whether the progress bar may be shown.
		/// </summary>
		protected bool showAutoUpdate;

		/// <summary>
		/// Segment of the node the tree was built for; it is reset to Guid.Empty when no visitor
		/// type is found for the node, its parent or its grandparent.
		/// </summary>
		protected Guid segmnetGuid = Guid.Empty;

		/// <summary>
		/// Derived forms supply the tree wrapper and the loader controls; every use here checks the
		/// progress bar, check box and button for null, but the TreeInfo is used without a check.
		/// </summary>
		protected abstract TreeInfo GetTreeInfo();
		protected abstract ProgressBar GetLoaderProgressBar();
		protected abstract CheckBox GetLoaderCheckBox();
		protected abstract Button GetLoaderButton();
		#endregion Declarations

		#region Constructors

		protected BaseManagmentItemCard()
		{
		}

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Must be called before the form loads, since OnLoad hands _id to InitTree; nothing here
        /// rebuilds the tree when it is called later.
        /// </summary>
        public void SetObject(Guid id, bool isShowAutoUpdate)
		{
            _id = id;
			showAutoUpdate = isShowAutoUpdate;
        }

        /// <summary>
        /// Finds the visitor type for id, falling back up the hierarchy, then runs the tree. If id
        /// has no type, its first upper relation is tried: a partition, relay group, alert zone or
        /// extinguisher zone parent is used directly, even if it has no type; any other parent is
        /// skipped in favour of its own first upper relation. For example, a node under a
        /// LonPartitionTreeNode gives actualId = parentId and PartitionTreeVisitor, or the BSHS
        /// DetailVisitor for Shs870/Shn895 models. The original id is still passed to Run as the
        /// last argument.
        /// </summary>
        protected virtual void InitTree(Guid id)
        {
            var controller = ApplicationManager.Instance.GetDataController();

            var actualId = id;
            var element = GetTypeByManagmentObjectType(id);
            if (element == null)
            {
                var element2 = controller.GetNode(this, id);
                if (element2 != null)
                {
                    // FirstOrDefault yields Guid.Empty when there are no upper relations, and the
                    // next check treats that as no parent.
                    var parentId = element2.Info.GetRelatedElementsUp().FirstOrDefault();
                    if (parentId != Guid.Empty)
                    {
                        
                        var parent = controller.GetNode(this, parentId);
                        if (parent != null)
                        {
                            if (parent is LonPartitionTreeNode || parent is RelayGroupTreeNode
								|| parent is AlertZoneTreeNode || parent is ExtinguisherZoneTreeNode)
                            {
                                element = GetTypeByManagmentObjectType(parentId);
                                actualId = parentId;
                            }
                            else
                            {
                                // When this configuration flag is set and the parent has more than
                                // one upper relation, the parent's info is cleaned through
                                // IGarbage before its first relation is read.
                                if (Configuration.Configuration.Instance.GetBoolParameter("SetSegmentWindowsFormatCloneParent", false)
                                    && parent.Info.GetRelatedElementsUp().Count() > 1)
                                {
                                    var gr1 = parent.Info as IGarbage;
                                    if (gr1 != null)
                                        gr1.Clean();
                                }

                                // если родительский элемент логическая секция то по ней находим ее раздел
                                var parentId2 = parent.Info.GetRelatedElementsUp().FirstOrDefault();
                                if (parentId2 != Guid.Empty)
                                {
                                    var parent2 = controller.GetNode(this, parentId2);
                                    if (parent2 != null)
                                    {
                                        element = GetTypeByManagmentObjectType(parentId2);
                                        actualId = parentId2;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            if (element != null)
            {
				// The node is looked up again by actualId, so the segment belongs to the node the
				// tree is built for, which may differ from id.
				segmnetGuid = controller.GetNode(this, actualId).SegmentGuid;

				if (showAutoUpdate)
				{
					// Callbacks are attached before Run so loader progress reaches the bar from
					// the start; LoadingItemsByPartition binds to whichever overload matches the
					// delegate type of OnItemLoad.
					GetTreeInfo().OnItemLoad = LoadingItemsByPartition;
					GetTreeInfo().OnStartLoader = StartStateVectorLoader;
					GetTreeInfo().OnStopLoader = StopStateVectorLoader;

					// контрол отображения итемов
					var checkBox = GetLoaderCheckBox();
					if (checkBox != null)
						checkBox.Visible = true;

					// кнопка обновления итемов
					var button = GetLoaderButton();
					if (button != null)
						button.Visible = true;

					// Without a check box, the third Run argument defaults to false.
					bool check = false;
					if (checkBox != null)
						check = checkBox.Checked;

					GetTreeInfo().Run(actualId, element, check, true, id);
				}
				else
				{
					// контрол отображения итемов
					var checkBox = GetLoaderCheckBox();
					// Without auto-update, the loader controls are hidden, the check box is
					// unchecked, and Run gets false for both flags.
					if (checkBox != null)
					{
						checkBox.Visible = false;
						checkBox.Checked = false;
					}
					// кнопка обновления итемов
					var button = GetLoaderButton();
					if (button != null)
						button.Visible = false;
					var pb = GetLoaderProgressBar();
					if (pb != null)
						pb.Visible = false;

					GetTreeInfo().Run(actualId, element, false, false, id);
				}
            }
			else
			{
				segmnetGuid = Guid.Empty;
			}
        }

        /// <summary>
        /// Maps the node's runtime type, together with the data model type, to a visitor type, or
        /// returns null when the node is not found or no mapping applies. Partition and partition
        /// group nodes match by exact type; output groups and relay outputs also match subclasses.
        /// For a Bshes8PartitionTreeNode, Shs870 or ArchiveBshs gives the BSHS DetailVisitor,
        /// Shn895 or MshsSystemTreeBuilder gives the MSHS one, and any other model gives the
        /// generic DetailVisitor.
        /// </summary>
        protected static System.Type GetTypeByManagmentObjectType(Guid id)
        {
            var gtype = ApplicationManager.Instance.GetDataController().GetNode(null, id);
            if (gtype == null)
                return null;

			var dataModel = ApplicationManager.Instance.GetDataModel();

            if (gtype.GetType() == typeof(LonPartitionTreeNode))
            {
                if (dataModel.GetModelType() == Core.tree.TreeBuilders.BuilderTypeEnum.Shs870 || dataModel.GetModelType() == Core.tree.TreeBuilders.BuilderTypeEnum.Shn895)
                    return typeof(Common.Visitors.Partitions.BshsSystem.DetailVisitor);
                else
                    return typeof(PartitionTreeVisitor);
            }
            if (gtype.GetType() == typeof(Bshes8PartitionTreeNode))
            {
                if (dataModel.GetModelType() == Core.tree.TreeBuilders.BuilderTypeEnum.Shs870
                    || dataModel.GetModelType() == Core.tree.TreeBuilders.BuilderTypeEnum.ArchiveBshs)
                    return typeof(Common.Visitors.Partitions.BshsSystem.DetailVisitor);
                else if (dataModel.GetModelType() == Core.tree.TreeBuilders.BuilderTypeEnum.Shn895
                    || dataModel.GetModelType() == Core.tree.TreeBuilders.BuilderTypeEnum.MshsSystemTreeBuilder)
                    return typeof(Common.Visitors.Partitions.MshsSystem.DetailVisitor);
                else
                    return typeof(Common.Visitors.Partitions.DetailVisitor);
            }

            if (gtype.GetType() == typeof(LonPartitionGroupTreeNode))
                return typeof(Common.Visitors.PartitionGroup.AdvancedView.Visitor);
            if (gtype.GetType() == typeof(GlobalPartitionGroupTreeNode))
                return typeof(Common.Visitors.PartitionGroup.StandartView.Visitor);
            
            if (gtype.GetType() == typeof(OutputGroupTreeNode)
                 || gtype.GetType().IsSubclassOf(typeof(OutputGroupTreeNode)))
                return typeof(Common.Visitors.Relays.Visitor);

            if (gtype.GetType() == typeof(RelayOutputNode)
                || gtype.GetType().IsSubclassOf(typeof(RelayOutputNode)))
            {
                // Relay outputs get no visitor for Shs650S models, which makes InitTree try the
                // parent instead.
                if (dataModel.GetModelType() == Core.tree.TreeBuilders.BuilderTypeEnum.Shs650S)
                    return null;
                return typeof(Common.Visitors.Relays.BshsSystem.Visitor);
            }

			return null;
		}

		/// <summary>
		/// Resets the bar for a new load of maxCount items and shows it only when auto-update is
		/// on; StartStateVectorLoader runs it on the bar's thread.
		/// </summary>
		private void LoadingItemsByPartition(int maxCount)
		{
			var pb = GetLoaderProgressBar();
			if (pb == null)
				return;
			pb.Value = 0;
			pb.Maximum = maxCount;
			if (showAutoUpdate)
				pb.Visible = true;
		}

		/// <summary>
		/// Per-item progress callback; its arguments are not used, and each call advances the bar
		/// by one step on the bar's UI thread.
		/// </summary>
		private void LoadingItemsByPartition(Guid partitionAddress, Guid actionAddress)
		{
			var pb = GetLoaderProgressBar();
			if(pb==null)
				return;
			// Invoke runs the update synchronously on the thread that owns the bar, because the
			// loader may call back from another thread.
			if (pb.InvokeRequired)
			{
				Action pbAction = ProgressBarChangeValue;
				pb.Invoke(pbAction);
			}
			else
				ProgressBarChangeValue();
		}

		private void StartStateVectorLoader(int maxCount)
		{
			var pb = GetLoaderProgressBar();
			if (pb == null)
				return;
			if (pb.InvokeRequired)
			{
				Action<int> startAction = LoadingItemsByPartition;
				pb.Invoke(startAction, new object[] { maxCount });
			}
			else
				LoadingItemsByPartition(maxCount);
		}

		private void HideLoaderProgressBar()
		{
			var pb = GetLoaderProgressBar();
			if (pb == null)
				return;
			pb.Visible = false;
		}

		private void StopStateVectorLoader()
		{
			var pb = GetLoaderProgressBar();
			if (pb == null)
				return;
			if (pb.InvokeRequired)
			{
				Action pbAction = HideLoaderProgressBar;
				pb.Invoke(pbAction);
			}
			else
				HideLoaderProgressBar();
		}

		/// <summary>
		/// Stops at Maximum, so extra item reports are ignored: with Maximum 3, a fourth call
		/// leaves Value at 3. If auto-update is on and the bar is hidden, the first step shows it.
		/// </summary>
		private void ProgressBarChangeValue()
		{
			var pb = GetLoaderProgressBar();
			if (pb == null)
				return;
			if (pb.Value < pb.Maximum)
			{
				if (showAutoUpdate && !pb.Visible)
					pb.Visible = true;
				pb.Value++;
			}
		}

        protected override void OnLoad(EventArgs e)
        {

            base.OnLoad(e);
            // The bar starts hidden and appears only once the loader reports progress.
            var pb = GetLoaderProgressBar();
            if (pb != null)
                pb.Visible = false;

            InitTree(_id);
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            var treeViewAdv = GetTreeInfo();
            // The loader is stopped first; then its control events and the three progress
            // callbacks set in InitTree are detached, so the TreeInfo no longer refers to this
            // form's handlers.
            treeViewAdv.Stop();

            treeViewAdv.UnsubscribeControlEvents();

            treeViewAdv.OnItemLoad = null;
            treeViewAdv.OnStartLoader = null;
            treeViewAdv.OnStopLoader = null;

			base.OnClosing(e);
        }

		#endregion Methods
	}
}
