/*
 * Lets the user split tree nodes between an allow list and a deny list, shown as three trees:
 * unassigned items on the left, allowed and denied items on the right. SetInstance takes an
 * IAllowDenyInfo, copies its lists and calls FillList. FillList first builds segment and group
 * header nodes in all three tree models, recording for each segment which header collects which
 * node type, then places every item under a header chosen by FillNodeInModels. Buttons and drag
 * and drop move selected items between trees through Move or dragNDropFunc, with virtual Prepare
 * hooks and count limits applied on the way into allow or deny. SaveData reads the item guids back
 * from the allow and deny trees and writes them to the IAllowDenyInfo only when they differ.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Telvanor.Configuration;
using Core;
using Core.Common;
using Core.Controls;
using Core.tree;
using Core.tree.Utils;
using DataManager;
using DataManager.Events;
using DevExpress.XtraEditors;
using Engine.Controls.Common;
using Engine.Properties;
using Resources = Engine.Properties.Resources;
using Engine.Utils.TextGenerators;
using Localization;
using System.Windows.Forms;
using Aga.Controls.Tree;
using System.Drawing;
using System.Collections;
using System.Xml;
using Aga.Controls.Tree.NodeControls;
using System.Linq;
using Engine.Controls.Common.TreeModel;

namespace Engine.Controls
{
	public class BaseAllowDenyConfigurationControl : UserControl, IGuidSavableControl, IConfiguratorControl
	{
		#region Fields

		#region ListGroups

		/// <summary>
		/// Блок списка допустимых устойств. Здесь определяется, что может быть здесь перетащено, а что нет.
		/// </summary>
		protected readonly Groups allListGroups = new Groups();

		/// <summary>
		/// Блок списка разрешенных устойств. Здесь определяется, что может быть здесь перетащено, а что нет.
		/// </summary>
		protected readonly Groups allowGroups = new Groups();

		/// <summary>
		/// Блок списка запрещенных устойств. Здесь определяется, что может быть здесь перетащено, а что нет.
		/// </summary>
		protected readonly Groups denyGroups = new Groups();

		#endregion

		/// <summary>
		/// Общий список, зона разбитая на участки
		/// </summary>
		private readonly Dictionary<Guid, List<xNode>> allListDictionary = new Dictionary<Guid, List<xNode>>();

		/// <summary>
		/// Разрешенный список, зона разбитая на участки
		/// </summary>
		private readonly Dictionary<Guid, List<xNode>> allowDictionary = new Dictionary<Guid, List<xNode>>();

		/// <summary>
		/// Запрещенный список, зона разбитая на участки
		/// </summary>
		private readonly Dictionary<Guid, List<xNode>> denyDictionary = new Dictionary<Guid, List<xNode>>();

		// ReSharper disable once InconsistentNaming
		protected readonly DataController dataController;
		// ReSharper disable once InconsistentNaming
		protected readonly IDataModel dataModel;
		/// <summary>
		/// Static, so one pair of limits is shared by every instance, and each constructor resets
		/// both to Int32.MaxValue. Move treats a limit of 0 as no limit.
		/// </summary>
		protected static int maxAllowListCount, maxDenyListCount;
		/// <summary>
		/// Set together with info from the same object in SetInstance. Most handlers return early
		/// or skip work while it is null. The button and drag handlers call it without a null
		/// check.
		/// </summary>
		protected IAllowDenyInfo allowDenyInfo;
		/// <summary>
		/// May be null while allowDenyInfo is set, when the instance implements IAllowDenyInfo but
		/// does not derive from BaseCustomInfo.
		/// </summary>
		protected BaseCustomInfo info;
		/// <summary>
		/// A single decorator shared by all rendering calls. AcceptVisitor writes the rendered name
		/// into decorator.Name, and the caller must read it before the next AcceptVisitor call
		/// overwrites it.
		/// </summary>
		protected TextDecorator decorator = new TextDecorator();

		#endregion

		#region Ctor

		public BaseAllowDenyConfigurationControl()
		{
			InitializeComponent();

			allListTreeContainer.RootCollapsing = true;
			allowTreeContainer.RootCollapsing = true;
			denyTreeContainer.RootCollapsing = true;

			maxAllowListCount = Int32.MaxValue;
			maxDenyListCount = Int32.MaxValue;

			dataModel = ApplicationManager.Instance.GetDataModel();
			dataController = ApplicationManager.Instance.GetDataController();

			// Keeps item captions in all three trees in step with edits made elsewhere. Dispose
			// removes this handler again.
			dataModel.NodeEdit += OnEditObject;
		}

		/// <summary>
		/// Empty hook that subclasses override to set localized texts. It runs from
		/// OnCreateControl, after the designer controls exist.
		/// </summary>
		protected virtual void InitializeComponentStringsLoc()
		{
		}

		protected override void OnCreateControl()
		{
			base.OnCreateControl();

			InitializeComponentStringsLoc();

			// Calls the parameterless overload, which wires the tree events. It is not the
			// NodeEdit handler of the same name.
			OnEditObject();
		}

		private void OnEditObject()
		{
			allowTreeContainer.Tree.Enter += tree_Enter;
			allowTreeContainer.Tree.DragDrop += allow_DragDrop;
			allowTreeContainer.Tree.DragEnter += allow_DragEnter;
			allowTreeContainer.Tree.ItemDrag += allow_ItemDrag;
			allowTreeContainer.Tree.SelectionChanged += allow_SelectionChanged;
			allowTreeContainer._Text.DrawText += allowTreeContainer_DrawText;

			denyTreeContainer.Tree.Enter += tree_Enter;
			denyTreeContainer.Tree.DragDrop += deny_DragDrop;
			denyTreeContainer.Tree.DragEnter += deny_DragEnter;
			denyTreeContainer.Tree.ItemDrag += deny_ItemDrag;
			denyTreeContainer.Tree.SelectionChanged += deny_SelectionChanged;
			denyTreeContainer._Text.DrawText += denyTreeContainer_DrawText;

			allListTreeContainer.Tree.Enter += tree_Enter;
			allListTreeContainer.Tree.DragDrop += allList_DragDrop;
			allListTreeContainer.Tree.DragEnter += allList_DragEnter;
			allListTreeContainer.Tree.ItemDrag += deviceSetList_ItemDrag;
			allListTreeContainer.Tree.SelectionChanged += allList_SelectionChanged;
		}

		/// <summary>
		/// Grays an allow tree item that is neither in the stored allow list nor in the full list.
		/// Header nodes, whose Tag is not IContainCustomTreeNode, keep the default color.
		/// allow_ItemDrag and allow_SelectionChanged use the same test to stop such items from
		/// moving.
		/// </summary>
		private void allowTreeContainer_DrawText(object sender, DrawEventArgs e)
		{
			var node = e.Node.Tag as IContainCustomTreeNode;
			if (node == null)
				return;
			if (allowDenyInfo == null)
				return;

			if (allowDenyInfo.GetAllowList().Contains(new IndicatedItem(node.GetCustomTreeNode().Guid))
				|| allowDenyInfo.GetAllList().Contains(node.GetCustomTreeNode()))
				return;

			e.TextColor = Color.Gray;
		}

		/// <summary>
		/// Same rule as the allow tree, checked against the stored deny list.
		/// </summary>
		private void denyTreeContainer_DrawText(object sender, DrawEventArgs e)
		{
			var node = e.Node.Tag as IContainCustomTreeNode;
			if (node == null)
				return;
			if (allowDenyInfo == null)
				return;

			if (allowDenyInfo.GetDenyList().Contains(new IndicatedItem(node.GetCustomTreeNode().Guid))
				|| allowDenyInfo.GetAllList().Contains(node.GetCustomTreeNode()))
				return;

			e.TextColor = Color.Gray;
		}

		#endregion

		/// <summary>
		/// Collects only real items, because group and segment header nodes fail the
		/// IContainCustomTreeNode cast and are skipped. The result is what SaveData persists and
		/// what the count limits measure.
		/// </summary>
		protected static List<IndicatedItem> GetGuidList(TreeViewAdv tree)
		{
			var list = new List<IndicatedItem>();

			foreach (var node in tree.AllNodes)
			{
				var item = node.Tag as IContainCustomTreeNode;
				if (item == null)
					continue;

				list.Add(new IndicatedItem(item.GetCustomTreeNode().Guid));
			}

			return list;
		}

		/// <summary>
		/// The trees are the source of truth here: whatever the user moved is read back and
		/// compared, using Equals, with the stored lists. A list is replaced only when it differs.
		/// The result is true if either list changed, and false when there is no info.
		/// </summary>
		public virtual Boolean SaveData()
		{
			if (allowDenyInfo == null)
				return false;

			var allowList = new NotifyList<IndicatedItem>();
			var denyList = new NotifyList<IndicatedItem>();

			foreach (var guid in GetGuidList(allowTreeContainer.Tree))
				allowList.Add(guid);

			foreach (var guid in GetGuidList(denyTreeContainer.Tree))
				denyList.Add(guid);

			var isAllowChanged = false;
			if (!allowDenyInfo.GetAllowList().Equals(allowList))
			{
				allowDenyInfo.SetAllowList(allowList);
				isAllowChanged = true;
			}
			if (!allowDenyInfo.GetDenyList().Equals(denyList))
			{
				allowDenyInfo.SetDenyList(denyList);
				isAllowChanged = true;
			}

			return isAllowChanged;
		}

		/// <summary>
		/// Row indexes follow the designer layout: 0 allow label, 1 and 2 the allow panel, 3 the
		/// deny label, 4 and 5 the deny panel. With deny shown, the percent rows get 25 each and
		/// the label row 20. With deny hidden, the allow rows take 50 and 50 and rows 3 to 5
		/// collapse to 0. Reordering designer rows breaks this.
		/// </summary>
		protected void InitializeAllowDenyView()
		{
			if (allowDenyInfo == null)
				return;

			if (allowDenyInfo.IsDenyShow())
			{
				denyTreeContainer.Visible = true;
				mainTableLayout.RowStyles[1].Height = 25;
				mainTableLayout.RowStyles[2].Height = 25;
				mainTableLayout.RowStyles[3].Height = 20;
				mainTableLayout.RowStyles[4].Height = 25;
				mainTableLayout.RowStyles[5].Height = 25;
			}
			else
			{
				denyTreeContainer.Visible = false;
				mainTableLayout.RowStyles[1].Height = 50;
				mainTableLayout.RowStyles[2].Height = 50;
				mainTableLayout.RowStyles[3].Height = 0;
				mainTableLayout.RowStyles[4].Height = 0;
				mainTableLayout.RowStyles[5].Height = 0;
			}

			allowLabel.Text = allowDenyInfo.GetAllowText();
			denyLabel.Text = allowDenyInfo.GetDenyText();

			// имя и заголовок для списка всех устройств
			allListLabel.Text = allowDenyInfo.GetAllListText();
		}

		/// <summary>
		/// Returns null, and builds no trees, when the instance is not IAllowDenyInfo, is disabled,
		/// or is owned by an ExtinguisherZoneTreeNode. In the last case allowDenyInfo is also
		/// cleared. Otherwise it returns the info after filling the trees.
		/// </summary>
		public virtual Object SetInstance(Object instance)
		{
			info = instance as BaseCustomInfo;
			allowDenyInfo = instance as IAllowDenyInfo;

			if (allowDenyInfo == null)
				return null;

			if (!allowDenyInfo.Enabled())
				return null;

			if (info != null)
			{
				var child = info.Owner as ExtinguisherZoneTreeNode;
				if (child != null)
				{
					allowDenyInfo = null;
					return null;
				}
			}

			// Clean runs before the lists are read, so the trees are built from the cleaned lists.
			var garbageSource = instance as IGarbage;
			if (garbageSource != null)
				garbageSource.Clean();

			InitializeAllowDenyView();

			// Copies the stored lists so that building the trees does not change them. SaveData
			// later compares the tree contents against the originals.
			var allow = new NotifyList<IndicatedItem>();
			var deny = new NotifyList<IndicatedItem>();

			// Разрешенный список
			allow.AddRange(allowDenyInfo.GetAllowList());
			// Запрещенный список
			deny.AddRange(allowDenyInfo.GetDenyList());
			// Весь список
			var treeNodes = allowDenyInfo.GetAllList();

			FillList(treeNodes, allow, deny);

			return allowDenyInfo;
		}

		public Object GetInstance()
		{
			return allowDenyInfo;
		}

		/// <summary>
		/// Refreshes only the layout and labels, not the tree contents, and only when the owner's
		/// guid is among the changed ones.
		/// </summary>
		public void NodeChange(ICollection<Guid> guids)
		{
			if (allowDenyInfo == null)
				return;

			if (guids.Contains(info.OwnerGUID))
				InitializeAllowDenyView();
		}

		#region IConfiguratorControl members

		/// <summary>
		/// Falls back from the info's caption to the decorated owner name, then to an empty string.
		/// </summary>
		public virtual String GetFormCaption()
		{
			if (allowDenyInfo != null)
				return allowDenyInfo.GetCaption();

			if (info != null)
				return TextDecorator.Run(info.Owner);

			return String.Empty;
		}

		#endregion
		#region updateTextFunction

		/// <summary>
		/// Silently ignores a guid that is absent from the model or that belongs to a header node.
		/// Otherwise it re-renders the item name through the decorator.
		/// </summary>
		private static void UpdateText(ICustomNodeTreeModel model, Guid guid, TextDecorator decorator)
		{
			var node = model.FindNodeByGuid(guid);
			if (node == null)
				return;

			var interfaceNode = node as IContainCustomTreeNode;
			if (interfaceNode == null)
				return;

			if (interfaceNode.GetCustomTreeNode() == null)
				return;

			interfaceNode.GetCustomTreeNode().AcceptVisitor(String.Empty, decorator);
			node.Text = decorator.Name;
		}

		/// <summary>
		/// Runs for every NodeEdit. The same guid is tried in all three trees because an item lives
		/// in only one of them at a time.
		/// </summary>
		private void OnEditObject(object sender, DataEvent e)
		{
			UpdateText(allListTreeContainer.CustomNodeTreeModel, e.Guid, decorator);
			UpdateText(allowTreeContainer.CustomNodeTreeModel, e.Guid, decorator);
			UpdateText(denyTreeContainer.CustomNodeTreeModel, e.Guid, decorator);

		}

		/// <summary>
		/// Picks the header the item goes under, in this order: the first entry whose type equals
		/// the item's type or is a base of it; then an entry whose header guid equals the item's
		/// ParentGuid; then the first entry with a null type. For example, with [(g1, A), (g2,
		/// null)], an item of type B derived from A goes under g1, and an unrelated item goes under
		/// g2. With no match, or a null or empty list, parentNode stays null and the item lands at
		/// the root.
		/// </summary>
		private static void FillNodeInModels(ICustomNodeTreeModel model, IEnumerable<xNode> listNode, CustomTreeNode node, TextDecorator decorator)
		{
			if (node == null)
				return;

			// Пришлось сделать это потому что группы зон и устройств
			// вложены друг в друга, а должны быть на одном уровне распределения по пунктам меню
			IGuid parentNode = null;

			if (listNode != null)
			{
				if (listNode.Any())
				{
					foreach (var xnode in listNode)
					{
						// Для вычесления точного соответствия
						if (node.GetType() == xnode.type)
						{
							// Per entry, the exact test and the subclass test are both tried
							// before the next entry. So an earlier subclass match wins over a
							// later exact match.
							parentNode = xnode.guid;
							break;
						}
						// Для вычесления не точного соответствия
						if (xnode.type != null && node.GetType().IsSubclassOf(xnode.type))
						{
							parentNode = xnode.guid;
							break;
						}
					}
					// Для вычесления типа из родительского контенера
					if (parentNode == null)
					{
						// Matches the parent header entries that device mode adds with a null
						// type.
						foreach (var xnode in listNode)
							if (xnode.guid.GetGuid() == node.ParentGuid)
							{
								parentNode = xnode.guid;
								break;
							}
					}
					// Для вычесления типа из головного, 
					if (parentNode == null)
					{
						foreach (var xnode in listNode)
						{
							if (xnode.type == null)
							{
								parentNode = xnode.guid;
								break;
							}
						}
					}
				}
			}
			// Renders the caption into decorator.Name, which the Add call below reads.
			node.AcceptVisitor(String.Empty, decorator);

			model.Add(node, decorator.Name, ApplicationManager.Instance.GetResourceManager().GetIcon(node.NodeImageKey, 16), parentNode);
		}

		/// <summary>
		/// For one segment, adds one header per group under parent and records (header, NodesType)
		/// under the segment guid. If there are no groups but a segment header exists, it records
		/// (parent, null) so that FillNodeInModels falls back to the segment header. With neither,
		/// no entry is made and the segment's items go to the root.
		/// </summary>
		private static void FillList(Groups groups, Guid guid, IGuid parent, Dictionary<Guid, List<xNode>> dictionary, ICustomNodeTreeModel model)
		{
			foreach (var allListGroup in groups.Items)
			{
				// Типы устройств должны распределится без служебного элемента группы
				var guid1 = model.Add(allListGroup.Text, allListGroup.Weight, 0, parent);
				// А сейчас добавляем служебный элемент группы
				var node = new xNode(guid1, allListGroup.NodesType);
				if (!dictionary.ContainsKey(guid))
					dictionary.Add(guid, new List<xNode>());
				dictionary[guid].Add(node);
			}

			// Если не смогли распределить устройство по типу, распределяем по внешнему виду
			if (!dictionary.ContainsKey(guid) && parent != null)
				dictionary.Add(guid, new List<xNode> { new xNode(parent, null) });
		}

		/// <summary>
		/// Group mode. The three dictionaries are rebuilt from scratch, and each segment gets its
		/// own copy of every group header in each tree.
		/// </summary>
		private void FillList(Groups groupsAllow, Groups groupsDeny, Groups groupsAll, List<SegmentTreeNode> treeNodes)
		{
			allListDictionary.Clear();
			denyDictionary.Clear();
			allowDictionary.Clear();

			foreach (var node in treeNodes)
			{
				IGuid parentAll = null;
				IGuid parentAllow = null;
				IGuid parentDeny = null;
				// добавление зоны для разрешенных и запрещенных устройств
				if (treeNodes.Count > 1)
				{
					// Segment headers are created only when there is more than one segment. With a
					// single segment, the group headers sit at the root.
					node.AcceptVisitor(String.Empty, decorator);

					parentAll = allListTreeContainer.CustomNodeTreeModel.Add(decorator.Name, 10,
						node.Info.Number,
						ApplicationManager.Instance.GetResourceManager().GetIcon(node.NodeImageKey, 16));

					parentAllow = allowTreeContainer.CustomNodeTreeModel.Add(decorator.Name, 10,
						node.Info.Number,
						ApplicationManager.Instance.GetResourceManager().GetIcon(node.NodeImageKey, 16));

					parentDeny = denyTreeContainer.CustomNodeTreeModel.Add(decorator.Name, 10,
						node.Info.Number,
						ApplicationManager.Instance.GetResourceManager().GetIcon(node.NodeImageKey, 16));
				}

				// создание группы устойств внутри зоны для разрешенных и запрещенных устройств
				FillList(groupsAll, node.Guid, parentAll, allListDictionary, allListTreeContainer.CustomNodeTreeModel);
				FillList(groupsAllow, node.Guid, parentAllow, allowDictionary, allowTreeContainer.CustomNodeTreeModel);
				FillList(groupsDeny, node.Guid, parentDeny, denyDictionary, denyTreeContainer.CustomNodeTreeModel);
			}
		}

		private static bool ContainsType(IEnumerable<xNode> nodeType, Guid searchGuid)
		{
			var result = false;
			foreach (var itype in nodeType)
			{
				if (itype.guid.GetGuid() == searchGuid)
				{
					result = true;
					break;
				}
			}

			return result;
		}

		/// <summary>
		/// Device mode. Instead of type groups, each distinct parent node of the items becomes a
		/// header inside its segment, added once per segment to all three trees.
		/// </summary>
		private void FillList(List<CustomTreeNode> treeNodes, List<SegmentTreeNode> segmentNodes)
		{
			allListDictionary.Clear();
			denyDictionary.Clear();
			allowDictionary.Clear();

			// это список всех участков
			foreach (var segmentNode in segmentNodes)
			{
				IGuid parentAll = null;
				IGuid parentAllow = null;
				IGuid parentDeny = null;

				// Для добавления только группы участков
				if (segmentNodes.Count > 1)
				{
					segmentNode.AcceptVisitor(String.Empty, decorator);
					parentAll = allListTreeContainer.CustomNodeTreeModel.Add(decorator.Name, 10, segmentNode.Info.Number, ApplicationManager.Instance.GetResourceManager().GetIcon(segmentNode.NodeImageKey, 16));
					parentAllow = allowTreeContainer.CustomNodeTreeModel.Add(decorator.Name, 10, segmentNode.Info.Number, ApplicationManager.Instance.GetResourceManager().GetIcon(segmentNode.NodeImageKey, 16));
					parentDeny = denyTreeContainer.CustomNodeTreeModel.Add(decorator.Name, 10, segmentNode.Info.Number, ApplicationManager.Instance.GetResourceManager().GetIcon(segmentNode.NodeImageKey, 16));
				}

				// Обработка группы
				foreach (var treeNode in treeNodes)
				{
					// Segments are compared with Equals, matching how CreateSegmentNodes
					// deduplicated them.
					if (!Equals(treeNode.Segment, segmentNode))
						continue;

					// Создание участков в guid листе если он не существует
					if (!allListDictionary.ContainsKey(treeNode.SegmentGuid))
					{
						// All three dictionaries get the key together. The check below looks only
						// at allListDictionary, so they must stay in step.
						allListDictionary.Add(treeNode.SegmentGuid, new List<xNode>());
						allowDictionary.Add(treeNode.SegmentGuid, new List<xNode>());
						denyDictionary.Add(treeNode.SegmentGuid, new List<xNode>());
					}

					// Если родительской ноды нету в словаре, тогда ее требуется добавить
					// Добавление родительской ноды группы
					if (!ContainsType(allListDictionary[treeNode.SegmentGuid], treeNode.ParentGuid))
					{
						// Parent headers are recorded with a null type, so FillNodeInModels
						// reaches them through the ParentGuid match or the null-type fallback.
						treeNode.ParentNode.AcceptVisitor(String.Empty, decorator);

						var parentGuid = allListTreeContainer.CustomNodeTreeModel.Add(treeNode.ParentGuid, decorator.Name,
							20,
							treeNode.ParentNode.Info.Number,
							ApplicationManager.Instance.GetResourceManager().GetIcon(treeNode.ParentNode.NodeImageKey, 16), parentAll);
						allListDictionary[treeNode.SegmentGuid].Add(new xNode(parentGuid, null));

						parentGuid = allowTreeContainer.CustomNodeTreeModel.Add(treeNode.ParentGuid, decorator.Name,
							20,
							treeNode.ParentNode.Info.Number,
							ApplicationManager.Instance.GetResourceManager().GetIcon(treeNode.ParentNode.NodeImageKey, 16), parentAllow);
						allowDictionary[treeNode.SegmentGuid].Add(new xNode(parentGuid, null));

						parentGuid = denyTreeContainer.CustomNodeTreeModel.Add(treeNode.ParentGuid, decorator.Name,
							20,
							treeNode.ParentNode.Info.Number,
							ApplicationManager.Instance.GetResourceManager().GetIcon(treeNode.ParentNode.NodeImageKey, 16), parentDeny);
						denyDictionary[treeNode.SegmentGuid].Add(new xNode(parentGuid, null));
					}
				}
			}
		}

		/// <summary>
		/// Distinct segments in order of first appearance, deduplicated with List.Contains, which
		/// uses Equals.
		/// </summary>
		private static List<SegmentTreeNode> CreateSegmentNodes(List<CustomTreeNode> treeNodes)
		{
			var segmentTreeNodes = new List<SegmentTreeNode>();

			foreach (var node in treeNodes)
			{
				if (segmentTreeNodes.Contains(node.Segment))
					continue;

				segmentTreeNodes.Add(node.Segment);
			}

			return segmentTreeNodes;
		}

		/// <summary>
		/// BeginUpdate and EndUpdate bracket the rebuild, and the finally block restores updating
		/// even if filling throws. All three models are cleared, the header structure is built, and
		/// then items are placed. An item that is in allow or deny is left out of the full list, so
		/// each item appears in one tree only.
		/// </summary>
		protected void FillList(List<CustomTreeNode> treeNodes, NotifyList<IndicatedItem> allow, NotifyList<IndicatedItem> deny)
		{
			if (treeNodes == null)
				return;

			allowTreeContainer.Tree.BeginUpdate();
			denyTreeContainer.Tree.BeginUpdate();
			allListTreeContainer.Tree.BeginUpdate();

			try
			{
				allListTreeContainer.CustomNodeTreeModel.Clear();
				allowTreeContainer.CustomNodeTreeModel.Clear();
				denyTreeContainer.CustomNodeTreeModel.Clear();

				// Chooses between device mode, with parent-node headers, and group mode, with
				// type-group headers.
				if (allowDenyInfo.ShowDeviceInConfigurator())
					FillList(treeNodes, CreateSegmentNodes(treeNodes));
				else
					FillList(allowGroups, denyGroups, allListGroups, CreateSegmentNodes(treeNodes));

				// Весь список
				foreach (var node in treeNodes)
				{
					// Нефильтруемые
					if (allow.Contains(new IndicatedItem(node.Guid)))
						continue;
					if (deny.Contains(new IndicatedItem(node.Guid)))
						continue;

					List<xNode> listNode = null;
					if (allListDictionary.ContainsKey(node.SegmentGuid))
						listNode = allListDictionary[node.SegmentGuid];
					FillNodeInModels(allListTreeContainer.CustomNodeTreeModel, listNode, node, decorator);
				}

				// Разрешенные
				foreach (var item in allow)
				{
					// Allow and deny entries are resolved by guid through the data controller.
					// Guids with no node are skipped, so they are absent from the tree and are
					// dropped the next time SaveData writes a changed list.
					var node = dataController.GetNode(this, item.Guid);
					if (node == null)
						continue;
					List<xNode> listNode = null;
					if (allowDictionary.ContainsKey(node.SegmentGuid))
						listNode = allowDictionary[node.SegmentGuid];
					FillNodeInModels(allowTreeContainer.CustomNodeTreeModel, listNode, node, decorator);
				}

				// Запрещенные
				foreach (var item in deny)
				{
					var node = dataController.GetNode(this, item.Guid);
					if (node == null)
						continue;
					List<xNode> listNode = null;
					if (denyDictionary.ContainsKey(node.SegmentGuid))
						listNode = denyDictionary[node.SegmentGuid];
					FillNodeInModels(denyTreeContainer.CustomNodeTreeModel, listNode, node, decorator);
				}

				// Only the allow and deny trees are expanded. The full list keeps its default
				// expansion.
				allowTreeContainer.Tree.ExpandAll();
				denyTreeContainer.Tree.ExpandAll();
			}
			finally
			{
				allowTreeContainer.Tree.EndUpdate();
				denyTreeContainer.Tree.EndUpdate();
				allListTreeContainer.Tree.EndUpdate();
			}
		}

		#endregion

		#region Move Functions

		/// <summary>
		/// Takes the selected items of fromControl and moves them into toControl. Blocked items are
		/// skipped silently. The prepareCollection hook may edit the list before the move. Each
		/// item is placed under a header from the target dictionary and removed from the source
		/// model by guid. A warning is shown after the move if the limit cut the selection short.
		/// </summary>
		private static void Move(TreeContainerControl fromControl, TreeContainerControl toControl, Dictionary<Guid, List<xNode>> dictionary, IEnumerable<Guid> runtimeBlockedItems, Action<ICollection<CustomTreeNode>> prepareCollection, int maxCount, TextDecorator decorator)
		{
			fromControl.Tree.BeginUpdate();
			toControl.Tree.BeginUpdate();

			try
			{
				var list = new List<CustomTreeNode>();

				var isOverflow = false;

				foreach (var item in fromControl.Tree.SelectedNodes)
				{
					// The check runs before each item, including the first. With a limit of 5 and
					// 3 items already in the target, two items are taken and the third trips the
					// overflow. A maxCount of 0 disables the check. Skipped blocked items do not
					// count toward the limit.
					if (maxCount > 0 && list.Count + GetGuidList(toControl.Tree).Count >= maxCount)
					{
						isOverflow = true;
						break;
					}

					var node = item.Tag as IContainCustomTreeNode;
					if (node != null)
						if (!runtimeBlockedItems.Contains(node.GetCustomTreeNode().Guid))
							list.Add(node.GetCustomTreeNode());
				}

				if (prepareCollection != null)
					prepareCollection(list);

				foreach (var node in list)
				{
					List<xNode> listNode = null;
					if (dictionary.ContainsKey(node.SegmentGuid))
						listNode = dictionary[node.SegmentGuid];
					FillNodeInModels(toControl.CustomNodeTreeModel, listNode, node, decorator);
					fromControl.CustomNodeTreeModel.Remove(node.Guid);
				}

				if (isOverflow)
					Core.MessageBox.Show(LocString.KeyToString("Engine_AllowDenyConfigurationControl_PermissibleTotalElementsCount_Message_Model"), LocString.KeyToString("Engine_AllowDenyConfigurationControl_PermissibleTotalElementsCount_Message_MessageTitle"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
			finally
			{
				fromControl.Tree.EndUpdate();
				toControl.Tree.EndUpdate();
			}
		}

		/// <summary>
		/// button2 moves items from the allow tree back to the full list. It is enabled only if
		/// every selected node is a real item, is in the stored allow list or the full list, and is
		/// not blocked. An empty selection, or a null info, leaves it enabled.
		/// </summary>
		protected virtual void allow_SelectionChanged(object sender, EventArgs e)
		{
			button2.Enabled = true;

			if (allowDenyInfo == null)
				return;

			var blockedItems = allowDenyInfo.GetBlockedItems();

			foreach (var node in allowTreeContainer.Tree.SelectedNodes)
			{
				var item = node.Tag as IContainCustomTreeNode;
				if (item == null
					|| !(allowDenyInfo.GetAllowList().Contains(new IndicatedItem(item.GetCustomTreeNode().Guid))
						|| allowDenyInfo.GetAllList().Contains(item.GetCustomTreeNode())))
				{
					button2.Enabled = false;
					break;
				}

				// Не переносимое устройство
				if (blockedItems.Contains(item.GetCustomTreeNode().Guid))
				{
					button2.Enabled = false;
					break;
				}
			}
		}

		/// <summary>
		/// Same rule for button4, which moves items from the deny tree back to the full list.
		/// </summary>
		protected virtual void deny_SelectionChanged(object sender, EventArgs e)
		{
			button4.Enabled = true;

			if (allowDenyInfo == null)
				return;

			var blockedItems = allowDenyInfo.GetBlockedItems();

			foreach (var node in denyTreeContainer.Tree.SelectedNodes)
			{
				var item = node.Tag as IContainCustomTreeNode;
				if (item == null
					|| !(allowDenyInfo.GetDenyList().Contains(new IndicatedItem(item.GetCustomTreeNode().Guid))
						|| allowDenyInfo.GetAllList().Contains(item.GetCustomTreeNode())))
				{
					button4.Enabled = false;
					break;
				}

				// Не переносимое устройство
				if (blockedItems.Contains(item.GetCustomTreeNode().Guid))
				{
					button4.Enabled = false;
					break;
				}
			}
		}

		protected virtual void allList_SelectionChanged(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// button1: full list to allow, bounded by maxAllowListCount.
		/// </summary>
		private void allow_Add(object sender, EventArgs e)
		{
			Move(allListTreeContainer, allowTreeContainer, allowDictionary, allowDenyInfo.GetBlockedItems(), PrepareItemsToAllow, maxAllowListCount, decorator);
		}

		/// <summary>
		/// button3: full list to deny, bounded by maxDenyListCount.
		/// </summary>
		private void deny_Add(object sender, EventArgs e)
		{
			Move(allListTreeContainer, denyTreeContainer, denyDictionary, allowDenyInfo.GetBlockedItems(), PrepareItemsToDeny, maxDenyListCount, decorator);
		}

		/// <summary>
		/// Moves back into the full list pass 0 as the limit, so they are never capped.
		/// </summary>
		private void allList_Add(object sender, EventArgs e)
		{
			Move(allowTreeContainer, allListTreeContainer, allListDictionary, allowDenyInfo.GetBlockedItems(), PrepareItemsToAllList, 0, decorator);
		}

		private void allList_AddDeny(object sender, EventArgs e)
		{
			Move(denyTreeContainer, allListTreeContainer, allListDictionary, allowDenyInfo.GetBlockedItems(), PrepareItemsToAllList, 0, decorator);
		}

		#endregion

		/// <summary>
		/// The tree that last received focus. Drops treat it as the drag source, because the drag
		/// payload carries nodes but not the tree they came from.
		/// </summary>
		ICustomNodeTreeModel selectedModel;
		/// <summary>
		/// Returns null unless the sender is a TreeViewAdv whose model is a SortedTreeModel
		/// wrapping an ICustomNodeTreeModel.
		/// </summary>
		private static ICustomNodeTreeModel GetData(Object sender)
		{
			var dropPos = sender as TreeViewAdv;
			if (dropPos == null)
				return null;

			var model = dropPos.Model as SortedTreeModel;
			if (model == null)
				return null;

			return model.InnerModel as ICustomNodeTreeModel;
		}

		protected void tree_Enter(object sender, EventArgs e)
		{
			selectedModel = GetData(sender);
		}

		private void dragNDropFunc(object sender, DragEventArgs e, Dictionary<Guid, List<xNode>> dictionary)
		{
			var toControl = GetData(sender);
			if (toControl == null)
				return;

			if (selectedModel == null)
				return;

			dragNDropFunc(selectedModel, toControl, e, dictionary, decorator);
		}

		/// <summary>
		/// Acts only on a List&lt;CustomTreeNode&gt; payload, as produced by the ItemDrag handlers.
		/// Any other data is ignored.
		/// </summary>
		private static void dragNDropFunc(ICustomNodeTreeModel fromControl, ICustomNodeTreeModel toControl, DragEventArgs e, Dictionary<Guid, List<xNode>> dictionary, TextDecorator decorator)
		{
			if (e.Data.GetDataPresent(typeof(List<CustomTreeNode>)))
			{
				var nodes = (List<CustomTreeNode>)e.Data.GetData(typeof(List<CustomTreeNode>));

				foreach (var node in nodes)
				{
					List<xNode> listNode = null;
					if (dictionary.ContainsKey(node.SegmentGuid))
						listNode = dictionary[node.SegmentGuid];
					FillNodeInModels(toControl, listNode, node, decorator);
					fromControl.Remove(node.Guid);
				}
			}
		}

		/// <summary>
		/// The order matters: the payload list is trimmed to the allow limit first, the hook then
		/// sees the trimmed list, and only then are the items moved.
		/// </summary>
		private void allow_DragDrop(object sender, DragEventArgs e)
		{
			var newArgs = PrepareDragEventArgs(e, GetGuidList(allowTreeContainer.Tree).Count, maxAllowListCount);
			dragRecursionProcessing(newArgs, PrepareItemsToAllow);
			dragNDropFunc(sender, newArgs, allowDictionary);
		}

		private void deny_DragDrop(object sender, DragEventArgs e)
		{
			var newArgs = PrepareDragEventArgs(e, GetGuidList(denyTreeContainer.Tree).Count, maxDenyListCount);
			dragRecursionProcessing(newArgs, PrepareItemsToDeny);
			dragNDropFunc(sender, newArgs, denyDictionary);
		}

		/// <summary>
		/// Drops into the full list are neither trimmed nor passed to a hook.
		/// </summary>
		private void allList_DragDrop(object sender, DragEventArgs e)
		{
			dragNDropFunc(sender, e, allListDictionary);
		}

		/// <summary>
		/// The hook receives the very list stored in the drag data, so whatever it changes is what
		/// gets moved.
		/// </summary>
		private static void dragRecursionProcessing(DragEventArgs e, Action<ICollection<CustomTreeNode>> prepareCollection)
		{
			if (prepareCollection == null)
				return;
			if (e.Data.GetDataPresent(typeof(List<CustomTreeNode>)))
			{
				var list = (List<CustomTreeNode>)e.Data.GetData(typeof(List<CustomTreeNode>));
				prepareCollection(list);
			}
		}

		/// <summary>
		/// Trims the dragged list in place to the room that is left. With a limit of 10, 8 present
		/// and 5 dragged, 2 are kept and a warning is shown. If the tree already holds more than
		/// the limit, the room is clamped to 0 and nothing is moved. The same args object is
		/// returned.
		/// </summary>
		protected virtual DragEventArgs PrepareDragEventArgs(DragEventArgs e, int currentCount, int maxCount)
		{
			if (e.Data.GetDataPresent(typeof(List<CustomTreeNode>)))
			{
				var list = (List<CustomTreeNode>)e.Data.GetData(typeof(List<CustomTreeNode>));

				var effectedTemp = maxCount - currentCount;
				if (effectedTemp < 0)
					effectedTemp = 0;
				if (effectedTemp > list.Count)
					effectedTemp = list.Count;

				if (effectedTemp < list.Count())
					Core.MessageBox.Show(LocString.KeyToString("Engine_AllowDenyConfigurationControl_PermissibleTotalElementsCount_Message_Model"), LocString.KeyToString("Engine_AllowDenyConfigurationControl_PermissibleTotalElementsCount_Message_MessageTitle"), MessageBoxButtons.OK, MessageBoxIcon.Hand);

				list.RemoveRange(effectedTemp, list.Count - effectedTemp);
			}

			return e;
		}

		/// <summary>
		/// Accepts any drop that carries the node list, with no type filter.
		/// </summary>
		private void allList_DragEnter(object sender, DragEventArgs e)
		{
			if (e.Data.GetDataPresent(typeof(List<CustomTreeNode>)))
				e.Effect = DragDropEffects.All;
			else
				e.Effect = DragDropEffects.None;
		}

		/// <summary>
		/// An empty group set accepts every node. Otherwise the node's type must equal a group's
		/// NodesType or derive from it.
		/// </summary>
		protected static bool IsAnyTypeOf(Groups groups, object node)
		{
			var result = false;
			if (!groups.Items.Any())
				return true;
			foreach (var alllist in groups.Items)
			{
				// Для вычесления точного соответствия
				if (node.GetType() == alllist.NodesType)
				{
					result = true;
					break;
				}
				// Для вычесления не точного соответствия
				if (node.GetType().IsSubclassOf(alllist.NodesType))
					result = true;
			}
			return result;
		}

		/// <summary>
		/// Refuses the whole drop if any dragged node fails the allow group type check.
		/// </summary>
		protected virtual void allow_DragEnter(object sender, DragEventArgs e)
		{
			if (e.Data.GetDataPresent(typeof(List<CustomTreeNode>)))
			{
				var nodes = (List<CustomTreeNode>)e.Data.GetData(typeof(List<CustomTreeNode>));
				foreach (var node in nodes)
				{
					// Проверка на вхождение корректного типа
					if (IsAnyTypeOf(allowGroups, node))
						continue;

					e.Effect = DragDropEffects.None;
					return;
				}
				e.Effect = DragDropEffects.All;
			}
			else
				e.Effect = DragDropEffects.None;
		}

		/// <summary>
		/// Empty in the base class, so deny drops are accepted or refused only as a subclass
		/// decides.
		/// </summary>
		protected virtual void deny_DragEnter(object sender, DragEventArgs e)
		{
		}

		/// <summary>
		/// Hooks called by Move and the drop handlers with the items about to be moved. The base
		/// versions change nothing.
		/// </summary>
		protected virtual void PrepareItemsToAllow(ICollection<CustomTreeNode> items)
		{
		}

		protected virtual void PrepareItemsToDeny(ICollection<CustomTreeNode> items)
		{
		}

		protected virtual void PrepareItemsToAllList(ICollection<CustomTreeNode> items)
		{
		}

		/// <summary>
		/// Drags only items that would not be grayed, meaning they are in the stored allow list or
		/// the full list, and that are not blocked. No drag starts if none qualify.
		/// </summary>
		protected void allow_ItemDrag(object sender, ItemDragEventArgs e)
		{
			var tree = sender as TreeViewAdv;
			if (tree == null)
				return;

			if (tree.SelectedNodes.Count <= 0)
				return;

			var listNode = new List<CustomTreeNode>();
			foreach (var node in tree.SelectedNodes)
			{
				var iNode = node.Tag as IContainCustomTreeNode;
				if (iNode == null)
					continue;

				if (iNode.GetCustomTreeNode() == null)
					continue;

				// Не переносимое устройство
				if (allowDenyInfo.GetBlockedItems().Contains(iNode.GetCustomTreeNode().Guid))
					continue;

				if (allowDenyInfo.GetAllowList().Contains(new IndicatedItem(iNode.GetCustomTreeNode().Guid))
					|| allowDenyInfo.GetAllList().Contains(iNode.GetCustomTreeNode()))
					listNode.Add(iNode.GetCustomTreeNode());
			}

			if (listNode.Count > 0)
				DoDragDrop(listNode, DragDropEffects.All);
		}

		/// <summary>
		/// Same filtering as allow_ItemDrag, against the stored deny list.
		/// </summary>
		protected void deny_ItemDrag(object sender, ItemDragEventArgs e)
		{
			var tree = sender as TreeViewAdv;
			if (tree == null)
				return;

			if (tree.SelectedNodes.Count <= 0)
				return;

			var listNode = new List<CustomTreeNode>();
			foreach (var node in tree.SelectedNodes)
			{
				var iNode = node.Tag as IContainCustomTreeNode;
				if (iNode == null)
					continue;

				if (iNode.GetCustomTreeNode() == null)
					continue;

				// Не переносимое устройство
				if (allowDenyInfo.GetBlockedItems().Contains(iNode.GetCustomTreeNode().Guid))
					continue;

				if (allowDenyInfo.GetDenyList().Contains(new IndicatedItem(iNode.GetCustomTreeNode().Guid))
					|| allowDenyInfo.GetAllList().Contains(iNode.GetCustomTreeNode()))
					listNode.Add(iNode.GetCustomTreeNode());
			}

			if (listNode.Count > 0)
				DoDragDrop(listNode, DragDropEffects.All);
		}

		/// <summary>
		/// Items leaving the full list are not filtered for blocking or membership here. Limits and
		/// type checks are left to the drop target.
		/// </summary>
		private void deviceSetList_ItemDrag(object sender, ItemDragEventArgs e)
		{
			var tree = sender as TreeViewAdv;
			if (tree == null)
				return;

			if (tree.SelectedNodes.Count <= 0)
				return;

			var listNode = new List<CustomTreeNode>();
			foreach (var node in tree.SelectedNodes)
			{
				var iNode = node.Tag as IContainCustomTreeNode;
				if (iNode == null)
					continue;

				if (iNode.GetCustomTreeNode() == null)
					continue;

				listNode.Add(iNode.GetCustomTreeNode());
			}

			if (listNode.Count > 0)
				DoDragDrop(listNode, DragDropEffects.All);
		}

		/// <summary>
		/// Fixed identifier for this control. It is virtual, so subclasses may return their own.
		/// </summary>
		public virtual Guid GetID()
		{
			return new Guid("{E8339BAD-F571-4857-B1ED-05372C53E5F5}");
		}

		/// <summary>
		/// Stores only the splitter position, under an element named after the runtime type, so
		/// each subclass gets its own element.
		/// </summary>
		public XmlNode SaveConfiguration(XmlDocument mainXmlDocument)
		{
			var xmlApplication = mainXmlDocument.CreateNode(XmlNodeType.Element, GetType().ToString(), string.Empty);
			var xmlRoleManager = mainXmlDocument.CreateNode(XmlNodeType.Element, "roleManager", string.Empty);
			var xmlAttribute1 = mainXmlDocument.CreateNode(XmlNodeType.Attribute, "splitterPosition", string.Empty);
			xmlAttribute1.Value = splitContainerControl1.SplitterPosition.ToString();
			xmlRoleManager.Attributes.SetNamedItem(xmlAttribute1);

			xmlApplication.AppendChild(xmlRoleManager);

			return xmlApplication;
		}

		/// <summary>
		/// Reads the first roleManager element found. A missing element or attribute, a value that
		/// does not parse, or a value of 0 or less keeps the current splitter. The early return
		/// still passes through finally, so ResumeLayout always runs.
		/// </summary>
		public void LoadConfiguration(XmlNode xmlConfiguration)
		{
			var xmlElement = xmlConfiguration as XmlElement;

			if (xmlElement == null)
				return;

			var roleManagerNode = xmlElement.GetElementsByTagName("roleManager")[0];
			if (roleManagerNode == null)
				return;

			SuspendLayout();

			try
			{
				var xmlAttribute1 = roleManagerNode.Attributes["splitterPosition"];
				if (xmlAttribute1 == null)
					return;
				int splitterPosition;
				if (int.TryParse(xmlAttribute1.Value, out splitterPosition) && splitterPosition > 0)
					splitContainerControl1.SplitterPosition = splitterPosition;
			}
			finally
			{
				ResumeLayout();
			}
		}

		#region IDisposable members

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Detaches from the shared data model so it no longer holds a reference to, and
				// calls into, this disposed control.
				dataModel.NodeEdit -= OnEditObject;
				if (components != null)
					components.Dispose();
			}
			
			base.Dispose(disposing);
		}

		#endregion

		#region Component Designer generated code

		private IContainer components;
		private Panel denyPanel;
		private TableLayoutPanel mainTableLayout;
		private Panel allowPanel;
		/// <summary>
		/// button1 moves from the full list to allow and button2 from allow back to the full list.
		/// button3 moves from the full list to deny and button4 from deny back to the full list.
		/// </summary>
		protected Button button2;
		protected Button button3;
		protected Button button4;
		protected Button button1;
		private TableLayoutPanel allListTableLayout;
		private SplitContainerControl splitContainerControl1;
		protected TreeContainerControl denyTreeContainer;
		protected TreeContainerControl allowTreeContainer;
		protected TreeContainerControl allListTreeContainer;
		protected Label allowLabel;
		protected Label denyLabel;
		protected Label allListLabel;

		/// <summary>
		/// The left split panel holds the full list. The right panel is a 30 pixel button column
		/// beside the allow and deny areas, whose row order InitializeAllowDenyView relies on.
		/// </summary>
		private void InitializeComponent()
		{
			denyPanel = new Panel();
			denyTreeContainer = new TreeContainerControl();
			allowPanel = new Panel();
			allowTreeContainer = new TreeContainerControl();
			button2 = new Button();
			allListTableLayout = new TableLayoutPanel();
			allListLabel = new Label();
			allListTreeContainer = new TreeContainerControl();
			splitContainerControl1 = new SplitContainerControl();
			mainTableLayout = new TableLayoutPanel();
			button4 = new Button();
			button3 = new Button();
			button1 = new Button();
			allowLabel = new Label();
			denyLabel = new Label();
			denyPanel.SuspendLayout();
			allowPanel.SuspendLayout();
			allListTableLayout.SuspendLayout();
			((ISupportInitialize)splitContainerControl1).BeginInit();
			splitContainerControl1.SuspendLayout();
			mainTableLayout.SuspendLayout();
			SuspendLayout();
			//
			// denyPanel
			//
			denyPanel.Controls.Add(denyTreeContainer);
			denyPanel.Dock = DockStyle.Fill;
			denyPanel.Location = new Point(30, 168);
			denyPanel.Margin = new Padding(0);
			denyPanel.Name = "denyPanel";
			mainTableLayout.SetRowSpan(denyPanel, 2);
			denyPanel.Size = new Size(269, 130);
			denyPanel.TabIndex = 8;
			//
			// denyTreeContainer
			//
			denyTreeContainer.Dock = DockStyle.Fill;
			denyTreeContainer.Location = new Point(0, 0);
			denyTreeContainer.Name = "denyTreeContainer";
			denyTreeContainer.Size = new Size(269, 130);
			denyTreeContainer.TabIndex = 0;
			//
			// allowPanel
			//
			allowPanel.Controls.Add(allowTreeContainer);
			allowPanel.Dock = DockStyle.Fill;
			allowPanel.Location = new Point(30, 20);
			allowPanel.Margin = new Padding(0);
			allowPanel.Name = "allowPanel";
			mainTableLayout.SetRowSpan(allowPanel, 2);
			allowPanel.TabIndex = 8;
			//
			// allowTreeContainer
			//
			allowTreeContainer.Dock = DockStyle.Fill;
			allowTreeContainer.Location = new Point(0, 0);
			allowTreeContainer.Name = "allowTreeContainer";
			allowTreeContainer.TabIndex = 0;
			//
			// button2
			//
			button2.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			button2.Image = Resources.Arrow_left_blue;
			button2.Location = new Point(4, 87);
			button2.Name = "button2";
			button2.Size = new Size(23, 23);
			button2.TabIndex = 6;
			button2.UseVisualStyleBackColor = true;
			button2.Click += allList_Add;
			//
			// allListTableLayout
			//
			allListTableLayout.ColumnCount = 1;
			allListTableLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			allListTableLayout.Controls.Add(allListLabel, 0, 0);
			allListTableLayout.Controls.Add(allListTreeContainer, 0, 1);
			allListTableLayout.Dock = DockStyle.Fill;
			allListTableLayout.Location = new Point(0, 0);
			allListTableLayout.Name = "allListTableLayout";
			allListTableLayout.RowCount = 2;
			allListTableLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
			allListTableLayout.RowStyles.Add(new RowStyle());
			allListTableLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
			allListTableLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
			allListTableLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
			allListTableLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
			allListTableLayout.Size = new Size(258, 298);
			allListTableLayout.TabIndex = 9;
			//
			// allListLabel
			//
			allListLabel.AutoSize = true;
			allListLabel.Dock = DockStyle.Fill;
			allListLabel.Font = new Font(DefaultFont.FontFamily, 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
			allListLabel.Location = new Point(3, 0);
			allListLabel.Name = "allListLabel";
			allListLabel.Size = new Size(252, 20);
			allListLabel.TabIndex = 10;
			allListLabel.Text = "allListLabel";
			allListLabel.TextAlign = ContentAlignment.MiddleCenter;
			//
			// allListTreeContainer
			//
			allListTreeContainer.Dock = DockStyle.Fill;
			allListTreeContainer.Location = new Point(0, 20);
			allListTreeContainer.Margin = new Padding(0);
			allListTreeContainer.Name = "allListTreeContainer";
			allListTreeContainer.TabIndex = 0;
			//
			// splitContainerControl1
			//
			splitContainerControl1.Dock = DockStyle.Fill;
			splitContainerControl1.Location = new Point(0, 0);
			splitContainerControl1.Name = "splitContainerControl1";
			splitContainerControl1.Panel1.Controls.Add(allListTableLayout);
			splitContainerControl1.Panel1.Text = "Panel1";
			splitContainerControl1.Panel2.Controls.Add(mainTableLayout);
			splitContainerControl1.Panel2.Text = "Panel2";
			splitContainerControl1.Size = new Size(563, 298);
			splitContainerControl1.SplitterPosition = 258;
			splitContainerControl1.TabIndex = 12;
			splitContainerControl1.Text = "splitContainerControl1";
			//
			// mainTableLayout
			//
			mainTableLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			mainTableLayout.ColumnCount = 2;
			mainTableLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 30F));
			mainTableLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			mainTableLayout.Controls.Add(button4, 0, 5);
			mainTableLayout.Controls.Add(button3, 0, 4);
			mainTableLayout.Controls.Add(button2, 0, 2);
			mainTableLayout.Controls.Add(button1, 0, 1);
			mainTableLayout.Controls.Add(denyPanel, 1, 4);
			mainTableLayout.Controls.Add(allowPanel, 1, 1);
			mainTableLayout.Controls.Add(allowLabel, 1, 0);
			mainTableLayout.Controls.Add(denyLabel, 1, 3);
			mainTableLayout.Dock = DockStyle.Fill;
			mainTableLayout.Location = new Point(0, 0);
			mainTableLayout.Name = "mainTableLayout";
			mainTableLayout.RowCount = 6;
			mainTableLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
			mainTableLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 25F));
			mainTableLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 25F));
			mainTableLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
			mainTableLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 25F));
			mainTableLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 25F));
			mainTableLayout.Size = new Size(299, 298);
			mainTableLayout.TabIndex = 7;
			//
			// button4
			//
			button4.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			button4.Image = Resources.Arrow_left_blue;
			button4.Location = new Point(4, 235);
			button4.Name = "button4";
			button4.Size = new Size(23, 23);
			button4.TabIndex = 6;
			button4.UseVisualStyleBackColor = true;
			button4.Click += allList_AddDeny;
			//
			// button3
			//
			button3.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			button3.Image = Resources.Arrow_rigth_blue;
			button3.Location = new Point(4, 206);
			button3.Name = "button3";
			button3.Size = new Size(23, 23);
			button3.TabIndex = 6;
			button3.UseVisualStyleBackColor = true;
			button3.Click += deny_Add;
			//
			// button1
			//
			button1.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			button1.Image = Resources.Arrow_rigth_blue;
			button1.Location = new Point(4, 58);
			button1.Name = "button1";
			button1.Size = new Size(23, 23);
			button1.TabIndex = 6;
			button1.UseVisualStyleBackColor = true;
			button1.Click += allow_Add;
			//
			// allowLabel
			//
			allowLabel.AutoSize = true;
			allowLabel.Dock = DockStyle.Fill;
			allowLabel.Font = new Font(DefaultFont.FontFamily, 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
			allowLabel.Location = new Point(33, 0);
			allowLabel.Name = "allowLabel";
			allowLabel.Size = new Size(263, 20);
			allowLabel.TabIndex = 9;
			allowLabel.Text = "allowLabel";
			allowLabel.TextAlign = ContentAlignment.MiddleCenter;
			//
			// denyLabel
			//
			denyLabel.AutoSize = true;
			denyLabel.Dock = DockStyle.Fill;
			denyLabel.Font = new Font(DefaultFont.FontFamily, 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
			denyLabel.Location = new Point(33, 148);
			denyLabel.Name = "denyLabel";
			denyLabel.Size = new Size(263, 20);
			denyLabel.TabIndex = 10;
			denyLabel.Text = "denyLabel";
			denyLabel.TextAlign = ContentAlignment.MiddleCenter;
			//
			// BaseAllowDenyConfigurationControl
			//
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(splitContainerControl1);
			Name = "BaseAllowDenyConfigurationControl";
			Size = new Size(563, 298);
			denyPanel.ResumeLayout(false);
			allowPanel.ResumeLayout(false);
			allListTableLayout.ResumeLayout(false);
			allListTableLayout.PerformLayout();
			((ISupportInitialize)splitContainerControl1).EndInit();
			splitContainerControl1.ResumeLayout(false);
			mainTableLayout.ResumeLayout(false);
			mainTableLayout.PerformLayout();
			ResumeLayout(false);
		}

		#endregion

		/// <summary>
		/// Pairs a header in one tree model with the node type it collects. A null type marks a
		/// parent or segment header that FillNodeInModels matches by guid or uses as the fallback.
		/// </summary>
		private sealed class xNode
		{
			public readonly IGuid guid;
			public readonly Type type;

			public xNode(IGuid guid, Type type)
			{
				this.guid = guid;
				this.type = type;
			}
		}
	}
}
