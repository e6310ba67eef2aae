/*
 * Builds the extinguisher-zone management items and routes segment events to them. FillData drops
 * item subscriptions, clears the dictionary, walks every segment and its extinguisher zones,
 * copies each zone's text, name, number, guid and segment caption onto its management item, and
 * files it under segment guid and number before resubscribing and raising DataChange. Initial
 * state vectors are then handed to a segment's items by number. Incoming events reach an item
 * through its tree node, and only when that item is registered under the event's segment.
 */
using System;
using System.Linq;
using Core;
using Core.tree;
using DataManager;
using Core.Managment;
using Core.Events;

namespace Engine.Sweepers
{
    public class ExtinguishersSweeper : ManagmentSweeper
    {
        // события Sweeper, что относятся к элементам этого свипера
        public ExtinguishersSweeper()
        {
            Sweeper.Instance.ExtinguisherEvent += Event;
        }

        /// <summary>
        /// Заполнение данными
        /// </summary>
        protected override void FillData()
        {
            UnsubscribeItemEvents();

            dictionary.Clear();

            foreach (CustomTreeNode segment in controller.GetSegments(this, controller.GetSystemTreeNode().Guid))
            {
                foreach (CustomTreeNode zone in controller.GetExtinguisherZones(segment.Guid))
                {
                    BaseManagment item = zone.Info.GetManagmentInterface();
                    item.Caption = zone.Text;
                    item.Description = zone.CustomName;
                    item.Number = zone.Info.Number;
                    item.NodeId = zone.Guid;
                    item.Folder = zone.Segment.Text;
                    // If a segment already holds this number, the zone is skipped, so the first
                    // zone with a given number stays.
                    dictionary.AddManagmentItem(zone.SegmentGuid, item.Number, item);
                }
            }

            SubscribeItemEvents();

            if (DataChange != null)
                DataChange(dictionary, ApplicationManager.Instance.ManagmentInfo);
        }

        /// <summary>
        /// Получение первоначального состояния
        /// </summary>
        protected override void initialStateEvent(Guid segmentGuid, byte[][] stateVectors, InitialStateEventType type)
        {
            // While the model is offline or has no state, initial state is ignored and OnStart is
            // not called.
            if (model.GetState() == DataModelStatus.Offline || model.GetState() == DataModelStatus.Null)
                return;

            if (type != InitialStateEventType.InitialStateReceived)
                return;

            foreach (BaseManagment manag in dictionary.GetSegmentItems(segmentGuid))
            {
                // Item numbers are 1-based: item 3 reads stateVectors[2]. A number of 0 or above
                // the array length throws IndexOutOfRangeException.
                manag.InitialState(stateVectors[manag.Number - 1]);
            }

            // Runs only after every item of the segment has taken its vector.
            OnStart(segmentGuid);
        }

        protected override void initialBreakStateEvent(Guid segmentGuid, byte[][] stateVectors, InitialStateEventType type)
        {
        }

        /// <summary>
        /// Изменение связей для узла дерева
        /// </summary>
        protected override void OnNodeLinksChanged(Guid nodeGuid)
        {
            CustomTreeNode hw = controller.GetNode(this, nodeGuid);

            BaseManagment manag = hw.Info.GetManagmentInterface();
            if (manag == null)
                return;

            // A node with no management interface is left alone. Otherwise its item is disabled on
            // any link change.
            manag.Disable();
        }

        void ProcessEvent(CustomEventDescriptor hweDescriptor)
        {
            var eventType = hweDescriptor.GetEventType();
            // Type 64 has already reached the item through manag.Event in Event. It is only kept
            // from OnItemEvent.
            if (eventType == 64)
                return;

            OnItemEvent(hweDescriptor.GetSegment(), hweDescriptor.GetPartition(), hweDescriptor.GetSensorNumber(), hweDescriptor.GetEventType(), hweDescriptor.IsEventRestored());
        }

        /// <summary>
        /// Обработка события от сегмента
        /// </summary>
        protected override void Event(CustomEventDescriptor hweDescriptor)
        {
            // An explicit cast throws for a descriptor that is not a SegmentEvent, so the null
            // check catches only a null descriptor.
            SegmentEvent data = (SegmentEvent)hweDescriptor;
            if (data == null)
                return;

            CustomTreeNode hw = null;

            switch (data.EventType)
            {
                case 72:
                case 75:
                    CustomTreeNode node = controller.GetNode(this, data.GetSegment(), data.GetSensorNumber());
                    if (node != null)
                    {
                        var eventIndicationState = node.Info as IManagmentItemEvent;
                        if (eventIndicationState != null)
                        {
                            var state = eventIndicationState.GetManagmentItemEvent();
                            if (data.IsEventRestored())
                            {
                                // A restored event clears only the ResetEvent flag, and a new one
                                // sets it. All other flags keep their values.
                                eventIndicationState.SetManagmentItemEvent(state & ~ManagmentItemEvent.ResetEvent);
                            }
                            else
                            {
                                eventIndicationState.SetManagmentItemEvent(state | ManagmentItemEvent.ResetEvent);
                            }
                        }

                        // The item for a 72/75 sensor is found through the node's first upward
                        // related element. Without one, hw stays null and nothing is dispatched.
                        if (node.Info.GetRelatedElementsUp().Any())
                            hw = controller.GetNode(this, node.Info.GetRelatedElementsUp().First());
                    }
                    break;

                case 74:
                case 97:
                    // For 74/97 the partition guid names the item node directly.
                    hw = controller.GetNode(this, data.PartitionGuid);
                    break;
            }

            if (hw != null)
            {
                BaseManagment manag = hw.Info.GetManagmentInterface();
                // Events for items that are not in this segment's dictionary entry are dropped.
                if (manag != null && dictionary.GetSegmentItems(data.GetSegment()).Contains(manag))
                {
                    manag.Event(hweDescriptor);

                    ProcessEvent(hweDescriptor);
                }
            }
        }
    }
}
