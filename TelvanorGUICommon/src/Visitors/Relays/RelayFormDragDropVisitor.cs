/*
 * Handles drag and drop of relays, BR3 partitions and Strelec expanders onto a segment, a relay
 * group, an alert zone or an extinguisher zone in the configuration tree. Each Visit overload
 * records whether several items are dragged, runs the base handling, then checks the segment's
 * relay capacity and moves each relay through AssignRelaysToGroup or AssigngingSegmentTreeNode.
 * Before a relay is relinked, FindIsParentSectionAssinged looks for its current group; if one is
 * found, the user confirms in ShowMoveForm and the old link is removed. Capacity uses the model
 * counters: relays already in a group keep their slot, and new ones use one each. Capacity
 * overflow raises MaxElementCountExceededException with CanProceed set, and every Visit ends with
 * NodeEdited on the system node.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Telvanor.GUI.Common.Dialogs;
using Telvanor.GUI.Common.TreeEnvironment;
using Telvanor.GUI.Common.TreeEnvironment.DragDrop;
using static Telvanor.GUI.Common.TreeEnvironment.ActionTreeContainerControl;
using Core;
using Core.Common;
using Core.DeviceTypes;
using Core.Exceptions;
using Core.tree;
using Engine;
using Engine.Utils;

namespace Telvanor.GUI.Common.Visitors.Relays
{
    /// <summary>
    /// Визитор обработки drag-drop реле списка реле
    /// </summary>
    public partial class RelayFormDragDropVisitor : DragDropVisitor
    {
        /// <summary>
        /// Localized message for the input-limit exception raised in
        /// ExceptNotAttachedBr3Partitions. It is resolved once per visitor instance. Other methods
        /// look up the same key again into local variables.
        /// </summary>
        private readonly string MaxElementCountStr = Localization.LocString.KeyToString("CommonGUIlibrary.Resources1.MaxElementCount");

        /// <summary>
        /// Set by every Visit overload before any helper runs. ExceptNotAttachedBr3Partitions reads
        /// it: with a single dragged item an over-limit partition throws, while with several it is
        /// skipped so the rest can still be moved.
        /// </summary>
        private bool IsMoreThanOne;

        public RelayFormDragDropVisitor(DataController dataController, VisitorGetter visitorGetter, NodesList nodesList, int linksCount, NodeDeleter nodeDeleter)
            : base(dataController, visitorGetter, nodesList, linksCount, nodeDeleter)
        {

        }

        /// <summary>
        /// Проверить на существование у элемента назначенных привязок в других разделах, кроме зон
        /// </summary>
        /// <param name="node">Элемент</param>
        /// <param name="parent">Родительская группа привязки</param>
        /// <param name="targetSegment">Сегмент, в котором расположен элемент</param>
        /// <returns>Есть или нет назначенная привязка в другом разделе</returns>
        private bool FindIsParentSectionAssinged(CustomTreeNode node, out OutputGroupTreeNode parent, SegmentTreeNode targetSegment = null)
        {
            // Without an explicit segment, the node is looked up by Guid in the data controller
            // and its segment is used. SeparateNodes relies on this default, while the move paths
            // pass node.Segment.
            SegmentTreeNode segment = targetSegment ?? dataController.GetNode(this, node.Guid).Segment;
            // Starts as null but is overwritten on every iteration, so after a false result it
            // holds the last group examined, or null only when the segment has no relay groups.
            // Callers use it only after a true result.
            parent = null;
            // Scans the segment's relay groups in the order the data controller returns them. The
            // first group whose child entities contain the node's Guid wins, and that group is
            // left in parent.
            foreach (var parentNode in dataController.GetRelayGroups(this, segment.Guid))
            {
                parent = parentNode;
                // Equivalent to checking whether any child Guid equals the node's Guid.
                if (parentNode.GetChildEntities().Select(child => child == node.Guid).Any(x => x))
                    return true;
            }
            // Reached when no relay group of the segment lists the node; then it counts as having
            // no group.
            return false;
        }

        /// <summary>
        /// Same search as the overload above, but over the segment's LON partitions; used to find
        /// the LON partition that already owns a BR3 partition.
        /// </summary>
        private bool FindIsParentSectionAssinged(CustomTreeNode node, out LonPartitionTreeNode parent, SegmentTreeNode targetSegment = null)
        {
            SegmentTreeNode segment = targetSegment ?? dataController.GetNode(this, node.Guid).Segment;
            parent = null;
            // Each item from GetLonPartitions is cast to LonPartitionTreeNode by the foreach; as
            // in the other overload, parent ends as the last partition when nothing matches.
            foreach (LonPartitionTreeNode parentNode in dataController.GetLonPartitions(segment))
            {
                parent = parentNode;
                if (parentNode.GetChildEntities().Select(child => child == node.Guid).Any(x => x))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Исключить переносимые элементы БР3 без привязки к разделу
        /// </summary>
        /// <param name="br3Partitions">Перетаскиваемые петли БР3</param>
        /// <param name="target">Сегмент, куда переносят</param>
        private void ExceptNotAttachedBr3Partitions(IEnumerable<BR3PartitionTreeNode> br3Partitions, SegmentTreeNode target)
        {
            // Capacity is counted in inputs, not relays: each BR3 partition adds the inputs it
            // contains to the target segment.
            IModelCounter inputCounter = dataController.GetCounter(target.Guid, typeof(IInput));
            // Remaining input capacity of the target segment. The loop below reduces it locally,
            // so later partitions see the space used by earlier ones in this call.
            int numberCanAdd = inputCounter.GetCanAddCount2(typeof(IInput), target.Guid);
            foreach (var br3Partition in br3Partitions)
            {
                var inputs = DataController.GetPartitionElements(br3Partition);
                // Number of input slots this partition would use, computed from its elements.
                // Example: capacity 10, first partition needs 4, leaving 6; a second needing 7 no
                // longer fits.
                var numberToAdd = DataControllerUtils.GetInputsCount(inputs);

                if (numberCanAdd < numberToAdd)
                {
                    // With a single dragged item the over-limit partition aborts the operation
                    // with the maximum count. With several, only this partition is skipped and the
                    // capacity is left as it was.
                    if(!IsMoreThanOne)
                        throw new MaxElementCountExceededException(MaxElementCountStr, inputCounter.GetMaxCount(typeof(IInput)));
                    continue;
                }

                LonPartitionTreeNode parent;
                // The BR3 partition may already be a child of a LON partition in the target
                // segment; moving it requires unlinking it from there first.
                if (FindIsParentSectionAssinged(br3Partition, out parent, target))
                {
                    // The user can refuse the move, in which case this partition is left where it
                    // is and no capacity is used.
                    if (!ShowMoveForm(Localization.LocString.KeyToString("CommonGUIlibrary.Resources.ASPCTechnoAxiaLibrary.Title10"), br3Partition, 102, parent, Localization.LocString.KeyToString("CommonGUIlibrary.Resources.ASPCTechnoAxiaLibrary.PartitionInLonPartitionConflict")))
                        continue;
                    // Removes the tree node under the old parent, then the model link, so that the
                    // tree and the data model both drop the old owner.
                    RemoveNode(br3Partition.Guid, parent.Guid);
                    parent.PartitionInfo.RemoveChildLink(parent, br3Partition);
                }

                // Adds a partition node to the target segment. The predicate selects exactly this
                // dragged partition as the node to place.
                dataController.AddNode(this, target.Guid, string.Empty, "CommonGUIlibrary.Resources1.PartitionA", partition =>
                    partition == br3Partition);
                // Only partitions actually added reduce the remaining capacity.
                numberCanAdd -= numberToAdd;
            }
        }

        /// <summary>
        /// Исключить переносимые реле без привязки к разделу
        /// </summary>
        /// <param name="relayNodes">Перетаскиваемые реле</param>
        private void ExceptNotAttachedAssignRelays(IEnumerable<RelayOutputNode> relayNodes)
        {
            // Selects dragged BR3 relays whose partition number is zero or negative, meaning they
            // belong to no partition. Other relay types pass through unchanged.
            var list = relayNodes.OfType<BR3RelayNode>().Where(x => x.GetRelayInfo().PartitionNumber <= 0);
            foreach (var notAssignedBr3Relay in list)
            {
                // For each such relay, its owning BR3 partition is looked for among the siblings
                // under the relay's parent node, namely the partition whose relay list contains
                // the relay's Guid. That partition is then placed into the relay's own segment.
                // First throws if no sibling partition lists the relay.
                ExceptNotAttachedBr3Partitions(new[]
                                               {
                                                   notAssignedBr3Relay.ParentNode.Nodes.OfType<BR3PartitionTreeNode>().First(x => x.GetPartitionsRelays().Any(y => y.Guid == notAssignedBr3Relay.Guid))
                                               }, notAssignedBr3Relay.Segment);
            }
        }

        /// <summary>
        /// Привязать реле к зоне
        /// </summary>
        /// <param name="selectedType">Тип группы, создающейся при переносе реле на верхний уровень</param>
        /// <param name="targetSegment">Сегмент, в котором создаётся группа</param>
        /// <param name="relayNodes">Информация о перетаскиваемых реле</param>
        private int ExceptZoneTypeChange(OutputGroupTypeDialog.GroupType selectedType, SegmentTreeNode targetSegment, IEnumerable<RelayOutputNode> relayNodes)
        {
            // Local result value; nothing in this method changes it before it is returned.
            int allowRelaysForDragIndexMax = -1;

            // Unpartitioned BR3 relays are handled first, so their partitions are placed in the
            // segment before the new group node is created.
            ExceptNotAttachedAssignRelays(relayNodes);

            //Если тип перетаскиваемой группы - общая выходная группа,
            //то добавить группу "Общая выходная группа 1", иначе "Зона 1" / "Зона тушения 1"
            if (selectedType == OutputGroupTypeDialog.GroupType.GroupOutput)
                dataController.AddNode(this, targetSegment.Guid, string.Empty, "CommonGUIlibrary.Resources1.OutputGroup1Node", x => x.Info.Type == Types.RELAY_LIST);
            else if (selectedType == OutputGroupTypeDialog.GroupType.ExtinguisherZone)
                dataController.AddNode(this, targetSegment.Guid, string.Empty, "EngineResource.ExtinguisherZone", x => x.Info.Type == Types.RELAY_LIST);
            else
                dataController.AddNode(this, targetSegment.Guid, string.Empty, "CommonGUIlibrary.Resources1.Zone1Node", x => x.Info.Type == Types.RELAY_LIST);
            return allowRelaysForDragIndexMax;
        }

        /// <summary>
        /// Перенести реле на верхний уровень сегмента с созданием группы выбранного типа
        /// </summary>
        /// <param name="relayList">Реле</param>
        /// <param name="targetSegment">Сегмент, куда переносят</param>
        /// <param name="targetEntity">Элемент, на который переносят</param>
        private void AssigngingSegmentTreeNode(IEnumerable<RelayOutputNode> relayList, SegmentTreeNode targetSegment, TreeEntity targetEntity)
        {
            // The default when no dialog is shown, for a mix that is neither all alerts nor
            // BR3-only, is a general output group.
            var selectGroupType = OutputGroupTypeDialog.GroupType.GroupOutput;
            // Becomes false at the first relay that is not an AlertTreeNode. For an empty list it
            // stays true.
            bool allAlerts = true;
            foreach (var node in relayList)
            {
                allAlerts &= node is AlertTreeNode;
                if (!allAlerts)
                    break;
            }
            // Becomes true once a BR3RelayNode is seen, but is reset to false and the loop stops
            // as soon as any relay's info is an IAlert. The extinguisher choice is therefore
            // offered only when no relay has alert info.
            bool hasBr3Relays = false;
            foreach (var node in relayList)
            {
                hasBr3Relays |= node is BR3RelayNode;
                if (node.Info is IAlert)
                {
                    hasBr3Relays = false;
                    break;
                }
            }
            // All-alert selections let the user pick the group type in the alert zone chooser.
            // Cancelling leaves everything unchanged.
            if (allAlerts)
            {
                var alertDialog = new OutputGroupTypeDialog(OutputGroupTypeDialog.DialogType.AlertZoneChooser);
                if (alertDialog.ShowDialog() != DialogResult.OK)
                    return;
                selectGroupType = alertDialog.TypeGroup;
            }
            // Shown after the alert dialog, so if both conditions hold this choice replaces the
            // earlier one.
            if (hasBr3Relays)
            {
                var extinguisherDialog = new OutputGroupTypeDialog(OutputGroupTypeDialog.DialogType.ExtinguisherZoneChooser);
                if (extinguisherDialog.ShowDialog() != DialogResult.OK)
                    return;
                selectGroupType = extinguisherDialog.TypeGroup;
            }

            //Собираем общее количество возможных для подключения реле
            //отсеиваем, перетаскиваемые из одного раздела в другой те элементы, которые могут ломать "мозг"
            IModelCounter relayCounter = dataController.GetCounter(targetSegment.Guid, typeof(Core.Relay));
            // Free relay slots in the target segment as reported by the counter.
            int numberCanAdd = relayCounter.GetCanAddCount2(typeof(Core.Relay), targetSegment.Guid);
            string maxElementCountStr = Localization.LocString.KeyToString("CommonGUIlibrary.Resources1.MaxElementCount");
            ICollection<RelayOutputNode> selectRelays, nonSelectRelays;
            // SeparateNodes returns how many dragged relays already sit in a group; their slots
            // are already counted and are reused. Example: 0 free slots and 3 relays, 2 of them
            // grouped, gives 2.
            numberCanAdd += SeparateNodes(relayList, out selectRelays, out nonSelectRelays);
            // Nothing at all can be placed. CanProceed marks the limit exception as one that lets
            // the caller continue.
            if (numberCanAdd <= 0)
            {
                var exception = new MaxElementCountExceededException(maxElementCountStr, relayCounter.GetMaxCount(typeof(Core.Relay)));
                exception.CanProceed = true;
                throw exception;
            }
            // An extinguisher zone also creates a partition group, so the segment must have room
            // for at least one more CustomPartitionGroup.
            if (selectGroupType == OutputGroupTypeDialog.GroupType.ExtinguisherZone)
            {
                IModelCounter groupCounter = dataController.GetCounter(targetSegment.Guid, typeof(CustomPartitionGroup));
                int maxModelGroupPartitionElementsCount = groupCounter.GetCanAddCount2(typeof(CustomPartitionGroup), targetSegment.Guid);
                maxElementCountStr = Localization.LocString.KeyToString("CommonGUIlibrary.Resources1.MaxPartitionGroupCount");
                if (maxModelGroupPartitionElementsCount <= 0)
                {
                    var exception = new MaxElementCountExceededException(maxElementCountStr, groupCounter.GetMaxCount(typeof(CustomPartitionGroup)));
                    exception.CanProceed = true;
                    throw exception;
                }
            }

            // Collects the relays that will be passed to ExceptZoneTypeChange to create the new
            // group. Relays skipped below are not collected.
            var relaysList = new List<RelayOutputNode>();
            try
            {
                // Alert zone: only relays whose info is IAlert are moved, and each is switched to
                // AlertZone mode.
                if (selectGroupType == OutputGroupTypeDialog.GroupType.ZoneAlert)
                {
                    // Relays that already belong to a group are processed first. Each one consumes
                    // a slot even when it is skipped, so the budget reflects the places they held.
                    foreach (var node in selectRelays)
                    {
                        if (!(node.Info is IAlert))
                        {
                            numberCanAdd--;
                            continue;
                        }
                        OutputGroupTreeNode parent;
                        // Searches within the relay's own segment rather than the target, because
                        // the old group lives where the relay currently is.
                        if (FindIsParentSectionAssinged(node, out parent, node.Segment))
                        {
                            if (!ShowMoveForm(Localization.LocString.KeyToString("CommonGUIlibrary.Resources1.RelayNode"), node, 4, parent,
                                Localization.LocString.KeyToString("CommonGUIlibrary.Resources1.RelayZonesConfilict")))
                            {
                                numberCanAdd--;
                                continue;
                            }
                            // Removes the relay from the old group in the tree, then the group's
                            // link to it in the model.
                            RemoveNode(node);
                            parent.LinkedInfo.RemoveChildLink(parent, node);
                        }
                        var alert = node.Info as IAlert;
                        alert.SetMode(AlertMode.AlertZone);
                        relaysList.Add(node);
                        numberCanAdd--;
                    }
                    // Ungrouped relays need new slots. When the count reaches 0 the limit
                    // exception is thrown, and the catch after this block turns it into stopping
                    // early: relays gathered so far still get their group.
                    foreach (var node in nonSelectRelays)
                    {
                        if (node.Info is IAlert)
                        {
                            if (numberCanAdd == 0)
                            {
                                var exception = new MaxElementCountExceededException(maxElementCountStr, relayCounter.GetMaxCount(typeof(Core.Relay)));
                                exception.CanProceed = true;
                                throw exception;
                            }
                            // viewMode is inherited state. Relays whose info rejects the change
                            // are passed over without using a slot.
                            if (node.Info.IsPosibleViewModeChange(viewMode))
                            {
                                OutputGroupTreeNode parent;
                                // This is a second lookup with node.Segment; if it finds a group,
                                // the relay is unlinked without asking, unlike the loop over
                                // grouped relays.
                                if (FindIsParentSectionAssinged(node, out parent, node.Segment))
                                {
                                    RemoveNode(node);
                                    parent.LinkedInfo.RemoveChildLink(parent, node);
                                }
                                var alert = node.Info as IAlert;
                                alert.SetMode(AlertMode.AlertZone);
                                relaysList.Add(node);
                                numberCanAdd--;
                            }
                        }
                    }
                }
                else if (selectGroupType == OutputGroupTypeDialog.GroupType.ExtinguisherZone)
                {
                    // Extinguisher zone: every relay type is accepted, and alert modes are left as
                    // they are.
                    foreach (var node in selectRelays)
                    {
                        OutputGroupTreeNode parent;
                        if (FindIsParentSectionAssinged(node, out parent, node.Segment))
                        {
                            if (!ShowMoveForm(Localization.LocString.KeyToString("CommonGUIlibrary.Resources1.RelayNode"), node, 4, parent,
                                Localization.LocString.KeyToString("CommonGUIlibrary.Resources1.RelayExtinguisherZonesConfilict")))
                            {
                                numberCanAdd--;
                                continue;
                            }
                            RemoveNode(node);
                            parent.LinkedInfo.RemoveChildLink(parent, node);
                        }
                        relaysList.Add(node);
                        numberCanAdd--;
                    }
                    foreach (var node in nonSelectRelays)
                    {
                        if (numberCanAdd == 0)
                        {
                            var exception = new MaxElementCountExceededException(maxElementCountStr, relayCounter.GetMaxCount(typeof(Core.Relay)));
                            exception.CanProceed = true;
                            throw exception;
                        }
                        if (node.Info.IsPosibleViewModeChange(viewMode))
                        {
                            OutputGroupTreeNode parent;
                            if (FindIsParentSectionAssinged(node, out parent, node.Segment))
                            {
                                RemoveNode(node);
                                parent.LinkedInfo.RemoveChildLink(parent, node);
                            }
                            relaysList.Add(node);
                            numberCanAdd--;
                        }
                    }
                }
                else
                {
                    // General output group: alert relays, if any, are switched to RelayGroup mode;
                    // other relays keep their info untouched.
                    foreach (var node in selectRelays)
                    {
                        OutputGroupTreeNode parent;
                        if (FindIsParentSectionAssinged(node, out parent, node.Segment))
                        {
                            if (!ShowMoveForm(Localization.LocString.KeyToString("CommonGUIlibrary.Resources1.RelayNode"), node, 4, parent,
                                Localization.LocString.KeyToString("CommonGUIlibrary.Resources1.RelayZonesConfilict")))
                            {
                                numberCanAdd--;
                                continue;
                            }
                            RemoveNode(node);
                            parent.LinkedInfo.RemoveChildLink(parent, node);
                        }
                        var alert = node.Info as IAlert;
                        if (alert!= null) alert.SetMode(AlertMode.RelayGroup);
                        relaysList.Add(node);
                        numberCanAdd--;
                    }
                    foreach (var node in nonSelectRelays)
                    {
                        if (numberCanAdd == 0)
                        {
                            var exception = new MaxElementCountExceededException(maxElementCountStr, relayCounter.GetMaxCount(typeof(Core.Relay)));
                            exception.CanProceed = true;
                            throw exception;
                        }
                        if (node.Info.IsPosibleViewModeChange(viewMode))
                        {
                            OutputGroupTreeNode parent;
                            if (FindIsParentSectionAssinged(node, out parent, node.Segment))
                            {
                                RemoveNode(node);
                                parent.LinkedInfo.RemoveChildLink(parent, node);
                            }
                            var alert = node.Info as IAlert;
                            if (alert != null) alert.SetMode(AlertMode.RelayGroup);
                            relaysList.Add(node);
                            numberCanAdd--;
                        }
                    }
                }
            }
            catch (MaxElementCountExceededException) { }
            // A new group is created only if at least one relay was accepted, which also covers
            // the case where the limit stopped the loops early.
            if(relaysList.Count > 0)
                ExceptZoneTypeChange(selectGroupType, targetSegment, relaysList);
        }

        /// <summary>
        /// Собрать элементы дерева, проверяя отсутствие повторяющихся элементов
        /// </summary>
        /// <param name="visited">Уже собранные элементы</param>
        /// <param name="entity">Текущий элемент</param>
        private static void CollectTreeEntities(IDictionary<Guid, TreeEntity> visited, TreeEntity entity)
        {
            // A Guid seen twice means the same entity is reachable along two paths, so the walk
            // stops with an error instead of recursing further.
            if (visited.ContainsKey(entity.Guid))
                throw new TreeEntityCycleException(string.Format("Repeated tree element: {0}", entity));
            visited.Add(entity.Guid, entity);
            // Depth-first recursion over child nodes. Children that are not TreeEntity are ignored
            // along with their subtrees.
            foreach (var child in entity.Nodes)
            {
                var childEntity = child as TreeEntity;
                if (childEntity != null)
                    CollectTreeEntities(visited, childEntity);
            }
        }

        /// <summary>
        /// Привязать раздел реле к группе разделов зоны тушения
        /// </summary>
        /// <param name="zoneGroup">Зона тушения</param>
        /// <param name="relayNode">Реле</param>
        private void AttachPartitionToExtinguisherGroup(ExtinguisherZoneTreeNode zoneGroup, RelayOutputNode relayNode)
        {
            // The zone stores the number of its partition group; -1 means it has none, which is
            // logged and leaves the relay unattached to any partition group.
            int partitionGroupNumber = ((CustomExtinguisherZone)zoneGroup.Info).ExtinguisherPartitionGroup;
            if (partitionGroupNumber == -1)
            {
                ApplicationManager.Instance.GetLogger().Error("Extinguisher zone has no partition group");
                return;
            }
            // Resolves the number to the LON partition group node in the zone's segment.
            LonPartitionGroupTreeNode partitionGroup = dataController.GetPartitionGroupByPartitionGroupNumber(zoneGroup.SegmentGuid, partitionGroupNumber);
            if (partitionGroup == null)
            {
                ApplicationManager.Instance.GetLogger().Error(string.Format("Partition group {0} not found", partitionGroupNumber));
                return;
            }
            var childEntities = partitionGroup.GetChildEntities();
            // The relay's partition is looked up by the number stored in the relay info, within
            // the relay's segment.
            PositionatingTreeNode partition = dataController.GetPartitionByPartitionNumber(relayNode.SegmentGuid, relayNode.GetRelayInfo().PartitionNumber);
            // Nothing to do if the relay has no matching partition or the group already contains
            // it.
            if (partition == null || childEntities.Contains(partition.Guid))
                return;

            // Walks the partition's upward links. Another group that is an extinguisher group
            // already owns the partition, and a partition may belong to only one extinguisher
            // group, so that aborts with the partition number.
            foreach (var relatedGuid in partition.Info.GetRelatedElementsUp())
            {
                CustomTreeNode relatedNode = dataController.GetNode(this, relatedGuid);
                // The object cast makes this a reference comparison, so the target group itself is
                // not treated as a conflict.
                if (relatedNode != null && (object)relatedNode != partitionGroup)
                {
                    var relatedGroup = relatedNode as LonPartitionGroupTreeNode;
                    if (relatedGroup != null && relatedGroup.PartitionGroupInfo.IsExtinguisher())
                        throw new PartitionInExtinguisherGroupException(partition.Info.Number);
                }
            }
            ((CustomPartitionGroup)partitionGroup.Info).AddChildLink(partitionGroup, partition);
            // The change is announced with the relay's Guid, not the partition's, under the
            // group's Guid.
            dataController.NodeLinksChange(this, partitionGroup.Guid, new[] { relayNode.Guid });
        }

        /// <summary>
        /// Привязать реле к группе
        /// </summary>
        /// <param name="relayNodes">Реле</param>
        /// <param name="group">Группа</param>
        /// <param name="targetEntity">Элемент, на который переносят</param>
        private void AssignRelaysToGroup(IEnumerable<RelayOutputNode> relayNodes, OutputGroupTreeNode group, TreeEntity targetEntity)
        {
            // Calls the full overload with forceMove false, so a relay that belongs to another
            // group is moved only after the user confirms.
            AssignRelaysToGroup(relayNodes, group, targetEntity, false);
        }

        /// <summary>
        /// Привязать реле к группе
        /// </summary>
        /// <param name="relayNodes">Реле</param>
        /// <param name="group">Группа</param>
        /// <param name="targetEntity">Элемент, на который переносят</param>
        /// <param name="forceMove">True - переносить без запроса подтверждения</param>
        private void AssignRelaysToGroup(IEnumerable<RelayOutputNode> relayNodes, OutputGroupTreeNode group, TreeEntity targetEntity, bool forceMove)
        {
            try
            {
                // BR3 relays without a partition get their partition placed first; they are then
                // processed like the rest.
                ExceptNotAttachedAssignRelays(relayNodes);
                foreach (var node in relayNodes)
                {
                    // A relay whose stored group number equals this group's number is already in
                    // place and is skipped with no dialog.
                    if (node.GetRelayInfo().RelayGroup == group.Info.Number)
                        continue;

                    OutputGroupTreeNode parent;
                    if (FindIsParentSectionAssinged(node, out parent, node.Segment))
                    {
                        // forceMove bypasses the confirmation; the expander path uses it after
                        // asking once per expander.
                        if (!forceMove && !ShowMoveForm(Localization.LocString.KeyToString("CommonGUIlibrary.Resources1.RelayNode"), node, 4, parent, group))
                            continue;
                        RemoveNode(node);
                        parent.LinkedInfo.RemoveChildLink(parent, node);
                    }

                    // For an extinguisher zone the relay's partition must join the zone's
                    // partition group before the relay joins the zone. Any failure here skips the
                    // relay, leaving it out of the group.
                    try
                    {
                        var extinguisherZone = group as ExtinguisherZoneTreeNode;
                        if (extinguisherZone != null)
                            AttachPartitionToExtinguisherGroup(extinguisherZone, node);
                    }
                    catch (PartitionInExtinguisherGroupException ex)
                    {
                        // A partition owned by another extinguisher group is reported to the user
                        // with a message box and the relay is skipped.
                        Core.MessageBox.Show(ex.Message, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        continue;
                    }
                    catch (Exception)
                    {
                        // Any other exception from the attach step skips the relay without a
                        // message.
                        continue;
                    }

                    // Adds the relay to the group in the tree, then sets its alert mode and stored
                    // group number to match the group.
                    group.AddEntity(node);
                    var alert = node.Info as IAlert;
                    if (alert != null)
                        alert.SetMode(group is AlertZoneTreeNode ? AlertMode.AlertZone : AlertMode.RelayGroup);
                    node.GetRelayInfo().RelayGroup = group.Info.Number;

                    // A fresh dictionary for each relay, so every walk of the target subtree
                    // starts empty.
                    var visited = new Dictionary<Guid, TreeEntity>();
                    try
                    {
                        CollectTreeEntities(visited, targetEntity);
                    }
                    catch (TreeEntityCycleException ex)
                    {
                        ApplicationManager.Instance.GetLogger().Error(ex.Message);
                        // On a repeated element the error is logged and the method returns,
                        // leaving any remaining relays unprocessed. The finally block still runs.
                        return;
                    }
                    // Runs only after the relay has been added to the group and the target tree
                    // has been checked.
                    node.GetRelayInfo().DropProgrammedForLonDevice(node);
                }
            }
            finally
            {
                // Runs even on early return or an exception. It reports every relay passed in,
                // including ones that were skipped.
                dataController.NodeLinksChange(this, group.Guid, relayNodes.Select(x => x.Guid));
            }
        }

        /// <summary>
        /// Перенести стрелецкие расширители в зону
        /// </summary>
        /// <param name="strelecExpanders">Расширители</param>
        /// <param name="zoneGroup">Зона</param>
        /// <param name="targetEntity">Элемент, на который переносят</param>
        /// <param name="numberCanAdd">Количество реле, которое еще можно добавить</param>
        private void AssigngingSegmentTreeNode(IEnumerable<StreletcExpanderTreeNode> strelecExpanders, AlertZoneTreeNode zoneGroup, TreeEntity targetEntity, int numberCanAdd)
        {
            // Only the maximum count from this counter is used, for the exception message. The
            // remaining budget comes from the caller through numberCanAdd.
            IModelCounter relayCounter = dataController.GetCounter(zoneGroup.SegmentGuid, typeof(Core.Relay));
            var relays = new List<RelayOutputNode>();
            foreach (var expander in strelecExpanders)
            {
                // Each moved expander uses one relay slot, whatever the number of relays it holds.
                // Reaching 0 aborts the remaining expanders.
                if (numberCanAdd == 0)
                {
                    string maxElementCountStr = Localization.LocString.KeyToString("CommonGUIlibrary.Resources1.MaxElementCount");
                    var exception = new MaxElementCountExceededException(maxElementCountStr, relayCounter.GetMaxCount(typeof(Core.Relay)));
                    exception.CanProceed = true;
                    throw exception;
                }
                // The expander's current zone is found from the alert zone number it stores. If
                // there is one, the user must confirm the move; refusing skips this expander
                // without using a slot.
                CustomTreeNode currentZone = dataController.GetRelayGroupByNumber(expander.SegmentGuid, expander.StrelecExpander.AlertZoneNumber);
                if (currentZone != null && !ShowMoveForm(Localization.LocString.KeyToString("CommonGUIlibrary.Resources1.StrelecExpanderNode"), expander, 4, currentZone, zoneGroup))
                    continue;

                // The list is reused per expander; clearing it means each AssignRelaysToGroup call
                // receives only this expander's relays.
                relays.Clear();
                // Direct StrelecRROPAlertRelay children are taken as they are, with no partition
                // check.
                relays.AddRange(expander.Nodes.OfType<StrelecRROPAlertRelay>().Select(x => (RelayOutputNode)x));
                var inspector = new TreeInspector(expander);
                // TreeInspector walks the expander's subtree. Nodes with alert info and a
                // partition number above 0 are added; nodes with no partition are not.
                while (inspector.GetNext())
                {
                    if (inspector.Current.Info is IAlert)
                    {
                        var relay = (RelayOutputNode)inspector.Current;
                        if (relay.GetRelayInfo().PartitionNumber > 0)
                            relays.Add(relay);
                    }
                }
                // forceMove is true because the user has already confirmed at the expander level.
                // Relays in other groups are moved without a dialog for each relay.
                AssignRelaysToGroup(relays, zoneGroup, targetEntity, true);
                // Records the new zone on the expander, so later lookups by AlertZoneNumber find
                // this zone.
                expander.StrelecExpander.AlertZoneNumber = zoneGroup.Info.Number;
                numberCanAdd--;
            }
        }

        /// <summary>
        /// Перенести стрелецкие расширители на верхний уровень сегмента
        /// </summary>
        /// <param name="strelecExpanders">Расширители</param>
        /// <param name="targetSegment">Сегмент, куда переносят</param>
        /// <param name="targetEntity">Элемент, на который переносят</param>
        private void AssigngingSegmentTreeNode(IEnumerable<StreletcExpanderTreeNode> strelecExpanders, SegmentTreeNode targetSegment, TreeEntity targetEntity)
        {
            var relays = new List<RelayOutputNode>();
            IModelCounter relayCounter = dataController.GetCounter(targetSegment.Guid, typeof(Core.Relay));
            // Here each expander is counted as one relay slot, and all of them are checked at once
            // before anything changes.
            int numberCanAdd = relayCounter.GetCanAddCount2(typeof(Core.Relay), targetSegment.Guid);
            // Example: 3 expanders and 2 free slots throw at once; 2 expanders and 2 slots go on.
            if (strelecExpanders.Count() > numberCanAdd)
            {
                string maxElementCountStr = Localization.LocString.KeyToString("CommonGUIlibrary.Resources1.MaxElementCount");
                var exception = new MaxElementCountExceededException(maxElementCountStr, relayCounter.GetMaxCount(typeof(Core.Relay)));
                exception.CanProceed = true;
                throw exception;
            }

            foreach (var expander in strelecExpanders)
            {
                // The same confirmation as the zone overload, but with the zone-conflict message
                // because the destination is a new group, not an existing one.
                CustomTreeNode currentZone = dataController.GetRelayGroupByNumber(expander.SegmentGuid, expander.StrelecExpander.AlertZoneNumber);
                if (currentZone != null && !ShowMoveForm(Localization.LocString.KeyToString("CommonGUIlibrary.Resources1.StrelecExpanderNode"), expander, 4, currentZone,
                    Localization.LocString.KeyToString("CommonGUIlibrary.Resources1.RelayZonesConfilict")))
                    continue;

                // Unlike the zone overload, the list is not cleared, so relays from all confirmed
                // expanders end up in one list for one new zone.
                relays.AddRange(expander.Nodes.OfType<StrelecRROPAlertRelay>().Select(x => (RelayOutputNode)x));
                var inspector = new TreeInspector(expander);
                while (inspector.GetNext())
                {
                    if (inspector.Current.Info is IAlert)
                    {
                        var relay = (RelayOutputNode)inspector.Current;
                        if (relay.GetRelayInfo().PartitionNumber > 0)
                        {
                            OutputGroupTreeNode parent;
                            // Partitioned alert relays inside the expander are unlinked from their
                            // current group without asking; the expander-level confirmation covers
                            // them.
                            if (FindIsParentSectionAssinged(relay, out parent, relay.Segment))
                            {
                                RemoveNode(relay);
                                parent.LinkedInfo.RemoveChildLink(parent, relay);
                            }
                            relays.Add(relay);
                        }
                    }
                }
            }

            // If the list holds only StrelecRROPAlertRelay items, or nothing, no zone is created
            // and the expanders' zone numbers are left unchanged.
            if (relays.Count(x => !(x is StrelecRROPAlertRelay)) == 0)
                return;

            // Creates an alert zone in the target segment, running the BR3 step on the collected
            // relays first.
            int zoneNumber = ExceptZoneTypeChange(OutputGroupTypeDialog.GroupType.ZoneAlert, targetSegment, relays);
            foreach (var expander in strelecExpanders)
                expander.StrelecExpander.AlertZoneNumber = zoneNumber;
        }

        /// <summary>
        /// Проверить на существование у зоны тушения назаначенной привязки к запускному реле тушения
        /// </summary>
        /// <param name="zoneTreeNode">Зона тушения</param>
        /// <returns>Есть или нет назанченная привязка к запускному реле тушения</returns>
        private bool ExtinguisherAssingnmentByStartRelay(ExtinguisherZoneTreeNode zoneTreeNode)
        {
            // The zone counts as bound to a start relay when the first element linked below it
            // resolves to a StartRelayNode.
            return dataController.GetNode(this, zoneTreeNode.Info.GetRelatedElementsDown().FirstOrDefault()) is StartRelayNode;
        }

        /// <summary>
        /// Посетить элемент. Drag&drop элементов на сегмент.
        /// </summary>
        /// <param name="dragDropStrategy">Стратегия drag&drop</param>
        /// <param name="segment">Сегмент</param>
        public override void Visit(DragDropStrategy dragDropStrategy, SegmentTreeNode segment)
        {
            // Dragged start relays that have no relay group (number 0 or less) are added to the
            // logic before the rest of the drop is handled.
            foreach (var startNode in dragDropStrategy.GetSpecificTypeEnumeration<StartRelayNode>())
            {
                if(startNode.GetRelayInfo().RelayGroup <= 0)
                    ((Relay)startNode.GetRelayInfo()).AddInLogic();
            }

            // Must be set before base.Visit and the delegates below, since BR3 partition handling
            // reads it.
            IsMoreThanOne = dragDropStrategy.DragCount > 1;
            base.Visit(dragDropStrategy, segment);

            // Hands dragged relays to the relay overload of AssigngingSegmentTreeNode, and dragged
            // expanders to the expander overload below. Both calls pass the same StartRelayNode
            // predicate to the strategy.
            dragDropStrategy.ProcessDelegate<RelayOutputNode, SegmentTreeNode>(typeof(RelayOutputNode),
                                                                               AssigngingSegmentTreeNode,
                                                                               x => x is StartRelayNode);
            dragDropStrategy.ProcessDelegate<StreletcExpanderTreeNode, SegmentTreeNode>(typeof(StreletcExpanderTreeNode), AssigngingSegmentTreeNode, x => x is StartRelayNode);
            // Signals an edit on the system tree node after the whole drop, so views refresh once.
            dataController.NodeEdited(this, dataController.GetSystemTreeNode().Guid);
        }

        /// <summary>
        /// Посетить элемент. Drag&drop элементов на группу реле.
        /// </summary>
        /// <param name="dragDropStrategy">Стратегия drag&drop</param>
        /// <param name="groupSection">Группа реле</param>
        public override void Visit(DragDropStrategy dragDropStrategy, RelayGroupTreeNode groupSection)
        {
            // Set before base.Visit so any BR3 handling it triggers sees the correct single or
            // multiple drag mode.
            IsMoreThanOne = dragDropStrategy.DragCount > 1;
            base.Visit(dragDropStrategy, groupSection);
            // Start relays are left out of relay group drops.
            var check = dragDropStrategy.GetSpecificTypeEnumeration<RelayOutputNode>().Where(x => !(x is StartRelayNode));
            IModelCounter relayCounter = dataController.GetCounter(groupSection.SegmentGuid, typeof(Core.Relay));
            // Budget for ungrouped relays only; relays that already belong to a group move without
            // using a slot.
            int numberCanAdd = relayCounter.GetCanAddCount2(typeof(Core.Relay), groupSection.SegmentGuid);
            string maxElementCountStr = Localization.LocString.KeyToString("CommonGUIlibrary.Resources1.MaxElementCount");

            //Нельзя перемещать реле, которые уже существуют, но вышли за границу
            ICollection<RelayOutputNode> relayWithParent, relayWithNoParent;
            // The return value is not needed here; grouped and ungrouped relays are handled in
            // separate loops instead.
            SeparateNodes(check, out relayWithParent, out relayWithNoParent);
            foreach (var targetNode in relayWithParent)
            {
                var relay = targetNode.Info;
                if (relay.IsPosibleViewModeChange(viewMode))
                {
                    // Drops the LON programming before reassigning; AssignRelaysToGroup does the
                    // same again after a successful add.
                    targetNode.GetRelayInfo().DropProgrammedForLonDevice(targetNode);
                    AssignRelaysToGroup(new[] { targetNode }, groupSection, dragDropStrategy.GetTargetEntity());
                }
            }
            // Each ungrouped relay uses a slot even if its view mode check fails. Example: 2 free
            // slots and 3 relays throws on the third, after the first two are handled.
            foreach (var targetNode in relayWithNoParent)
            {
                if (numberCanAdd == 0)
                {
                    var exception = new MaxElementCountExceededException(maxElementCountStr, relayCounter.GetMaxCount(typeof(Core.Relay)));
                    exception.CanProceed = true;
                    throw exception;
                }
                var relay = targetNode.Info;
                if (relay.IsPosibleViewModeChange(viewMode))
                {
                    targetNode.GetRelayInfo().DropProgrammedForLonDevice(targetNode);
                    AssignRelaysToGroup(new[] { targetNode }, groupSection, dragDropStrategy.GetTargetEntity());
                }
                numberCanAdd--;
            }
            dataController.NodeEdited(this, dataController.GetSystemTreeNode().Guid);
        }

        /// <summary>
        /// Посетить элемент. Drag&drop элементов на зону.
        /// </summary>
        /// <param name="dragDropStrategy">Стратегия drag&drop</param>
        /// <param name="zoneGroup">Зона (АЗ или зона тушения)</param>
        public override void Visit(DragDropStrategy dragDropStrategy, AlertZoneTreeNode zoneGroup)
        {
            IsMoreThanOne = dragDropStrategy.DragCount > 1;
            base.Visit(dragDropStrategy, zoneGroup);
            // Start relays are left out here as in the relay group drop.
            var check = dragDropStrategy.GetSpecificTypeEnumeration<RelayOutputNode>().Where(x => !(x is StartRelayNode));
            IModelCounter relayCounter = dataController.GetCounter(zoneGroup.SegmentGuid, typeof(Core.Relay));
            int numberCanAdd = relayCounter.GetCanAddCount2(typeof(Core.Relay), zoneGroup.SegmentGuid);
            string maxElementCountStr = Localization.LocString.KeyToString("CommonGUIlibrary.Resources1.MaxElementCount");

            //Нельзя перемещать реле, которые уже существуют, но вышли за границу.
            //Реле пожаротушения не может быть привязано к зоне АЗ
            ICollection<RelayOutputNode> relayWithParent, relayWithNoParent;
            SeparateNodes(check, out relayWithParent, out relayWithNoParent);
            foreach (var targetNode in relayWithParent)
            {
                // Only alert relays can join an alert zone; other dragged relays are ignored in
                // both loops.
                if (targetNode is AlertTreeNode)
                {
                    // Unlike the relay group drop, LON programming is dropped before the view mode
                    // check, so it is cleared even when the relay is then not moved.
                    targetNode.GetRelayInfo().DropProgrammedForLonDevice(targetNode);
                    var relay = targetNode.Info;
                    if (relay.IsPosibleViewModeChange(viewMode))
                    {
                        AssignRelaysToGroup(new[] { targetNode }, zoneGroup, dragDropStrategy.GetTargetEntity());
                    }
                }
            }
            foreach (var targetNode in relayWithNoParent)
            {
                if (targetNode is AlertTreeNode)
                {
                    if (numberCanAdd == 0)
                    {
                        var exception = new MaxElementCountExceededException(maxElementCountStr, relayCounter.GetMaxCount(typeof(Core.Relay)));
                        exception.CanProceed = true;
                        throw exception;
                    }
                    targetNode.GetRelayInfo().DropProgrammedForLonDevice(targetNode);
                    var relay = targetNode.Info;
                    if (relay.IsPosibleViewModeChange(viewMode))
                    {
                        AssignRelaysToGroup(new[] { targetNode }, zoneGroup, dragDropStrategy.GetTargetEntity());
                    }
                    numberCanAdd--;
                }
            }
            // Expanders are handled after the relays and receive the slots left, so relays and
            // expanders share one budget.
            var strelecExpander = dragDropStrategy.GetSpecificTypeEnumeration<StreletcExpanderTreeNode>();
            AssigngingSegmentTreeNode(strelecExpander, zoneGroup, dragDropStrategy.GetTargetEntity(), numberCanAdd);
            dataController.NodeEdited(this, dataController.GetSystemTreeNode().Guid);
        }

        /// <summary>
        /// Посетить элемент. Drag&drop элементов на зону тушения
        /// </summary>
        /// <param name="dragDropStrategy">Стратегия drag&drop</param>
        /// <param name="zoneGroup">Зона тушения</param>
        public override void Visit(DragDropStrategy dragDropStrategy, ExtinguisherZoneTreeNode zoneGroup)
        {
            // If the zone is already driven by a start relay, dragged start relays are only added
            // to the logic and removed from the drag set. Doing this before base.Visit keeps them
            // out of every later step.
            if (ExtinguisherAssingnmentByStartRelay(zoneGroup))
            {
                foreach (var node in dragDropStrategy.GetObjects().OfType<StartRelayNode>())
                    ((Relay)node.GetRelayInfo()).AddInLogic();
                dragDropStrategy.RemoveIf(
                    x => x is StartRelayNode);
            }
            // Set after start relays are removed, so DragCount reflects what remains to be moved.
            IsMoreThanOne = dragDropStrategy.DragCount > 1;
            base.Visit(dragDropStrategy, zoneGroup);
            // Unlike the other zone drops, start relays are not excluded here; any that were not
            // removed above are processed like other relays.
            var check = dragDropStrategy.GetSpecificTypeEnumeration<RelayOutputNode>();
            IModelCounter relayCounter = dataController.GetCounter(zoneGroup.SegmentGuid, typeof(Core.Relay));
            int numberCanAdd = relayCounter.GetCanAddCount2(typeof(Core.Relay), zoneGroup.SegmentGuid);
            string maxElementCountStr = Localization.LocString.KeyToString("CommonGUIlibrary.Resources1.MaxElementCount");

            //Нельзя перемещать реле, которые уже существуют, но вышли за границу.
            ICollection<RelayOutputNode> relayWithParent, relayWithNoParent;
            SeparateNodes(check, out relayWithParent, out relayWithNoParent);
            foreach (var targetNode in relayWithParent)
            {
                // LON programming is dropped before the view mode check, as in the alert zone
                // drop.
                targetNode.GetRelayInfo().DropProgrammedForLonDevice(targetNode);
                var relay = targetNode.Info;
                if (relay.IsPosibleViewModeChange(viewMode))
                {
                    AssignRelaysToGroup(new[] { targetNode }, zoneGroup, dragDropStrategy.GetTargetEntity());
                }
            }
            // Same rule as the other drops: each ungrouped relay uses one slot, and when none are
            // left the limit exception stops the loop.
            foreach (var targetNode in relayWithNoParent)
            {
                if (numberCanAdd == 0)
                {
                    var exception = new MaxElementCountExceededException(maxElementCountStr, relayCounter.GetMaxCount(typeof(Core.Relay)));
                    exception.CanProceed = true;
                    throw exception;
                }
                targetNode.GetRelayInfo().DropProgrammedForLonDevice(targetNode);
                var relay = targetNode.Info;
                if (relay.IsPosibleViewModeChange(viewMode))
                {
                    AssignRelaysToGroup(new[] { targetNode }, zoneGroup, dragDropStrategy.GetTargetEntity());
                }
                numberCanAdd--;
            }
            dataController.NodeEdited(this, dataController.GetSystemTreeNode().Guid);
        }

        /// <summary>
        /// Разделить реле на уже входящие в группу выходов сегмента (их место в счётчике занято) и ещё не входящие
        /// </summary>
        /// <returns>Число реле, уже входящих в группу: перенос их не занимает новых мест</returns>
        private int SeparateNodes(IEnumerable<RelayOutputNode> relays, out ICollection<RelayOutputNode> relayWithParent, out ICollection<RelayOutputNode> relayWithNoParent)
        {
            // Both lists are always created, so callers can iterate them even when the input is
            // empty.
            relayWithParent = new List<RelayOutputNode>();
            relayWithNoParent = new List<RelayOutputNode>();
            foreach (var relay in relays)
            {
                OutputGroupTreeNode parent;
                // Uses the default search over the relay's own segment, found through the data
                // controller, to decide whether it already has a group.
                if (FindIsParentSectionAssinged(relay, out parent))
                    relayWithParent.Add(relay);
                else
                    relayWithNoParent.Add(relay);
            }
            // Example: 5 relays, 2 already in groups, returns 2; AssigngingSegmentTreeNode adds
            // this to the free slot count.
            return relayWithParent.Count;
        }
    }
}
