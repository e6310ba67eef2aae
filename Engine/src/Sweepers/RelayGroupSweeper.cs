/*
 * Builds and updates the management items for output (relay) groups, and handles relay events from
 * Sweeper.Instance.RelayEvent. FillData rebuilds the items from the controller's output groups
 * without checking the data model's state. Event chooses the target node in one of two ways. Alarm
 * and init-OK events start from the node numbered by the sensor, set or clear its collate-loop
 * flag, and then climb to its first related element up. Restored-alarm and collate-loop events
 * look the node up by PartitionGuid. The event is delivered only if that node's item is registered
 * under the event's segment.
 */
using System;
using System.Linq;
using Core.tree;
using Core.Events;
using Core.Managment;
using Core.Logger;
using Engine.Utils.TextGenerators;

namespace Engine.Sweepers
{
    public class RelayGroupSweeper : ManagmentSweeper
    {
        // события Sweeper, что относятся к элементам этого свипера
        public RelayGroupSweeper()
        {
            Sweeper.Instance.RelayEvent += Event;
        }

        protected override void FillData()
        {
            // Old items lose their handlers before the dictionary is emptied, and the new ones are
            // subscribed after the loop.
            UnsubscribeItemEvents();
			dictionary.Clear();
		
			foreach ( CustomTreeNode relay in controller.GetOutputGroups() )
			{
				BaseManagment iManagmentItem = relay.Info.GetManagmentInterface();

                iManagmentItem.Caption = relay.Text;
				iManagmentItem.Description = relay.CustomName;
				iManagmentItem.Number = relay.Info.Number;
				iManagmentItem.NodeId = relay.Guid;
				iManagmentItem.Folder = relay.Segment.Text;

				// Keyed by the relay's segment Guid and number, the same number that later picks
				// stateVectors[Number - 1].
				dictionary.AddManagmentItem( relay.SegmentGuid, iManagmentItem.Number, iManagmentItem );
			}
		
			SubscribeItemEvents();
            
            if ( DataChange != null )
            {
				DataChange( dictionary, ApplicationManager.Instance.ManagmentInfo );
			}

        }

        protected override void initialStateEvent(Guid segmentGuid, byte[][] stateVectors, InitialStateEventType type)
        {
            if (model.GetState() == DataManager.DataModelStatus.Restoring || model.GetState() == DataManager.DataModelStatus.UnLink)
                return;

            if (type != InitialStateEventType.RelayGroup)
                return;

            foreach (var mItem in dictionary.GetSegmentItems(segmentGuid))
            {
                // Item Number 2 reads stateVectors[1]; a number beyond the vector count throws.
                mItem.InitialState(stateVectors[mItem.Number - 1]);
            }

            OnStart(segmentGuid);
        }

        /// <summary>
        /// Break states are not handled for relay groups.
        /// </summary>
        protected override void initialBreakStateEvent(Guid segmentGuid, byte[][] stateVectors, InitialStateEventType type)
        {
        }

        /// <summary>
        /// Only the node's own item is disabled: there is no logging and no parent propagation.
        /// </summary>
        protected override void OnNodeLinksChanged(Guid nodeGuid)
        {
            CustomTreeNode node = this.controller.GetNode( this, nodeGuid );

            BaseManagment iManagmentItem = node.Info.GetManagmentInterface();
            if (iManagmentItem == null)
            {
                return;
            }

            iManagmentItem.Disable();
        }
		
		private void RaiseItemEvent(CustomEventDescriptor hweDescriptor)
		{
			// Raw TM_G300_ALARM events are delivered to the item but are not re-raised through
			// OnItemEvent.
			if( hweDescriptor.GetEventType() != ItemEventType.TM_G300_ALARM)
			{
				OnItemEvent(hweDescriptor.GetSegment(), hweDescriptor.GetPartition(),
							hweDescriptor.GetSensorNumber(), hweDescriptor.GetEventType(),
							hweDescriptor.IsEventRestored());
			}
		}

        protected override void Event(CustomEventDescriptor hweDescriptor)
        {
            // The direct cast throws InvalidCastException for a descriptor that is not a
            // SegmentEvent. The null check only covers a null descriptor.
            SegmentEvent activeEvent = (SegmentEvent)hweDescriptor;
            if (activeEvent == null)
            {
                return;
            }

            CustomTreeNode node = null;

            switch (activeEvent.EventType)
            {
                case ItemEventType.TM_LON_EXIOUT_INIT_OK:
                case ItemEventType.TM_G300_ALARM:

                    // The sensor number serves as the node number within the event's segment.
                    CustomTreeNode partitionNode = this.controller.GetNode( this, activeEvent.GetSegment(), activeEvent.GetSensorNumber() );

                    if (partitionNode != null)
                    {
                        IManagmentItemEvent eventCounter = partitionNode.Info as IManagmentItemEvent;
                        if (eventCounter != null )
                        {
                            ManagmentItemEvent masterEvents = eventCounter.GetManagmentItemEvent();
                            // A restore clears the collate-loop bit and any other event sets it.
                            // For example, flags holding that bit plus X become just X on restore.
                            if (activeEvent.IsEventRestored())
                                eventCounter.SetManagmentItemEvent(masterEvents & ~ManagmentItemEvent.TM_LON_EXIOUT_COLLATE_LOOP_INIT);
                            else
                                eventCounter.SetManagmentItemEvent(masterEvents | ManagmentItemEvent.TM_LON_EXIOUT_COLLATE_LOOP_INIT);
                        }

                        var relatedElements = partitionNode.Info.GetRelatedElementsUp();
                        // With no related element above, node stays null and nothing is delivered.
                        if (!relatedElements.Any())
                            break;

                        // Only the first related element up receives the event.
                        node = this.controller.GetNode(this, relatedElements.First());
                    }
                    break;

                case ItemEventType.TM_G300_ALARM_RESTORED:
                case ItemEventType.TM_LON_EXIOUT_COLLATE_LOOP_INIT:
                    node = this.controller.GetNode( this, activeEvent.PartitionGuid );
                    break;
            }

            if (node != null)
            {
                BaseManagment iManagmentItem = node.Info.GetManagmentInterface();
                // The membership check keeps events from reaching items that are not registered
                // under the event's segment.
                if (iManagmentItem != null && dictionary.GetSegmentItems(hweDescriptor.GetSegment()).Contains(iManagmentItem))
                {
                    iManagmentItem.Event(hweDescriptor);
					RaiseItemEvent(hweDescriptor);
                }
            }
		}

    }
}
