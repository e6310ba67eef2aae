/*
 * Handles drops onto a segment and onto a LON partition node in the partitions tree. For a segment
 * drop, Visit sends each dragged partition type to its own handler. Each handler checks the
 * segment's remaining capacity and asks before detaching the partition from the LON partition that
 * holds it. It then creates a new LON partition that wraps it. Dragged devices are gathered into
 * _list and put together into one newly created LON partition. For a drop on an existing LON
 * partition, devices are added to it directly. isMultidrag decides whether a capacity overflow
 * throws or the item is silently skipped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Aga.Controls.Tree;
using Telvanor.GUI.Common.TreeEnvironment;
using Telvanor.GUI.Common.TreeEnvironment.DragDrop;
using Telvanor.GUI.Common.Utility;
using Core;
using Core.DeviceTypes;
using Core.Exceptions;
using Core.tree;
using Engine;
using Engine.Utils;
using Localization;
using WeifenLuo.WinFormsUI.Docking;

namespace Telvanor.GUI.Common.Visitors.Partitions
{
	/// <summary>
	/// 	Описывает поведение вставки в деле сегмента
	/// </summary>
	/// <see cref="Telvanor.GUI.Common.TreeEnvironment.DragDrop.DragDropStrategy"/>
	internal class PartitionsFormDragDropVisitor : DragDropVisitor
	{
		#region Variables

		/// <summary>
		/// Признак множественного перетаскивания
		/// </summary>
		private bool isMultidrag;
		/// <summary>
		/// Строковое описание ошибки превышения количества входов
		/// </summary>
		private readonly string _maxElementExceededMessage;
		/// <summary>
		/// Строковое описание ошибки превышения количества управлений
		/// </summary>
		private readonly string _maxKprExceededMessage;

		/// <summary>
		/// Devices accepted by DoAddDeviceInLonPartition during one segment drop.
		/// DoWtchingZoneNeeded reads them when the new LON partition is created, and Visit clears
		/// the list before and after so it never carries over between drops.
		/// </summary>
		private readonly List<DeviceTreeNode> _list = new List<DeviceTreeNode>();

		#endregion

		#region ConstructorsAndDestructors

		/// <summary>
		/// Passes the dependencies to the base visitor and resolves both localized overflow
		/// messages once, for reuse by every handler.
		/// </summary>
		public PartitionsFormDragDropVisitor(DataController dataController, ActionTreeContainerControl.VisitorGetter visitorGetter, NodesList dropNodesList, int copiesBetweenSegments, NodeDeleter nodeDeleter)
		  :
			  base(dataController, visitorGetter, dropNodesList, copiesBetweenSegments, nodeDeleter)
		{
			_maxElementExceededMessage = LocString.KeyToString(AutoLoc.MAX_ELEMENT_EXCEEDED_MESSAGE2);
			_maxKprExceededMessage = LocString.KeyToString(AutoLoc.MAX_KPR_EXCEEDED_MESSAGE2);
		}

		#endregion ConstructorsAndDestructors

		#region Functions

		/// <summary>
		/// Searches the segment's LON partitions for one whose child entities include nodeToSave's
		/// Guid. lonPartition is assigned each candidate in turn, so it is meaningful only when the
		/// method returns true. On false it holds the last candidate examined, or null if the
		/// segment has none.
		/// </summary>
		private bool TryGetLonPartition(CustomTreeNode nodeToSave, out LonPartitionTreeNode lonPartition, SegmentTreeNode segment)
		{
			// With no explicit segment, the node's own segment is looked up through the data
			// controller.
			var segmentGuid = segment == null
				? dataController.GetNode(this, nodeToSave.Guid).Segment
				: segment;
			lonPartition = null;
			foreach (LonPartitionTreeNode lonPartitionCandidate in dataController.GetLonPartitions(segmentGuid))
			{
				lonPartition = lonPartitionCandidate;
				foreach (var entity in lonPartitionCandidate.GetChildEntities())
					if (entity == nodeToSave.Guid)
						return true;
			}
			return false;
		}

		/// <summary>
		/// Wraps each dragged Streletc partition in a new LON partition, checking two running
		/// budgets: inputs and managements. For example, with 10 inputs free, a partition with 4
		/// inputs passes and leaves 6. A following partition with 7 inputs then fails: a single
		/// drag throws and a multi-drag skips it.
		/// </summary>
		private void DoAddNewLonPartitionForStrelec(IEnumerable<StreletcPartitionTreeNode> objects, SegmentTreeNode dropSegment, TreeEntity entity)
		{
			var maxElementCountForSegment = dataController.GetCounter(dropSegment.Guid, typeof(IInput));
			var managementCounter = dataController.GetCounter(dropSegment.Guid, typeof(IManagment));
			var availableInputCountForSegment = maxElementCountForSegment.GetCanAddCount2(typeof(IInput), dropSegment.Guid);
			var availableManagmentCount = managementCounter.GetCanAddCount2(typeof(IManagment), dropSegment.Guid);
			foreach (var partition in objects)
			{
				var strelecPartition = partition;
				var inputsFromPartition = DataController.GetPartitionElements(strelecPartition);
				var inputCount = DataControllerUtils.GetInputsCount(inputsFromPartition);
				var managementCount = DataControllerUtils.GetmanagementCount(inputsFromPartition);
				// The input check comes before the management check, so an item that exceeds both
				// reports the input message.
				if (availableInputCountForSegment < inputCount)
				{
					if (!isMultidrag)
						throw new MaxElementCountExceededException(_maxElementExceededMessage,
							maxElementCountForSegment.GetMaxCount(typeof(IInput)));
					continue;
				}

				if (availableManagmentCount < managementCount)
				{
					if (!isMultidrag)
						throw new MaxElementCountExceededException(_maxKprExceededMessage,
							managementCounter.GetMaxCount(typeof(IManagment)));
					continue;
				}

				LonPartitionTreeNode lonPartition;
				// If the partition already sits in a LON partition, the user must confirm the
				// move. Declining skips it before the budgets are reduced. Accepting removes the
				// old node and unlinks the partition from its former parent.
				if (TryGetLonPartition(strelecPartition, out lonPartition, dropSegment))
				{
					var dialogResult = ShowMoveForm(LocString.KeyToString(AutoLoc.PARTITION), (CustomTreeNode) strelecPartition, FormAction.Move, lonPartition,
						LocString.KeyToString(AutoLoc.LON_PARTITION));
					if (!dialogResult)
						continue;
					RemoveNode(partition.Guid, lonPartition.Guid);
					lonPartition.PartitionInfo.RemoveChildLink(lonPartition, strelecPartition);
				}

				// Both budgets drop only on the path that actually adds the partition, so skipped
				// items do not use up capacity for later ones in the same drag.
				availableInputCountForSegment = availableInputCountForSegment - inputCount;
				availableManagmentCount = availableManagmentCount - managementCount;

				// Creates the LON partition under the segment. The callback stamps the firmware
				// version on the new partition's info and returns whether the Streletc partition
				// was accepted as its entity.
				dataController.AddNode(this, dropSegment.Guid, string.Empty, AutoLoc.LON_PARTITION,
					(castedObject) =>
					{
						( (CustomPartition)( (LonPartitionTreeNode)castedObject ).Info).ConfigFirmwareVersion = Device.SRV26S_DEV_FIRMWARE_VERSION;
						return ( (LonPartitionTreeNode)castedObject ).AddEntity(strelecPartition);
					});

				// Runs after the new LON partition exists, so the alert handling sees the
				// partition already placed.
				DataControllerUtils.AddStrelecAlertsInAlertZoneIfNeeded(this, partition);
			}
		}

		/// <summary>
		/// Same flow as the Streletc handler, but only the input budget is checked, and the new LON
		/// partition gets no firmware version.
		/// </summary>
		private void DoAddNewLonPartitionForBshes8Partition(IEnumerable<Bshes8PartitionTreeNode> objects, SegmentTreeNode dropSegment, TreeEntity entity)
		{
			var maxElementCountForSegment = dataController.GetCounter(dropSegment.Guid, typeof(IInput));
			var availableInputCountForSegment = maxElementCountForSegment.GetCanAddCount2(typeof(IInput), dropSegment.Guid);

			foreach (var partition in objects)
			{
				var inputsFromPartition = DataController.GetPartitionElements(partition);
				var inputCount = DataControllerUtils.GetInputsCount(inputsFromPartition);

				if (availableInputCountForSegment < inputCount)
				{
					if (!isMultidrag)
						throw new MaxElementCountExceededException(_maxElementExceededMessage,
							maxElementCountForSegment.GetMaxCount(typeof(IInput)));
					continue;
				}

				LonPartitionTreeNode lonPartition;
				if (TryGetLonPartition(partition, out lonPartition, dropSegment))
				{
					var dialogResult = ShowMoveForm(LocString.KeyToString(AutoLoc.PARTITION), partition, FormAction.Move, lonPartition,
						LocString.KeyToString(AutoLoc.LON_PARTITION));
					if (!dialogResult)
						continue;
					RemoveNode(partition.Guid, lonPartition.Guid);
					lonPartition.PartitionInfo.RemoveChildLink(lonPartition, partition);
				}
				dataController.AddNode(this, dropSegment.Guid, string.Empty, AutoLoc.LON_PARTITION,
						(castedObject) => ((LonPartitionTreeNode)castedObject).AddEntity(partition));

				// Here the budget is reduced after AddNode, while the Streletc handler reduces it
				// before. Either way it happens only for partitions that reach the add.
				availableInputCountForSegment = availableInputCountForSegment - inputCount;
			}
		}

		/// <summary>
		/// Same flow as the other partition handlers, setting the starting-device firmware version
		/// on the new LON partition.
		/// </summary>
		private void DoAddNewLonPartitionForStartingPartition(IEnumerable<StartPartitionTreeNode> objects, SegmentTreeNode dropSegment, TreeEntity entity)
		{
			var maxElementCountForSegment = dataController.GetCounter(dropSegment.Guid, typeof(IInput));
			var availableInputCountForSegment = maxElementCountForSegment.GetCanAddCount2(typeof(IInput), dropSegment.Guid);

			foreach (var partition in objects)
			{
				// Partitions numbered 7 or below are skipped silently, even in a single drag. For
				// example, number 5 is ignored and number 8 is processed.
				if (partition.Info.Number <= 7)
					continue;
				var inputsFromPartition = DataController.GetPartitionElements(partition);
				var inputCount = DataControllerUtils.GetInputsCount(inputsFromPartition);

				if (availableInputCountForSegment < inputCount)
				{
					if (!isMultidrag)
						throw new MaxElementCountExceededException(_maxElementExceededMessage,
							maxElementCountForSegment.GetMaxCount(typeof(IInput)));
					continue;
				}

				LonPartitionTreeNode lonPartition;
				if (TryGetLonPartition(partition, out lonPartition, dropSegment))
				{
					var dialogResult = ShowMoveForm(LocString.KeyToString(AutoLoc.PARTITION), partition, FormAction.Move, lonPartition,
						LocString.KeyToString(AutoLoc.LON_PARTITION));
					if (!dialogResult)
						continue;
					RemoveNode(partition.Guid, lonPartition.Guid);
					lonPartition.PartitionInfo.RemoveChildLink(lonPartition, partition);
				}
				dataController.AddNode(this, dropSegment.Guid, string.Empty, AutoLoc.LON_PARTITION,
						(castedObject) => { ((CustomPartition)((LonPartitionTreeNode)castedObject).Info).ConfigFirmwareVersion = Device.STARTING_DEV_FIRMWARE_VERSION;
							return ((LonPartitionTreeNode)castedObject).AddEntity(partition);
						});

				availableInputCountForSegment = availableInputCountForSegment - inputCount;
			}
		}

		/// <summary>
		/// Returns the first extinguisher zone in the segment whose first downward-related element
		/// resolves to a StartRelayNode parented by segmentDev, or null. First() throws for a zone
		/// with no related elements.
		/// </summary>
		private CustomTreeNode GetRelayStart(SegmentDevTreeNode segmentDev)
		{
			foreach (var extinguisher in dataController.GetExtinguisherZones(segmentDev.SegmentGuid))
				{
					var startOutput = extinguisher.Info.GetRelatedElementsDown().First();
					var relay = this.dataController.GetNode(this, startOutput);
					if (! (relay is StartRelayNode))
						continue;
					if (relay.ParentNode.Guid != segmentDev.Guid)
						continue;
					return extinguisher;
				}
			return null;
		}

		/// <summary>
		/// Same flow as the Bshes8 handler, but the new LON partition gets the LZS firmware
		/// version.
		/// </summary>
		private void DoAddNewLonPartitionForBSLPartition(IEnumerable<BSLPartitionTreeNode> objects, SegmentTreeNode dropSegment, TreeEntity entity)
		{
			var maxElementCountForSegment = dataController.GetCounter(dropSegment.Guid, typeof(IInput));
			var availableInputCountForSegment = maxElementCountForSegment.GetCanAddCount2(typeof(IInput), dropSegment.Guid);

			foreach (var partition in objects)
			{
				var inputsFromPartition = DataController.GetPartitionElements(partition);
				var inputCount = DataControllerUtils.GetInputsCount(inputsFromPartition);

				if (availableInputCountForSegment < inputCount)
				{
					if (!isMultidrag)
						throw new MaxElementCountExceededException(_maxElementExceededMessage, maxElementCountForSegment.GetMaxCount(typeof(IInput)));

					continue;
				}
				LonPartitionTreeNode lonPartition;
				if (TryGetLonPartition(partition, out lonPartition, dropSegment))
				{
					var dialogResult = ShowMoveForm(LocString.KeyToString(AutoLoc.PARTITION), (CustomTreeNode)partition, FormAction.Move, lonPartition,
						LocString.KeyToString(AutoLoc.LON_PARTITION));
					if (!dialogResult)
						continue;
					RemoveNode(partition.Guid, lonPartition.Guid);

					lonPartition.PartitionInfo.RemoveChildLink(lonPartition, partition);
				}
				dataController.AddNode(this, dropSegment.Guid, string.Empty, AutoLoc.LON_PARTITION,
						(o) =>
						{
							((CustomPartition)((LonPartitionTreeNode)o).Info).ConfigFirmwareVersion = Device.LZS_DEV_FIRMWARE_VERSION;
							return ((LonPartitionTreeNode)o).AddEntity(partition);
						});
				availableInputCountForSegment = availableInputCountForSegment - inputCount;
			}
		}

		/// <summary>
		/// Same flow as the BSL handler, with the R3 firmware version. Unlike the other partition
		/// handlers, it is public.
		/// </summary>
		public void DoAddNewLonPartitionForBR3Partition(IEnumerable<BR3PartitionTreeNode> objects, SegmentTreeNode dropSegment, TreeEntity entity)
		{
			var maxElementCountForSegment = dataController.GetCounter(dropSegment.Guid, typeof(IInput));
			var availableInputCountForSegment = maxElementCountForSegment.GetCanAddCount2(typeof(IInput), dropSegment.Guid);

			foreach (var partition in objects)
			{
				var inputsFromPartition = DataController.GetPartitionElements(partition);
				var inputCount = DataControllerUtils.GetInputsCount(inputsFromPartition);

				if (availableInputCountForSegment < inputCount)
				{
					if (!isMultidrag)
						throw new MaxElementCountExceededException(_maxElementExceededMessage, maxElementCountForSegment.GetMaxCount(typeof(IInput)));

					continue;
				}
				LonPartitionTreeNode lonPartition;
				if (TryGetLonPartition(partition, out lonPartition, dropSegment))
				{
					var dialogResult = ShowMoveForm(LocString.KeyToString(AutoLoc.PARTITION), (CustomTreeNode)partition, FormAction.Move, lonPartition,
						LocString.KeyToString(AutoLoc.LON_PARTITION));
					if (!dialogResult)
						continue;
					RemoveNode(partition.Guid, lonPartition.Guid);

					lonPartition.PartitionInfo.RemoveChildLink(lonPartition, partition);
				}
				dataController.AddNode(this, dropSegment.Guid, string.Empty, AutoLoc.LON_PARTITION,
						(o) =>
						{
							((CustomPartition)((LonPartitionTreeNode)o).Info).ConfigFirmwareVersion = Device.R3_DEV_FIRMWARE_VERSION;
							return ((LonPartitionTreeNode)o).AddEntity(partition);
						});
				availableInputCountForSegment = availableInputCountForSegment - inputCount;
			}
		}

		/// <summary>
		/// Only selects devices for the segment drop and creates nothing. Accepted devices go to
		/// _list, which MarkCurrentZoneAsWatched later turns into a single new LON partition.
		/// </summary>
		private void DoAddDeviceInLonPartition(IEnumerable<DeviceTreeNode> objects, SegmentTreeNode dropSegment, TreeEntity entity)
		{
			var maxElementCountForSegment = dataController.GetCounter(dropSegment.Guid, typeof(IInput));
			var availableInputCountForSegment = maxElementCountForSegment.GetCanAddCount2(typeof(IInput), dropSegment.Guid);

			foreach (var device in objects)
			{
				// Only input devices use up the budget, one slot each. Once it reaches zero,
				// further inputs are skipped silently even in a single drag, while non-input
				// devices still pass.
				if (device.Info is IInput)
				{
					if (availableInputCountForSegment <= 0)
						continue;
					availableInputCountForSegment--;
				}

				LonPartitionTreeNode lonPartition = null;
				// A device already inside a LON partition is moved only after confirmation. It is
				// removed and unlinked here, before being queued for the new partition.
				if (TryGetLonPartition(device, out lonPartition, dropSegment))
				{
					var dialogResult = ShowMoveForm(LocString.KeyToString(AutoLoc.DEVICE), device, FormAction.Move, lonPartition,
						LocString.KeyToString(AutoLoc.LON_PARTITION));
					if (!dialogResult)
						continue;
					RemoveNode(device);
					lonPartition.PartitionInfo.RemoveChildLink(lonPartition, device);
				}
				_list.Add(device);
			}
		}

		/// <summary>
		/// Creates one LON partition under the given node, using DoWtchingZoneNeeded as the
		/// callback that fills it with every device gathered in _list.
		/// </summary>
		private void MarkCurrentZoneAsWatched(CustomTreeNode node)
		{
			dataController.AddNode(this, node.Guid, string.Empty, AutoLoc.LON_PARTITION,
				castedObject => DoWtchingZoneNeeded(castedObject));
		}

		/// <summary>
		/// Adds dragged devices straight into an existing LON partition. The input budget is taken
		/// from that partition's Guid rather than from the segment.
		/// </summary>
		private void DoAddDeviceForStartProtocol(IEnumerable<DeviceTreeNode> objects, LonPartitionTreeNode lonPartition, TreeEntity entity)
		{
			var maxElementCountForSegment = dataController.GetCounter(lonPartition.Guid, typeof(IInput));
			var availableInputCountForSegment = maxElementCountForSegment.GetCanAddCount2(typeof(IInput), lonPartition.Guid);

			try
			{
				// The finally block below runs NodeLinksChange for every dragged device Guid, even
				// when an overflow exception ends the loop early.
				foreach (var device in objects)
				{
					if (device.Info is IInput)
					{
						if (availableInputCountForSegment <= 0)
						{
							// On a single drag an overflow throws. On a multi-drag the device is
							// skipped and the loop goes on with the next one.
							if (!isMultidrag)
								throw new MaxElementCountExceededException(_maxElementExceededMessage,
									maxElementCountForSegment.GetMaxCount(typeof(IInput)));
							continue;
						}
					}

					LonPartitionTreeNode lonPartitionCandidate;
					if (TryGetLonPartition(device, out lonPartitionCandidate, null))
					{
						// A device whose partition number already matches the target is skipped
						// without a dialog, because of short-circuit evaluation. Otherwise a
						// declined move dialog also skips it.
						if ((((CustomTreeNode) lonPartition).Info.Number == device.GetDeviceInfo().PartitionNumber) ||
							!ShowMoveForm(LocString.KeyToString(AutoLoc.DEVICE), device, FormAction.Move,
								lonPartitionCandidate, lonPartition))
							continue;
						RemoveNode(device);
						lonPartitionCandidate.PartitionInfo.RemoveChildLink(lonPartitionCandidate, device);
					}

					// The budget is reduced only here, after every skip branch, so only devices
					// that are really added use up capacity.
					if (device.Info is IInput)
						availableInputCountForSegment--;

					// After the entity link, the device's partition number and its relay's LON
					// partition number are synced to the target. Expanders and routers also get
					// their LON configuration refreshed.
					lonPartition.AddEntity(device);
					device.GetDeviceInfo().PartitionNumber = lonPartition.Info.Number;

					DataControllerUtils.SetLonPartNumberForRelay(device, lonPartition.Info.Number);
					if (device is StreletcExpanderTreeNode || device is StreletcRouterTreeNode)
						DataControllerUtils.ChangeLonDeviceConfig(device);
				}
			}
			finally
			{
				dataController.NodeLinksChange(this, lonPartition.Guid, objects.Select(device => device.Guid));
			}
		}

		#endregion Functions

		#region Overridden methods

		/// <summary>
		/// Обработчик вставик устройства в дерево
		/// </summary>
		public override void Visit(DragDropStrategy strategy, SegmentTreeNode segment)
		{
			// The base visit runs first. isMultidrag is then recomputed for every drop, since the
			// handlers read it as shared state.
			base.Visit(strategy, segment);
			isMultidrag = strategy.DragCount > 1; // признак множественного перетаскивания

			// Each partition type is passed to its own handler with the segment as the drop
			// target. Handlers register in this fixed order.
			strategy.ProcessDelegate<StreletcPartitionTreeNode, SegmentTreeNode>(typeof(StreletcPartitionTreeNode),
				DoAddNewLonPartitionForStrelec
				, node => false);

			strategy.ProcessDelegate<Bshes8PartitionTreeNode, SegmentTreeNode>(typeof(Bshes8PartitionTreeNode),
				DoAddNewLonPartitionForBshes8Partition
				, node => false);

			strategy.ProcessDelegate<BSLPartitionTreeNode, SegmentTreeNode>(typeof(BSLPartitionTreeNode),
				DoAddNewLonPartitionForBSLPartition
				, node => false);

			strategy.ProcessDelegate<BR3PartitionTreeNode, SegmentTreeNode>(typeof(BR3PartitionTreeNode),
				DoAddNewLonPartitionForBR3Partition
				, node => false);

			strategy.ProcessDelegate<StartPartitionTreeNode, SegmentTreeNode>(typeof(StartPartitionTreeNode),
				DoAddNewLonPartitionForStartingPartition
				, node => false);

			// Emptied before the device handlers run, so _list holds only devices accepted during
			// this drop.
			_list.Clear();
			try
			{
				// Segment devices, Streletc expanders and Streletc routers all go through
				// DoAddDeviceInLonPartition. The filter for segment devices compares the type name
				// with AutoLoc.AIU.
				strategy.ProcessDelegate<DeviceTreeNode, SegmentTreeNode>(typeof(SegmentDevTreeNode),
				DoAddDeviceInLonPartition,
				new List<Type>(),
				node => !string.Equals(node.Info.TypeName, AutoLoc.AIU));

				strategy.ProcessDelegate<DeviceTreeNode, SegmentTreeNode>(typeof(StreletcExpanderTreeNode),
					DoAddDeviceInLonPartition,
					node => false);

				strategy.ProcessDelegate<DeviceTreeNode, SegmentTreeNode>(typeof(StreletcRouterTreeNode), DoAddDeviceInLonPartition, node => false);

				// One new LON partition is created only if at least one device was accepted. All
				// devices from the three calls above then share that partition.
				if (_list.Count > 0)
				{
					MarkCurrentZoneAsWatched(segment);
				}
			}
			finally
			{
				// Clearing in finally ensures an exception thrown mid-drop does not leave devices
				// that a later drop would add.
				_list.Clear();
			}
		}

		/// <summary>
		/// Handles a drop onto an existing LON partition by sending all dragged devices to
		/// DoAddDeviceForStartProtocol.
		/// </summary>
		public override void Visit(DragDropStrategy strategy, LonPartitionTreeNode lonPartition)
		{
			base.Visit(strategy, lonPartition);

			// FirstOrDefault keeps a partition with no related elements from throwing, and the
			// null check below covers a lookup that yields no node.
			var nextNode = ApplicationManager.Instance.GetDataController().GetNode
				(this, lonPartition.Info.GetRelatedElementsDown().FirstOrDefault());
			if (nextNode != null && string.Equals(nextNode.Info.TypeName, AutoLoc.AIU))
				return; // для АИУ запрещено добавлять

			strategy.ProcessDelegate<DeviceTreeNode, LonPartitionTreeNode>(typeof(DeviceTreeNode), DoAddDeviceForStartProtocol,
				new List<Type>(),
				node => !string.Equals(node.Info.TypeName, AutoLoc.AIU));
		}
		#endregion Overridden methods

		/// <summary>
		/// The callback for the LON partition created by MarkCurrentZoneAsWatched. It tries to add
		/// each gathered device and always reports success to AddNode. A device's partition number,
		/// relay number and, for expanders and routers, LON configuration are updated only when
		/// AddEntity accepts it. If the created node is not a LonPartitionTreeNode, nothing is
		/// added.
		/// </summary>
		private bool DoWtchingZoneNeeded(CustomTreeNode castedObject)
		{
			foreach (var deviceTreeNode in _list)
			{
				if (!(castedObject is LonPartitionTreeNode))
					continue;
				if (((LonPartitionTreeNode) castedObject).AddEntity(deviceTreeNode))
				{
					deviceTreeNode.GetDeviceInfo().PartitionNumber = castedObject.Info.Number;
					DataControllerUtils.SetLonPartNumberForRelay(deviceTreeNode, castedObject.Info.Number);
					if (deviceTreeNode is StreletcExpanderTreeNode || deviceTreeNode is StreletcRouterTreeNode)
						DataControllerUtils.ChangeLonDeviceConfig(deviceTreeNode);
				}
			}
			return true;
		}

	}
}
