/*
 * Routes clicks on management items to subscribers through one shared instance. Each On…Click
 * method forwards the sender, the clicked GUIDs and the double-click flag to its event's handlers,
 * and does nothing when there are none. OnViewerSchemasModelClick turns a single clicked schema
 * node into these events by asking each sweeper whether it supports the node's type. For a device
 * node it also raises PartitionClick for the partition that holds the device.
 */
namespace Engine.Managment
{
public class ItemSelector
{
/// <summary>
/// Created once, when the class is first used. Subscribers and raisers must both go through
/// Instance to reach the same events.
/// </summary>
private static readonly ItemSelector instance = new ItemSelector();
private ItemsClick _partitionClick;
private ItemsClick _partitionGroupClick;
private ItemsClick _relayGroupClick;
private ItemsClick _extiguisherZoneClick;
private ItemsClick _trafficSegmentSelected;
public static ItemSelector Instance
{
get { return instance; }
}
/// <summary>
/// The explicit accessors keep handlers in a private delegate field so the On… methods can invoke
/// it directly. The other four events follow the same pattern.
/// </summary>
public event ItemsClick PartitionClick
{
add
{
_partitionClick += value;
}
remove
{ _partitionClick -= value; }
}
public event ItemsClick PartitionGroupClick
{
add { _partitionGroupClick += value; }
remove { _partitionGroupClick -= value; }
}
public event ItemsClick RelayGroupClick
{
add { _relayGroupClick += value; }
remove { _relayGroupClick -= value; }
}
public event ItemsClick ExtiguisherZoneClick
{
add { _extiguisherZoneClick += value; }
remove { _extiguisherZoneClick -= value; }
}
public event ItemsClick TrafficSegmentSelected
{
add { _trafficSegmentSelected += value; }
remove { _trafficSegmentSelected -= value; }
}
/// <summary>
/// Handlers run synchronously in subscription order, and all of them receive the same collection
/// instance.
/// </summary>
public void OnPartitionClick(object sender, System.Collections.Generic.ICollection<System.Guid>
guids, bool doubleClick)
{
if (_partitionClick != null) _partitionClick(sender, guids, doubleClick);
}
public void OnPartitionGroupClick(object sender, System.Collections.Generic.ICollection<System.Guid>
guids, bool doubleClick)
{
if (_partitionGroupClick != null) _partitionGroupClick(sender, guids, doubleClick);
}
public void OnRelayGroupClick(object sender, System.Collections.Generic.ICollection<System.Guid> guids,
bool doubleClick)
{
if (_relayGroupClick != null) _relayGroupClick(sender, guids, doubleClick);
}
public void OnExtiguisherZoneClick(object sender, System.Collections.Generic.ICollection<System.Guid>
guids, bool doubleClick)
{
if (_extiguisherZoneClick != null) _extiguisherZoneClick(sender, guids, doubleClick);
}
/// <summary>
/// OnViewerSchemasModelClick never raises this event, so it fires only when this method is called
/// directly.
/// </summary>
public void OnTrafficSegmentSelected(object sender, System.Collections.Generic.ICollection<System.Guid>
guids, bool doubleClick)
{
if (_trafficSegmentSelected != null) _trafficSegmentSelected(sender, guids, doubleClick);
}
/// <summary>
/// Each sweeper is checked independently, in the order partition, partition group, relay group,
/// extinguishers. A node type that several sweepers support therefore raises several events, each
/// with a new one-item list holding the clicked GUID.
/// </summary>
public void OnViewerSchemasModelClick(object sender, System.Guid guid, bool doubleClick)
{
var customTreeNode = ApplicationManager.Instance.GetDataController().GetNode(sender, guid);
// An unknown node for this sender raises nothing.
if (customTreeNode == null) return;
var comparer =
ApplicationManager.Instance.GetManagmentSweeper(Sweepers.SweeperType.Partition);
if (comparer != null)
{
if (comparer.IsSupportedType(customTreeNode.GetType()))
{
System.Collections.Generic.List<System.Guid> guids = new System.Collections.Generic.List<System.Guid>();
guids.Add(guid);
OnPartitionClick(sender, guids, doubleClick);
}
}
comparer =
ApplicationManager.Instance.GetManagmentSweeper(Sweepers.SweeperType.PartitionGroup);
if (comparer != null)
{
if (comparer.IsSupportedType(customTreeNode.GetType()))
{
var guids = new System.Collections.Generic.List<System.Guid>();
guids.Add(guid);
OnPartitionGroupClick(sender, guids, doubleClick);
}
}
comparer =
ApplicationManager.Instance.GetManagmentSweeper(Sweepers.SweeperType.RelayGroup);
if (comparer != null)
{
if (comparer.IsSupportedType(customTreeNode.GetType()))
{
var guids = new System.Collections.Generic.List<System.Guid>();
guids.Add(guid);
OnRelayGroupClick(sender, guids, doubleClick);
}
}
comparer =
ApplicationManager.Instance.GetManagmentSweeper(Sweepers.SweeperType.Extinguishers);
if (comparer != null)
{
if (comparer.IsSupportedType(customTreeNode.GetType()))
{
var guids = new System.Collections.Generic.List<System.Guid>();
guids.Add(guid);
OnExtiguisherZoneClick(sender, guids, doubleClick);
}
}
// This runs after the type checks, so PartitionClick can fire a second time, now carrying the
// partition's GUID instead of the node's.
var customInfo = customTreeNode.Info as Core.DeviceCustomInfo;
if (customInfo == null) return;
// A partition number of zero or less skips the lookup. For example, PartitionNumber 3 finds
// partition 3 in the node's segment and raises PartitionClick with that partition's GUID.
if (customInfo.PartitionNumber <= 0) return;
var partition = ApplicationManager.Instance.GetDataController().GetPartitionByPartitionNumber(customTreeNode.SegmentGuid, customInfo.PartitionNumber);
if (partition == null) return;
var guids1 = new System.Collections.Generic.List<System.Guid>();
guids1.Add(partition.Guid);
OnPartitionClick(sender, guids1, doubleClick);
}
}
}
