/*
 * Applies add and delete commands to a configuration tree by double dispatch: Run passes a command
 * and a new visitor to a node's AcceptVisitor, which calls back the Visit overload for that node's
 * type. Every Add handler registers its node through InsertNode, which then visits the node's
 * children with the same visitor, and then sets partition numbers, relay groups, NID addresses and
 * links according to the current configuration mode. Delete handlers mostly clear references held
 * in linked nodes first and then call DeleteNodes, which removes the subtree. The node collector
 * and the data model are the shared state: the collector answers Guid lookups and tracks segments,
 * global groups and NID keys, and the data model performs the insertions and deletions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Core;
using Core.Common;
using Core.ConfigCreation;
using Core.DeviceTypes;
using Core.Exceptions;
using Core.Logger;
using Core.tree;
using Core.tree.TreeBuilders;
using Core.tree.Utils;
using DataManager.Model;
using DataManager.Model.TreeBuilders;
using DataManager.Utils;

namespace DataManager
{
	/// <summary>
	/// Обходит дерево и выполняет определенные действия 
	/// Можно расширить при необходимости
	/// </summary>
	public class Visitor : IVisitor<DataManagerCommand>
	{
		#region Fields and properties

		/// <summary>
		/// Guid index of live nodes that also holds the segment registry, the global group table
		/// and the NID address registry; a linked Guid missing from it is treated as a node that is
		/// already gone.
		/// </summary>
		private readonly INodeCollector nodeCollector;
		/// <summary>
		/// Receives node insertions and removals and supplies selection, node lookup and
		/// link-change notification.
		/// </summary>
		private readonly DataModel dataModel;

		#endregion

		#region Constructors

		/// <summary>
		/// Instances are created only by Run, so each command run gets one visitor that holds
		/// nothing but these two references.
		/// </summary>
		private Visitor(INodeCollector nodeCollector, DataModel dataModel)
		{
			this.nodeCollector = nodeCollector;
			this.dataModel = dataModel;
		}

		#endregion

		#region Public methods

		/// <summary>
		/// AcceptVisitor chooses the Visit overload for the concrete node type; InsertNode later
		/// reuses this same visitor for the node's children.
		/// </summary>
		public static void Run(INodeCollector nodeCollector, CustomTreeNode customNode, DataManagerCommand commad, DataModel dataModel)
		{
			customNode.AcceptVisitor(commad, new Visitor(nodeCollector, dataModel));
		}

		/// <summary>
		/// Walks upward through ParentGuid lookups in the collector until it reaches a
		/// SegmentTreeNode. For relay → device → segment this takes three lookups. It returns null
		/// if any Guid on the way is missing from the collector or the chain ends at Guid.Empty.
		/// </summary>
		public SegmentTreeNode GetSegmentNode(Guid nodeId)
		{
			if (!nodeCollector.ContainsKey(nodeId)) return null;
			var node = nodeCollector[nodeId];
			if (node is SegmentTreeNode) return (SegmentTreeNode)node;
			if (node.ParentGuid != Guid.Empty) return GetSegmentNode(node.ParentGuid);
			return null;
		}

		#endregion

		/// <summary>
		/// PartitionNumber -1 means the device belongs to no LON partition. Otherwise the first LON
		/// partition among the segment's direct children whose number matches loses its child link
		/// to this device. The partition node itself is kept.
		/// </summary>
		private static void DeletePartitionIdForChildLon(DeviceTreeNode treeNode)
		{
			if (treeNode.GetDeviceInfo().PartitionNumber == -1) return;

			var segment = treeNode.Segment;
			if (segment == null) return;

			LonPartitionTreeNode found = null;
			foreach (TreeNode node1 in segment.Nodes)
				if (node1 is LonPartitionTreeNode && ((LonPartitionTreeNode)node1).Info.Number == treeNode.GetDeviceInfo().PartitionNumber)
				{
					found = (LonPartitionTreeNode)node1;
					break;
				}

			if (found == null) return;
			
			found.PartitionInfo.RemoveChildLink(found, treeNode);
		}

		/// <summary>
		/// Uses the local partition's LonPartition number. Unlike the device overload above, it
		/// deletes the whole matching LON partition node through the data model rather than only
		/// unlinking it.
		/// </summary>
		private void DeletePartitionIdForChildLon(LocalPartitionTreeNode treeNode)
		{
			if (treeNode.PartitionInfo.LonPartition == -1) return;

			var segment = treeNode.Segment;
			if (segment == null) return;

			LonPartitionTreeNode node = null;
			foreach (TreeNode node1 in segment.Nodes)
				if (node1 is LonPartitionTreeNode && ((LonPartitionTreeNode)node1).Info.Number == treeNode.PartitionInfo.LonPartition)
				{
					node = (LonPartitionTreeNode)node1;
					break;
				}

			if (node == null) return;

			dataModel.DeleteNode(this, node);
		}

		/// <summary>
		/// Drops the selection when the node being removed is the selected one, so the selection
		/// does not point at a removed node.
		/// </summary>
		private void DescopeNode(CustomTreeNode treeNode)
		{
			if (dataModel.GetSelectedNode() == treeNode) dataModel.DropSelectNode(this);
		}

		/// <summary>
		/// Two lookups are used. If the relay's info lists owner entities, the first owner that is
		/// still in the collector decides the result, and a non-OutputGroupTreeNode owner yields
		/// null without trying the others. If the relay has no owners, the segment's direct
		/// children are searched for an output group whose Number equals the relay's RelayGroup.
		/// Owners that exist but are all missing from the collector also give null.
		/// </summary>
		public OutputGroupTreeNode GetRelayGroupByRelay(RelayOutputNode relay)
		{
			var owners = ((ILinkedInfo)relay.Info).GetOwnerEntities();
			CustomTreeNode segment;
			SegmentTreeNode segmentTreeNode;
			if (owners.Count > 0)
			{
				foreach (var owner in owners)
					if (nodeCollector.ContainsKey(owner))
						return nodeCollector[owner] as OutputGroupTreeNode;

				return null;
			}

			segment = GetSegmentNode(relay.Guid);
			segmentTreeNode = segment as SegmentTreeNode;

			if (segmentTreeNode == null) return null;
			foreach (CustomTreeNode node in segmentTreeNode.Nodes)
				if (node is OutputGroupTreeNode && node.Info != null && node.Info.Number == ((RelayOutputNode)relay).GetRelayInfo().RelayGroup)
					return (OutputGroupTreeNode)node;

			return null;
		}

		/// <summary>
		/// Applies only when the parent's info is ILinkedInfo, and a null parent does nothing.
		/// Child Guids no longer in the collector are pruned first. The parent is deleted once no
		/// child links remain. For example, with links {A, B} and A already deleted, B remains and
		/// the parent stays; if both are gone, the parent is deleted.
		/// </summary>
		protected void RemoveParentIfEmpty(CustomTreeNode parent)
		{
			if (parent == null) return;
			var linked = parent.Info as ILinkedInfo;
			if (linked != null)
			{
				if (linked.GetChildEntities().Count == 0)
				{
					dataModel.DeleteNode(this, parent);
				}
				else
				{
					// Removals are gathered first so the child collection is not changed while it
					// is being enumerated.
					var itemsToRemove = new List<Guid>();
					foreach (var child in linked.GetChildEntities())
					{
						if (!nodeCollector.ContainsKey(child)) itemsToRemove.Add(child);
					}
					foreach (var item in itemsToRemove)
					{
						linked.GetChildEntities().Remove(item);
					}
					if (linked.GetChildEntities().Count == 0)
					{
						dataModel.DeleteNode(this, parent);
					}
				}
			}
		}

		/// <summary>
		/// Calls DropProgrammed on the controller of the node's segment. It does nothing for a node
		/// outside a segment or a segment without a controller.
		/// </summary>
		private static void DeleteProgrammedForSegmentController(CustomTreeNode treeNode)
		{
			var segment = treeNode.Segment;
			if (segment == null) return;

			var controller = segment.GetSegmentController();
			if (controller != null) controller.DropProgrammed();
		}

		/// <summary>
		/// Climbs ParentNode links from the node itself and stops at a RootTreeNode or a
		/// SegmentDevTreeNode. It returns null when the climb reaches the root or runs out of
		/// parents.
		/// </summary>
		private static SegmentDevTreeNode GetOwnerSegmentDevice(CustomTreeNode node)
		{
			var parentNode = node;
			while (!(parentNode is RootTreeNode) && !(parentNode is SegmentDevTreeNode))
			{
				parentNode = parentNode != null ? parentNode.ParentNode : null;
				if (parentNode == null) break;
			}
			return parentNode as SegmentDevTreeNode;
		}

		/// <summary>
		/// Only works when the sensor's direct parent is an expander. It returns the first sibling
		/// Streletc partition whose Number equals the sensor's LocalPartition, or null.
		/// </summary>
		private StreletcPartitionTreeNode GetPartitionByLocalPartitionNumber(StreletcSensorTreeNode node)
		{
			var parent = node.ParentNode as StreletcExpanderTreeNode;
			if (parent == null) return null;
			StreletcPartitionTreeNode foundNode = null;
			foreach (TreeNode node1 in parent.Nodes)
				if (node1 is StreletcPartitionTreeNode &&
					((StreletcPartitionTreeNode)node1).PartitionInfo.Number == node.GetDeviceInfo().LocalPartition)
				{
					foundNode = node1 as StreletcPartitionTreeNode;
					break;
				}

			return foundNode;
		}

		/// <summary>
		/// Searches only the segment's direct children and skips nodes without Info. It returns the
		/// first LON partition whose Number equals partitionNumber. Callers pass device partition
		/// numbers, so an unassigned -1 or 0 matches only a partition with that number.
		/// </summary>
		public LonPartitionTreeNode GetPartitionByPartitionNumber(SegmentTreeNode segment, int partitionNumber)
		{
			LonPartitionTreeNode foundNode = null;
			foreach (CustomTreeNode node in segment.Nodes)
				if (node is LonPartitionTreeNode && node.Info != null && node.Info.Number == partitionNumber)
				{
					foundNode = (LonPartitionTreeNode)node;
					break;
				}

			return foundNode;
		}

		/// <summary>
		/// Same direct-child search as above, but for LON partition groups, keyed by the group's
		/// Number.
		/// </summary>
		private LonPartitionGroupTreeNode GetLonPartitionGroupTreeNode(SegmentTreeNode segmentNode, int groupPartitionNumber)
		{
			LonPartitionGroupTreeNode partGroup = null;
			foreach (CustomTreeNode node in segmentNode.Nodes)
				if (node is LonPartitionGroupTreeNode && node.Info != null && node.Info.Number == groupPartitionNumber)
				{
					partGroup = (LonPartitionGroupTreeNode)node;
					break;
				}
			return partGroup;
		}

		/// <summary>
		/// Pushes a LON partition number to every trail node under the same segment device whose
		/// LocalPartition equals the part's Number, and to those nodes' relays. For example, with
		/// part Number 2 and partitionNumber 5, each trail with LocalPartition 2 and its relays get
		/// PartitionNumber 5. Children whose info is not DeviceCustomInfo are skipped.
		/// </summary>
		public static void SetExtinguisherPartDevsLonPartitionNumber(CustomTreeNode part, int partitionNumber)
		{
			var device = part.Parent as SegmentDevTreeNode;
			if (device == null) return;
			foreach (CustomTreeNode node1 in device.Nodes)
			{
				var node = node1 as CustomTrailTreeNode;
				if (node == null) continue;
				var info = node.Info as DeviceCustomInfo;
				if (info == null) continue;

				if (info.LocalPartition != part.Info.Number) continue;
				node.GetDeviceInfo().PartitionNumber = partitionNumber;
				SetLonPartNumberForRelay(node, partitionNumber);		 
			}
		}

		/// <summary>
		/// The relay count returned by HasOwnRelays is ignored. Only the answer decides whether
		/// direct RelayOutputNode children get the new partition number.
		/// </summary>
		public static void SetLonPartNumberForRelay(DeviceTreeNode device, int partNumber)
		{
			int dummy;
			if (device.GetDeviceInfo().HasOwnRelays(out dummy))
				foreach (CustomTreeNode node in device.Nodes)
					if (node is RelayOutputNode) ((RelayOutputNode)node).GetRelayInfo().PartitionNumber = partNumber;
		}

		/// <summary>
		/// Finds the nearest SegmentDevTreeNode, starting at the node itself, and calls
		/// DropProgrammed on it.
		/// </summary>
		public static void ChangeLonDeviceConfig(CustomTreeNode node)
		{
			SegmentDevTreeNode dev = null;
			for (var p = node; p.Parent != null; p = p.ParentNode)
				if (p is SegmentDevTreeNode)
				{
					dev = (SegmentDevTreeNode)p;
					break;
				}

			if (dev != null) dev.DropProgrammed();
		}

		/// <summary>
		/// Each Visit overload handles only Add and Delete, and any other command value does
		/// nothing.
		/// </summary>
		public void Visit(DataManagerCommand command, RootTreeNode node)
		{
			switch (command)
			{
				case DataManagerCommand.Add:
					InsertNode(node);
					break;
				case DataManagerCommand.Delete:
					DeleteNodes(node);
					break;
			}
		}

		public void Visit(DataManagerCommand command, SystemTreeNode node)
		{
			switch (command)
			{
				case DataManagerCommand.Add:
					// The system node gets the data model as its tree helper and its info is
					// cleared before InsertNode adds it and visits its children.
					node.SetTreeHelper(dataModel);
					node.Info.Clear();
					InsertNode(node);
					break;
				case DataManagerCommand.Delete:
					DeleteNodes(node);
					break;
			}
		}

		public void Visit(DataManagerCommand command, SegmentTreeNode node)
		{
			switch (command)
			{
				case DataManagerCommand.Add:
					// The segment is registered before InsertNode so that its descendants, which
					// are inserted in the same call, find it through SegmentExists and can record
					// their InfoID in its ID dictionary.
					RegisterNewSegment(node);
					InsertNode(node);
					break;
				case DataManagerCommand.Delete:
					// The segment leaves the registry and the selection before its subtree is
					// deleted.
					UnregisterSegment(node);
					DeleteNodes(node);
					break;
			}
		}

		public void Visit(DataManagerCommand command, SegmentControlTreeNode node)
		{
			switch (command)
			{
				case DataManagerCommand.Add:
					// The controller's NID addresses are registered before insertion; duplicate
					// addresses are cleared on this node rather than registered.
					RegisterLonDeviceAddress(node);
					InsertNode(node);
					break;
				case DataManagerCommand.Delete:
					DeleteLonDeviceAddress(node);
					// On delete, the controller's NID keys are released, it is unlinked from its
					// LON partition, and then its subtree is removed.
					DeletePartitionIdForChildLon(node);
					DeleteNodes(node);
					break;
			}
		}

		public void Visit(DataManagerCommand command, SegmentDevTreeNode node)
		{
			switch (command)
			{
				case DataManagerCommand.Add:
					// After registration and insertion, the segment controller gets DropProgrammed
					// because the segment gained a device.
					RegisterLonDeviceAddress(node);
					InsertNode(node);
					DeleteProgrammedForSegmentController(node);
					if (ConfigModeSingle.GetMode() == Mode.LON)
					{
						// A device that already has a positive partition number keeps it. This
						// return also skips the Initialize call below.
						if (node.GetDeviceInfo().PartitionNumber > 0) return;

						// The gate type is recognised by comparing TypeName with the localized
						// display name for its key. Such a device gets an AC_Contactors global
						// group instead of inheriting the controller's partition.
						if (string.Equals(node.Info.TypeName, DeviceLocalizationManager.GetDeviceNameByKey(SegmentDevice.LON_SEGMENT_1AC_GATE)))
						{
							dataModel.AddNode(
								this,
								node.SegmentGuid,
								string.Empty,
								"AC_Contactors",
								(candidate) => candidate is GlobalPartitionGroupTreeNode && !candidate.Info.IsInitialized() && string.Equals(candidate.Text, "AC_Contactors"));
						}
						else
						{
							// Other devices inherit the controller's partition. For example, if
							// the controller has PartitionNumber 3 and LON partition 3 exists, the
							// device is added to it, the device and its direct relays get 3, and
							// the link change is reported. If either lookup fails, nothing is
							// assigned.
							var controllerNode = GetSegmentControllerNode(node.SegmentGuid);
							if (controllerNode != null)
							{
								var controllerPartition = controllerNode.GetDeviceInfo().PartitionNumber;
								var partition = GetPartitionByPartitionNumber(node.Segment, controllerPartition);
								if (partition != null)
								{
									partition.AddEntity(node);
									node.GetDeviceInfo().PartitionNumber = controllerPartition;
									foreach (var child in node.Nodes)
									{
										var relay = child as RelayOutputNode;
										if (relay != null) relay.GetRelayInfo().PartitionNumber = controllerPartition;
									}
									this.dataModel.NodeLinksChange(partition.Guid, node.Guid);
								}
							}
						}

						// Initialize runs in LON mode once the partition has been assigned or
						// skipped, unless the early return above was taken.
						node.Info.Initialize();
					}
					break;
				case DataManagerCommand.Delete:
					// Removes the device's NID keys and its link to the LON partition before its
					// subtree is deleted.
					DeleteLonDeviceAddress(node);
					DeletePartitionIdForChildLon(node);
					DeleteNodes(node);
					break;
			}
		}

		public void Visit(DataManagerCommand command, StreletcExpanderTreeNode node)
		{
			switch (command)
			{
				case DataManagerCommand.Add:
					// In SYSTEM mode, an expander without an alert relay child is rebuilt by the
					// node preparing visitor before insertion, so any children it adds are reached
					// by InsertNode's recursion.
					if (ConfigModeSingle.GetMode() == Mode.SYSTEM && node.Nodes.OfType<StrelecRROPAlertRelay>().Any() == false)
					{
						NodePreparingVisitor.Run(node.ParentNode, node, LoadingTypes.FixNode, new SystemTreeBuilder());
					}

					InsertNode(node);

					// In LON mode, an expander with a nonzero Number and no partition of its own
					// (≤ 0) takes the controller's partition only if the controller has a positive
					// one. It is then linked into that partition, and its relays take the same
					// number.
					if (ConfigModeSingle.GetMode() == Mode.LON && node.Info.Number != 0)
					{
						SegmentTreeNode segment = node.Segment;
						if (segment != null)
						{
							var controller = segment.GetSegmentController();
							if (controller != null && node.GetDeviceInfo().PartitionNumber <= 0 && controller.GetDeviceInfo().PartitionNumber > 0)
							{
								LonPartitionTreeNode foundPartition = GetPartitionByPartitionNumber(segment, controller.GetDeviceInfo().PartitionNumber);

								if (foundPartition != null)
								{
									foundPartition.AddEntity(node);

									node.GetDeviceInfo().PartitionNumber = controller.GetDeviceInfo().PartitionNumber;
									foreach (var relay in node.Nodes)
									{
										var relayNode = relay as RelayOutputNode;
										if (relayNode != null) relayNode.GetRelayInfo().PartitionNumber = controller.GetDeviceInfo().PartitionNumber;
									}

									this.dataModel.NodeLinksChange(foundPartition.Guid, node.Guid);
								}
							}
						}
					}
					break;
				case DataManagerCommand.Delete:
					// The partition is found before unlinking so that RemoveParentIfEmpty can
					// delete it when this expander was its last live child. The variable holds the
					// partition node, not a number.
					var partitionNumber = GetPartitionByPartitionNumber(node.Segment, node.GetDeviceInfo().PartitionNumber);
					DeletePartitionIdForChildLon(node);
					RemoveParentIfEmpty(partitionNumber);
					DeleteNodes(node);
					break;
			}
		}

		public void Visit(DataManagerCommand context, RropTrailTreeNode node)
		{
			switch (context)
			{
				case DataManagerCommand.Add:
					InsertNode(node);
					break;
				case DataManagerCommand.Delete:
					DeleteNodes(node);
					break;
			}
		}

		/// <summary>
		/// Same LON partition inheritance as the expander, but without relay updates and without a
		/// Number check.
		/// </summary>
		public void Visit(DataManagerCommand command, StreletcRouterTreeNode node)
		{
			switch (command)
			{
				case DataManagerCommand.Add:
					InsertNode(node);
					if (ConfigModeSingle.GetMode() == Mode.LON)
					{
						SegmentTreeNode segment = node.Segment;
						if (segment != null)
						{
							var controller = segment.GetSegmentController();
							if (controller != null && node.GetDeviceInfo().PartitionNumber <= 0 && controller.GetDeviceInfo().PartitionNumber > 0)
							{
								LonPartitionTreeNode foundPartition = GetPartitionByPartitionNumber(segment,	controller.GetDeviceInfo().PartitionNumber);

								if (foundPartition != null)
								{
									foundPartition.AddEntity(node);

									node.GetDeviceInfo().PartitionNumber = controller.GetDeviceInfo().PartitionNumber;

									this.dataModel.NodeLinksChange(foundPartition.Guid, node.Guid);
								}
							}
						}
					}
					break;
				case DataManagerCommand.Delete:
					// The partition is captured before unlinking so that it can be deleted if it
					// becomes empty.
					var partitionNumber = GetPartitionByPartitionNumber(node.Segment, node.GetDeviceInfo().PartitionNumber);
					DeletePartitionIdForChildLon(node);
					RemoveParentIfEmpty(partitionNumber);
					DeleteNodes(node);
					break;
			}
		}

		public void Visit(DataManagerCommand command, StreletcSensorTreeNode node)
		{
			switch (command)
			{
				case DataManagerCommand.Add:
					int relaysCount;
					// In SYSTEM mode a sensor with fewer children than its relay count is rebuilt.
					// For example, a relay count of 2 with one child triggers
					// NodePreparingVisitor.
					if (ConfigModeSingle.GetMode() == Mode.SYSTEM)
					{
						if (node.Info.HasOwnRelays(out relaysCount) && node.Nodes.Count < relaysCount) NodePreparingVisitor.Run(node.ParentNode, node, LoadingTypes.FixNode, new SystemTreeBuilder());
					}

					// The LON partition number is set before InsertNode. Relay children then copy
					// the parent's updated PartitionNumber when InsertNode visits them.
					if (ConfigModeSingle.GetMode() == Mode.LON)
					{
						var partition = GetPartitionByLocalPartitionNumber(node);
						if (partition != null)
						{
							var info = node.GetDeviceInfo();
							info.PartitionNumber = partition.PartitionInfo.LonPartition;

							if (info.HasOwnRelays(out relaysCount))
								foreach (var child in node.Nodes)
								{
									var relay = child as RelayOutputNode;
									if (relay != null) relay.GetRelayInfo().PartitionNumber = partition.PartitionInfo.LonPartition;
								}
						}
					}

					InsertNode(node);
					break;
				case DataManagerCommand.Delete:
					DeleteNodes(node);
					break;
			}
		}

		public void Visit(DataManagerCommand command, StreletcTrailTreeNode node)
		{
			switch (command)
			{
				case DataManagerCommand.Add:
					InsertNode(node);
					break;
				case DataManagerCommand.Delete:
					DeleteNodes(node);
					break;
			}
		}

		public void Visit(DataManagerCommand command, StreletcPartitionTreeNode node)
		{
			switch (command)
			{
				case DataManagerCommand.Add:
					InsertNode(node);
					break;
				case DataManagerCommand.Delete:
					DeletePartitionIdForChildLon(node);
					DeleteNodes(node);
					break;
			}
		}

		public void Visit(DataManagerCommand command, LonPartitionTreeNode node)
		{
			switch (command)
			{
				case DataManagerCommand.Add:
					InsertNode(node);
					// In LON mode each segment device with auto-add enabled gets this partition
					// added to its allow list. Only direct children of the segment are checked,
					// and a failure is logged for that device while the loop goes on to the next
					// one.
					DeleteProgrammedForSegmentController(node);
					if (ConfigModeSingle.GetMode() == Mode.LON)
					{
						var devices = node.Segment.Nodes.OfType<SegmentDevTreeNode>().Where(device => device.Info is IAllowDenyInfo);
						foreach (var dev in devices)
						{
							var info = dev.Info as IAllowDenyInfo;
							if (info != null && info.IsAutoAddAllowListEnabled())
							{
								try
								{
									info.GetAllowList().Add(new IndicatedItem(node.Guid));
								}
								catch (Exception e)
								{
									var logger = LoggerSingleton.Instance.Logger;
									logger.Error("Ошибка при автоматическом добавлении соответствия в разрешение", e);
								}
							}
						}
					}
					break;
				case DataManagerCommand.Delete:
					// The children are copied to an array because RemoveChildLink inside the loop
					// changes the partition's links.
					var children = node.GetChildEntities().ToArray();
					foreach (var child in children)
					{
						if (!nodeCollector.ContainsKey(child)) continue;
						var childNode = nodeCollector[child];
						var deviceInfo = childNode.Info as DeviceCustomInfo;
						if (deviceInfo != null)
						{
							// A device child gets PartitionNumber -1. A partition child is
							// unlinked and gets LonPartition -1. Guids missing from the collector
							// are skipped.
							deviceInfo.PartitionNumber = -1;
						}
						var info = childNode.Info as CustomPartition;
						if (info != null)
						{
							node.PartitionInfo.RemoveChildLink(node, childNode);
							info.LonPartition = -1;
						}
					}
					DeleteProgrammedForSegmentController(node);
					// A partition with a positive Number is unlinked from every owning LON
					// partition group, and each group is deleted if it has no live children left.
					// The owner list is copied before unlinking.
					if (node.PartitionInfo.Number > 0)
					{
						var parentPartitions = new List<Guid>(node.PartitionInfo.GetOwnerEntities());
						foreach (var partition in parentPartitions)
						{
							if (nodeCollector.ContainsKey(partition))
							{
								var groupNode = nodeCollector[partition] as LonPartitionGroupTreeNode;
								if (groupNode != null)
								{
									((ILinkedInfo)groupNode.Info).RemoveChildLink(groupNode, node);
									RemoveParentIfEmpty(groupNode);
								}
							}
						}
					}
					DeleteNodes(node);
					break;
			}
		}

		public void Visit(DataManagerCommand command, RelayOutputNode node)
		{
			switch (command)
			{
				case DataManagerCommand.Add:
					InsertNode(node);
					// DeviceNumber comes from the nearest segment device, or -1 when there is
					// none. PartitionNumber is copied from the immediate parent only when the
					// parent's info is DeviceCustomInfo, so a relay under a device with partition
					// 4 gets 4.
					var parent = GetOwnerSegmentDevice(node);
					node.GetRelayInfo().DeviceNumber = (parent != null) ? parent.Info.Number : -1;
					var deviceParent = node.ParentNode.Info as DeviceCustomInfo;
					if (deviceParent != null)
					{
						node.GetRelayInfo().PartitionNumber = deviceParent.PartitionNumber;
					}
					break;
				case DataManagerCommand.Delete:
					// The relay is unlinked from its group, and the group is deleted if no live
					// children remain. A null group is ignored by RemoveParentIfEmpty.
					var group = GetRelayGroupByRelay(node);
					if (group != null) ((ILinkedInfo)group.Info).RemoveChildLink(group, node);
					RemoveParentIfEmpty(group);
					DeleteNodes(node);
					break;
			}
		}

		public void Visit(DataManagerCommand command, LonPartitionGroupTreeNode node)
		{
			switch (command)
			{
				case DataManagerCommand.Add:
					InsertNode(node);
					DeleteProgrammedForSegmentController(node);
					if (ConfigModeSingle.GetMode() == Mode.LON)
					{
						// In LON mode a group with no upward links is attached to its global group
						// when one exists. Exceptions from the link-change notification are
						// swallowed, so the link stays in place even if the notification fails.
						var globalNode = dataModel.GetGlobalGroupForPartGroup(node);
						if (!node.Info.GetRelatedElementsUp().Any() && globalNode != null)
						{
							((ILinkedInfo)globalNode.Info).AddChildLink(globalNode, node);
							try
							{
								dataModel.NodeLinksChange(globalNode.Guid, node.Guid);
							}
							catch (Exception)
							{
							}
						}
					}
					else if (node.PartitionGroupInfo.IsExtinguisher())
					{
						// Outside LON mode an extinguisher group's GlobalNumber is reset to 0.
						node.PartitionGroupInfo.GlobalNumber = 0;
					}
					break;
				case DataManagerCommand.Delete:
					// The global group is handled before the children's owner links are removed;
					// children missing from the collector are skipped.
					dataModel.RemoveGlobalGroupIfLast(node);
					foreach (var child in node.GetChildEntities())
					{
						if (!nodeCollector.ContainsKey(child)) continue;
						var childNode = nodeCollector[child];
						var info = childNode.Info as CustomPartition;
						if (info != null)
						{
							info.RemoveOwnerLink(node);
						}
					}
					DeleteProgrammedForSegmentController(node);
					DeleteNodes(node);
					break;
			}
		}

		public void Visit(DataManagerCommand command, GlobalPartitionGroupTreeNode node)
		{
			switch (command)
			{
				case DataManagerCommand.Add:
					// The collector's global group table is updated together with the tree, keyed
					// by the node's Guid.
					nodeCollector.GetGlobalGroups().Add(node.Guid, node);
					InsertNode(node);
					break;
				case DataManagerCommand.Delete:
					nodeCollector.GetGlobalGroups().Remove(node.Guid);
					DeleteNodes(node);
					break;
			}
		}


		public void Visit(DataManagerCommand command, RelayGroupTreeNode node)
		{
			switch (command)
			{
				case DataManagerCommand.Add:
					InsertNode(node);
					DeleteProgrammedForSegmentController(node);
					break;
				case DataManagerCommand.Delete:
					// Each live child is reset to RelayGroup -1. A child whose info is a Relay is
					// not checked again as an Alert.
					var childrens = node.GetChildEntities();
					foreach (var child in childrens)
					{
						if (!nodeCollector.ContainsKey(child)) continue;
						var childNode = nodeCollector[child];
						var relay = childNode.Info as Relay;
						if (relay != null)
						{
							relay.RelayGroup = -1;
						}
						else
						{
							var alert = childNode.Info as Alert;
							if (alert != null)
							{
								alert.RelayGroup = -1;
							}
						}
					}
					DeleteProgrammedForSegmentController(node);
					DeleteNodes(node);
					break;
			}
		}

		public void Visit(DataManagerCommand command, AlertZoneTreeNode node)
		{
			switch (command)
			{
				case DataManagerCommand.Add:
					InsertNode(node);
					DeleteProgrammedForSegmentController(node);
					break;
				case DataManagerCommand.Delete:
					// Only Alert children are reset here; other child types keep their group
					// number.
					var childrens = node.GetChildEntities();
					foreach (var child in childrens)
					{
						if (!nodeCollector.ContainsKey(child)) continue;
						var childNode = nodeCollector[child];
						var alert = childNode.Info as Alert;
						if (alert != null)
						{
							alert.RelayGroup = -1;
						}
					}
					DeleteProgrammedForSegmentController(node);
					DeleteNodes(node);
					break;
			}
		}

		public void Visit(DataManagerCommand command, HWUserGroupTreeNode node)
		{
			switch (command)
			{
				case DataManagerCommand.Add:
					InsertNode(node);
					DeleteProgrammedForSegmentController(node);
					break;
				case DataManagerCommand.Delete:
					DeleteNodes(node);
					// Unlike most handlers, this one calls DropProgrammed on the controller after
					// the subtree has been deleted.
					DeleteProgrammedForSegmentController(node);
					break;
			}
		}

		public void Visit(DataManagerCommand command, HWUserTreeNode node)
		{
			switch (command)
			{
				case DataManagerCommand.Add:
					InsertNode(node);
					DeleteProgrammedForSegmentController(node);
					// The user is linked into its parent's ILinkedInfo in LON mode, or in other
					// modes when the user has no owners. On delete the condition is instead that
					// the user has owners, so the two paths use different tests outside LON mode.
					if (ConfigModeSingle.GetMode() == Mode.LON || !node.UserInfo.GetOwnerEntities().ListAny())
					{
						var parentNode = node.ParentNode;
						var parent = parentNode.Info as ILinkedInfo;
						if (parent != null) parent.AddChildLink(parentNode, node);
					}
					break;
				case DataManagerCommand.Delete:
					if (ConfigModeSingle.GetMode() == Mode.LON || node.UserInfo.GetOwnerEntities().ListAny())
					{
						var parentNode = node.ParentNode;
						var parent = parentNode.Info as ILinkedInfo;
						if (parent != null) parent.RemoveChildLink(parentNode, node);
					}
					DeleteNodes(node);
					DeleteProgrammedForSegmentController(node);
					break;
			}
		}

		public void Visit(DataManagerCommand command, Bshes8PartitionTreeNode node)
		{
			switch (command)
			{
				case DataManagerCommand.Add:
					InsertNode(node);
					break;
				case DataManagerCommand.Delete:
					DeletePartitionIdForChildLon(node);
					DeleteNodes(node);
					break;
			}
		}

		public void Visit(DataManagerCommand command, Bshes8TrailTreeNode node)
		{
			switch (command)
			{
				case DataManagerCommand.Add:
					InsertNode(node);
					// A trail with no local partition (≤ 0) returns right after insertion.
					// Otherwise it takes the LonPartition of the sibling partition with the same
					// Number, if that value is positive. For example, LocalPartition 1 with
					// sibling partition 1 having LonPartition 4 gives PartitionNumber 4.
					if (node.GetDeviceInfo().LocalPartition <= 0) return;
					Bshes8PartitionTreeNode localPartition = null;
					foreach (TreeNode node1 in node.ParentNode.Nodes)
						if (node1 is Bshes8PartitionTreeNode && ((Bshes8PartitionTreeNode)node1).Info.Number == node.GetDeviceInfo().LocalPartition)
						{
							localPartition = (Bshes8PartitionTreeNode)node1;
							break;
						}
					if (localPartition != null && localPartition.PartitionInfo.LonPartition > 0)
					{
						node.GetDeviceInfo().PartitionNumber = localPartition.PartitionInfo.LonPartition;
					}
					break;
				case DataManagerCommand.Delete:
					DeleteNodes(node);
					break;
			}
		}

		public void Visit(DataManagerCommand command, BSLChildTreeNode node)
		{
			switch (command)
			{
				case DataManagerCommand.Add:
					// The parent must be a SegmentDevTreeNode, or this cast throws. The loop does
					// not stop at the first match, so the last matching BSL partition sets the
					// number.
					var dev = (SegmentDevTreeNode)node.ParentNode;
					foreach (CustomTreeNode child in dev.Nodes)
					{
						var partition = child as BSLPartitionTreeNode;
						if (partition != null && partition.Info.Number == node.GetDeviceInfo().LocalPartition)
						{
							node.GetDeviceInfo().PartitionNumber = partition.PartitionInfo.LonPartition;
						}
					}
					int temp;
					if (ConfigModeSingle.GetMode() == Mode.SYSTEM && node.Info.HasOwnRelays(out temp) && node.Nodes.Count < temp)
					{
						NodePreparingVisitor.Run(node.ParentNode, node, LoadingTypes.FixNode, new SystemTreeBuilder());
					}
					InsertNode(node);
					// In LON mode, a child with a nonzero local partition gets its partitions
					// reinitialised with -1 and its LocalPartition.
					if (ConfigModeSingle.GetMode() == Mode.LON)
					{
						var info = node.Info as BSLChildPlugClass;
						if (info != null && info.LocalPartition != 0)
						{
							info.ReinitPartitions(-1, info.LocalPartition);
						}
					}
					break;
				case DataManagerCommand.Delete:
					DeleteNodes(node);
					break;
			}
		}

		public void Visit(DataManagerCommand command, BSLPartitionTreeNode node)
		{
			switch (command)
			{
				case DataManagerCommand.Add:
					InsertNode(node);
					break;
				case DataManagerCommand.Delete:
					// A partition numbered 128 skips the LON unlinking step and is only deleted.
					if (node.Info.Number != 128) DeletePartitionIdForChildLon(node);
					DeleteNodes(node);
					break;
			}
		}

		public void Visit(DataManagerCommand command, BR3PartitionTreeNode node)
		{
			switch (command)
			{
				case DataManagerCommand.Add:
					InsertNode(node);
					break;
				case DataManagerCommand.Delete:
					DeletePartitionIdForChildLon(node);
					DeleteNodes(node);
					break;
			}
		}

		public void Visit(DataManagerCommand command, BR3TrailTreeNode node)
		{
			switch (command)
			{
				case DataManagerCommand.Add:
					InsertNode(node);
					// Same sibling partition lookup as the Bshes8 trail, applied to BR3
					// partitions.
					if (node.GetDeviceInfo().LocalPartition <= 0) return;
					BR3PartitionTreeNode localPartition = null;
					foreach (TreeNode node1 in node.ParentNode.Nodes)
						if (node1 is BR3PartitionTreeNode && ((BR3PartitionTreeNode)node1).Info.Number == node.GetDeviceInfo().LocalPartition)
						{
							localPartition = (BR3PartitionTreeNode)node1;
							break;
						}
					if (localPartition != null && localPartition.PartitionInfo.LonPartition > 0)
					{
						node.GetDeviceInfo().PartitionNumber = localPartition.PartitionInfo.LonPartition;
					}
					break;
				case DataManagerCommand.Delete:
					DeleteNodes(node);
					break;
			}
		}

		public void Visit(DataManagerCommand command, BR3RelayNode node)
		{
			switch (command)
			{
				case DataManagerCommand.Add:
					InsertNode(node);
					var parent = GetOwnerSegmentDevice(node);
					node.GetRelayInfo().DeviceNumber = (parent != null) ? parent.Info.Number : -1;
					var deviceParent = node.ParentNode.Info as DeviceCustomInfo;
					if (deviceParent != null)
					{
						node.GetRelayInfo().PartitionNumber = deviceParent.PartitionNumber;
					}
					break;
				case DataManagerCommand.Delete:
					var group = GetRelayGroupByRelay(node);
					if (group != null) ((ILinkedInfo)group.Info).RemoveChildLink(group, node);
					RemoveParentIfEmpty(group);
					DeleteNodes(node);
					break;
			}
		}

		public void Visit(DataManagerCommand command, StartPartitionTreeNode node)
		{
			switch (command)
			{
				case DataManagerCommand.Add:
					InsertNode(node);
					// The rest runs only in LON mode for start partitions numbered up to 7. An
					// AC_Contactors LON partition is requested first.
					if (ConfigModeSingle.GetMode() != Mode.LON) return;
					if (node.Info.Number > 7) return;
					LonPartitionTreeNode lonNode = null;
					dataModel.AddNode(this, node.SegmentGuid, string.Empty, "AC_Contactors",
					                  (candidate) =>
					                  candidate is LonPartitionTreeNode && !candidate.Info.IsInitialized() && string.Equals(candidate.Text, "AC_Contactors"));
					// Searches sibling start partitions that have upward links, going through each
					// linked partition to its own upward links, for an extinguisher partition
					// group. The first one found ends all three loops. If none is found, an
					// Extinguisher_part_groups partition is requested.
					ExtinguisherPartitionGroupTreeNode part = null;
					foreach (var tempNode in node.ParentNode.Nodes.OfType<StartPartitionTreeNode>().Where(
						(nodeIsStartPartitionTreeNode => ((StartPartitionTreeNode)nodeIsStartPartitionTreeNode).Info.GetRelatedElementsUp().Any())))
					{
						foreach (var partitionGroup in tempNode.Info.GetRelatedElementsUp())
						{
							var partition = dataModel.GetNode(partitionGroup);
							if (partition != null && partition.Info.GetRelatedElementsUp().Any())
							{
								foreach (var extinguisherPartitionGroup in partition.Info.GetRelatedElementsUp())
								{
									part = dataModel.GetNode(extinguisherPartitionGroup) as ExtinguisherPartitionGroupTreeNode;
									if (part != null) break;
								}
							}
							if (part != null) break;
						}
						if (part != null) break;
					}
					if (part == null)
					{
						dataModel.AddNode(this, node.SegmentGuid, string.Empty, "Extinguisher_part_groups",
						                  (candidate) =>
						                  candidate is LonPartitionTreeNode && !candidate.Info.IsInitialized() &&
						                  string.Equals(candidate.Text, "Extinguisher_part_groups"));
					}
					((ILinkedInfo)part.Info).AddChildLink(part, lonNode);
					break;
				case DataManagerCommand.Delete:
					DeletePartitionIdForChildLon(node);
					DeleteNodes(node);
					break;
			}
		}

		public void Visit(DataManagerCommand command, StartTrailTreeNode node)
		{
			switch (command)
			{
				case DataManagerCommand.Add:
					InsertNode(node);
					// Same sibling partition lookup as the Bshes8 trail, applied to start
					// partitions.
					if (node.GetDeviceInfo().LocalPartition <= 0) return;
					StartPartitionTreeNode localPartition = null;
					foreach (var node1 in node.ParentNode.Nodes)
						if (node1 is StartPartitionTreeNode && ((StartPartitionTreeNode)node1).Info.Number == node.GetDeviceInfo().LocalPartition)
						{
							localPartition = (StartPartitionTreeNode)node1;
							break;
						}
					if (localPartition != null && localPartition.PartitionInfo.LonPartition > 0)
					{
						node.GetDeviceInfo().PartitionNumber = localPartition.PartitionInfo.LonPartition;
					}
					break;
				case DataManagerCommand.Delete:
					DeleteNodes(node);
					break;
			}
		}

		public void Visit(DataManagerCommand command, StartSigLineDevTreeNode node)
		{
			switch (command)
			{
				case DataManagerCommand.Add:
					InsertNode(node);
					if (ConfigModeSingle.GetMode() == Mode.LON)
					{
						// Uses the device's own PartitionNumber (the variable name says
						// controller). If a LON partition with that number exists, the device is
						// added to it and a link change is reported.
						var controllerPartition = node.GetDeviceInfo().PartitionNumber;
						var partition = GetPartitionByPartitionNumber(node.Segment, controllerPartition);
						if (partition != null)
						{
							partition.AddEntity(node);
							dataModel.NodeLinksChange(partition.Guid, partition.Guid);
						}
					}
					break;
				case DataManagerCommand.Delete:
					DeleteNodes(node);
					break;
			}
		}

		public void Visit(DataManagerCommand command, StartRelayNode node)
		{
			switch (command)
			{
				case DataManagerCommand.Add:
					InsertNode(node);
					var parent = GetOwnerSegmentDevice(node);
					node.GetRelayInfo().DeviceNumber = (parent != null) ? parent.Info.Number : -1;
					var deviceParent = node.ParentNode.Info as DeviceCustomInfo;
					if (deviceParent != null)
					{
						node.GetRelayInfo().PartitionNumber = deviceParent.PartitionNumber;
					}
					if (ConfigModeSingle.GetMode() == Mode.LON)
					{
						// OfType is lazy, so both loops below re-enumerate the parent's current
						// StartRelayNode children. The first sibling with a group supplies the
						// zone. If no sibling has one, a Relay_Extinguisher_ZONE_1 node is
						// requested.
						var siblingsRelays = node.ParentNode.Nodes.OfType<StartRelayNode>();
						OutputGroupTreeNode groupNode = null;
						foreach (var sibling in siblingsRelays)
						{
							groupNode = GetRelayGroupByRelay(sibling);
							if (groupNode != null) break;
						}
						if (groupNode == null)
						{
							dataModel.AddNode(this, node.SegmentGuid, string.Empty, "Relay_Extinguisher_ZONE_1",
							                  (candidate) =>
							                  candidate is LonPartitionTreeNode && !candidate.Info.IsInitialized() &&
							                  string.Equals(candidate.Text, "Relay_Extinguisher_ZONE_1"));
						}
						// Each sibling start relay drops its programmed state. If the group is an
						// extinguisher zone, the relay joins it and its RelayGroup becomes the
						// zone's Number.
						foreach (var sibling in siblingsRelays)
						{
							RelayOutputNode relay = sibling;
							relay.GetRelayInfo().DropProgrammedForLonDevice(relay);
							var zone = groupNode as ExtinguisherZoneTreeNode;
							if (zone != null)
							{
								zone.AddEntity(relay);
								relay.GetRelayInfo().RelayGroup = zone.Info.Number;
							}
						}
					}
					break;
				case DataManagerCommand.Delete:
					var group = GetRelayGroupByRelay(node);
					if (group != null) ((ILinkedInfo)group.Info).RemoveChildLink(group, node);
					RemoveParentIfEmpty(group);
					DeleteNodes(node);
					break;
			}
		}

		public void Visit(DataManagerCommand command, ExtinguisherZoneTreeNode node)
		{
			switch (command)
			{
				case DataManagerCommand.Add:
					InsertNode(node);
					DeleteProgrammedForSegmentController(node);
					if (ConfigModeSingle.GetMode() == Mode.LON)
					{
						// In LON mode a zone that already has child links requests an
						// Extinguisher_part_groups partition.
						var childEntities = ((CustomExtinguisherZone)node.Info).childLinkedEntities;
						if (childEntities.Any())
						{
							dataModel.AddNode(
								this,
								node.SegmentGuid,
								string.Empty,
								"Extinguisher_part_groups",
								candidate => candidate is LonPartitionTreeNode && !candidate.Info.IsInitialized() && string.Equals(candidate.Text, "Extinguisher_part_groups"));
						}
					}
					break;
				case DataManagerCommand.Delete:
					// The zone's partition group, found by the zone's ExtinguisherPartitionGroup
					// number, is deleted before the children's RelayGroup values are reset to -1.
					var partGroup = GetLonPartitionGroupTreeNode(node.Segment, ((CustomExtinguisherZone)node.Info).ExtinguisherPartitionGroup);
					if (partGroup != null) dataModel.DeleteNode(this, partGroup);
					var childrens = node.GetChildEntities();
					foreach (var child in childrens)
					{
						if (!nodeCollector.ContainsKey(child)) continue;
						var childNode = nodeCollector[child];
						var relay = childNode.Info as Relay;
						if (relay != null)
						{
							relay.RelayGroup = -1;
						}
						else
						{
							var alert = childNode.Info as Alert;
							if (alert != null)
							{
								alert.RelayGroup = -1;
							}
						}
					}
					DeleteProgrammedForSegmentController(node);
					DeleteNodes(node);
					break;
			}
		}

		public void Visit(DataManagerCommand command, SYSUserGroupTreeNode node)
		{
			switch (command)
			{
				case DataManagerCommand.Add:
					InsertNode(node);
					// DropProgrammed is called on the user group itself, not on the segment
					// controller.
					node.DropProgrammed();
					break;
				case DataManagerCommand.Delete:
					DeleteNodes(node);
					break;
			}
		}

		public void Visit(DataManagerCommand command, StrelecRROPAlertRelay node)
		{
			switch (command)
			{
				case DataManagerCommand.Add:
					InsertNode(node);
					// Same device and partition numbering as a plain relay output.
					var parent = GetOwnerSegmentDevice(node);
					node.GetRelayInfo().DeviceNumber = (parent != null) ? parent.Info.Number : -1;
					var deviceParent = node.ParentNode.Info as DeviceCustomInfo;
					if (deviceParent != null)
					{
						node.GetRelayInfo().PartitionNumber = deviceParent.PartitionNumber;
					}
					break;
				case DataManagerCommand.Delete:
					var group = GetRelayGroupByRelay(node);
					if (group != null) ((ILinkedInfo)group.Info).RemoveChildLink(group, node);
					RemoveParentIfEmpty(group);
					DeleteNodes(node);
					break;
			}
		}

		public void Visit(DataManagerCommand command, LineS1TreeNode node)
		{
			switch (command)
			{
				case DataManagerCommand.Add:
					InsertNode(node);
					break;
				case DataManagerCommand.Delete:
					DeleteNodes(node);
					break;
			}
		}

		public SegmentControlTreeNode GetSegmentControllerNode(Guid nodeId)
		{
			// Returns null at any failed step: unknown node, no segment, or a segment that the
			// data model does not return as a SegmentTreeNode. Otherwise it returns the first
			// controller among the segment's direct children.
			var currentNode = dataModel.GetNode(nodeId);
			if (currentNode == null) return null;
			var parent = currentNode.Segment;
			if (parent == null) return null;
			var segmentDev = dataModel.GetNode(parent.Guid) as DeviceTreeNode;
			if (segmentDev == null || !(segmentDev is SegmentTreeNode)) return null;
			CustomTreeNode foundControllerNode = null;
			foreach (CustomTreeNode node in segmentDev.Nodes)
			{
				if (node is SegmentControlTreeNode)
				{
					foundControllerNode = node;
					break;
				}
			}
			return foundControllerNode as SegmentControlTreeNode;
		}

		/// <summary>
		/// Adds the node only when its Guid is new, but always visits its children, so adding an
		/// existing subtree again still reaches new children.
		/// </summary>
		private void InsertNode(CustomTreeNode node)
		{
			if (!nodeCollector.ContainsKey(node.Guid))
			{
				dataModel.AddNode(node);
				// The segment's ID dictionary keeps one node per InfoID. If two nodes carry InfoID
				// 7, the first is recorded; the second drops its programmed state and gets TableID
				// and InfoID -1.
				if (node.InfoID > 0 && nodeCollector.SegmentExists(node.SegmentGuid))
				{
					var segment = nodeCollector.GetSegmentNode(node.SegmentGuid);

					if (segment != null)
					{
						if (segment.IsContainsGuidFromID(node.InfoID))
						{
							node.DropProgrammed();
							node.Info.TableID = -1;
							node.InfoID = -1;
						}
						else
						{
							segment.SetGuidFromID(node.InfoID, node);
						}
					}
				}
				// The per-type counter is decremented once for each newly added node; DeleteNodes
				// increments it again.
				var counter = Counters.GetCounter(dataModel, node.Guid, node.Info.GetType(), true);
				if (counter != null) counter.DecCount(node.Info.GetType());
			}
			foreach (CustomTreeNode treeNode in node.Nodes)
			{
				// A child that throws UndefNodeException is skipped, and its siblings are still
				// visited.
				try
				{
					treeNode.AcceptVisitor(DataManagerCommand.Add, this);
				}
				catch (UndefNodeException)
				{
				}
			}

			// Counter-holding info is initialised after all children have been inserted.
			var temp = node.Info as IContainModelCounter;
			if (temp != null) temp.GetCounter().Initialize(node);
		}

		protected void DeleteNodes(CustomTreeNode node)
		{
			// The counter is looked up while the node is still in the data model.
			var counter = Counters.GetCounter(dataModel, node.Guid, node.Info.GetType(), true);
			DescopeNode(node);
			var inspector = new TreeInspector(node);

			// Every node that TreeInspector yields, except the starting node, is removed through
			// the data model's visitor-aware DeleteNode before the node itself.
			while (inspector.GetNext())
			{
				if (!ReferenceEquals(inspector.Current, node))
					dataModel.DeleteNode(this, inspector.Current);
			}
			// A node with a positive TableID is removed from its registered segment's ID
			// dictionary, which frees that ID for another node.
			if (node.Info.TableID > 0 && nodeCollector.SegmentExists(node.SegmentGuid))
			{
				var segment = nodeCollector.GetSegmentNode(node.SegmentGuid);
				if (segment != null)
				{
					segment.DeleteGuidFromID(node);
				}
			}
			dataModel.DeleteNode(node);
			if (counter != null)
				counter.IncCount(node.Info.GetType());
		}

		/// <summary>
		/// Only the first registration clears the ID dictionary; adding a segment that is already
		/// registered keeps its mapping.
		/// </summary>
		private void RegisterNewSegment(SegmentTreeNode node)
		{
			if (!nodeCollector.SegmentExists(node.Guid))
			{
				nodeCollector.RegisterSegment(node.Guid, node);
				node.ClearIDDictionary();
			}
		}

		private void UnregisterSegment(CustomTreeNode node)
		{
			DescopeNode(node);

			if (nodeCollector.SegmentExists(node.Guid))
			{
				nodeCollector.UnregisterSegment(node.Guid);
			}
		}

		/// <summary>
		/// Each NID is turned into a hex key with ArrayToString. A key already in the registry is
		/// cleared on this device, so one key maps to one device. Otherwise the key is registered
		/// to this node.
		/// </summary>
		private void RegisterLonDeviceAddress(SegmentDevTreeNode node)
		{
			var info = node.Info as IMultipleAddress;
			if (info != null)
			{
				for (var i = 0; i < info.GetCount(); i++)
				{
					var addr = info.GetAddres(i);
					if (addr != null && addr.GetNID() != null)
					{
						var nidAddres = ArrayToString(addr.GetNID());

						if (nodeCollector.NIDExists(nidAddres))
						{
							addr.SetNID(null);
						}
						else
						{
							nodeCollector.NIDRegister(nidAddres, node);
						}
					}
				}
			}
			else
			{
				// Single-address info must be a LonDevice. Any other info type throws
				// InvalidCastException, which is swallowed, so nothing is registered for it.
				try
				{
					if (((LonDevice)node.Info).Addres != null && ((LonDevice)node.Info).Addres.GetNID() != null)
					{
						var nidAddres = ((LonDevice)node.Info).NidAddres;

						if (nodeCollector.NIDExists(nidAddres))
						{
							((LonDevice)node.Info).Addres.SetNID(null);
						}
						else
						{
							nodeCollector.NIDRegister(nidAddres, node);
						}
					}
				}
				catch (InvalidCastException) { }
			}
		}

		/// <summary>
		/// Mirrors registration: each non-null NID key of this device is removed from the registry
		/// if present.
		/// </summary>
		private void DeleteLonDeviceAddress(SegmentDevTreeNode node)
		{
			var info = node.Info as IMultipleAddress;
			if (info != null)
			{
				for (var i = 0; i < info.GetCount(); i++)
				{
					var addr = info.GetAddres(i);
					if (addr != null && addr.GetNID() != null)
					{
						var nidAddres = ArrayToString(addr.GetNID());

						if (nodeCollector.NIDExists(nidAddres))
						{
							nodeCollector.NIDUnregister(nidAddres);
						}
					}
				}
			}
			else
			{
				if (((LonDevice)node.Info).Addres != null && ((LonDevice)node.Info).Addres.GetNID() != null)
				{
					var nidAddres = ((LonDevice)node.Info).NidAddres;

					if (nodeCollector.NIDExists(nidAddres))
					{
						nodeCollector.NIDUnregister(nidAddres);
					}
				}
			}
		}

		/// <summary>
		/// Writes each byte as two upper-case hex digits separated by spaces and trims the trailing
		/// space. For example, {0x0A, 0xFF} becomes "0A FF", and an empty array gives an empty
		/// string.
		/// </summary>
		public static string ArrayToString(byte[] bytes)
		{
			var temp = new System.Text.StringBuilder();
			for (var i = 0; i < bytes.Length; i++)
			{
				var val = Convert.ToString(bytes[i], 16);
				if (val.Length == 1)
				{
					val = "0" + val;
				}

				temp.Append(val.ToUpper() + " ");
			}

			return temp.ToString().Trim();
		}
	}
}
