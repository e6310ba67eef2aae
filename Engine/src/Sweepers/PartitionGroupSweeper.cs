/*
 * Builds and updates the management items for partition groups, and routes partition-group events
 * to them. FillData runs only after the data model reports RestoreComplete. It collects each
 * segment's indicated partition groups under that segment's Guid and the global partition groups
 * under pg.SystemGuid, then re-subscribes item events and raises DataChange. The initial-state
 * handlers feed state vectors to one segment's items, reset the items stored under the system tree
 * node's Guid with null, and then call OnStart. Hardware events, link changes and segment
 * finalization also reach the global partition groups found above each affected group through
 * GetRelatedElementsUp.
 */
using System;
using System.Collections.Generic;
using Core.tree;
using Core.Managment;
using Core.Logger;
using DataManager;
using Engine.Utils.TextGenerators;
using Core.Events;

namespace Engine.Sweepers
{
	public class PartitionGroupSweeper : ManagmentSweeper
	{
	    // события Sweeper, что относятся к элементам этого свипера
	    public PartitionGroupSweeper()
	    {
	        // Attaching to the singleton's PartitionGroupEvent in the constructor means Event
	        // receives descriptors from the moment the sweeper exists.
	        Sweeper.Instance.PartitionGroupEvent += Event;
	    }

		protected override void FillData()
		{
            // Returning before Clear keeps the previously built dictionary in use while the model
            // is still restoring.
            if (ApplicationManager.Instance.GetDataModel().GetState() != DataModelStatus.RestoreComplete)
            {
                return;
            }
            // Handlers are detached before the items are discarded, and SubscribeItemEvents near
            // the end attaches them to the rebuilt set.
            UnsubscribeItemEvents();
            dictionary.Clear();

            foreach( CustomTreeNode segment in controller.GetSegments( this, controller.GetSystemTreeNode().Guid ) )
			{
                foreach (CustomTreeNode pg in controller.GetIndicatedPartitionGroupsBySegment(segment.Guid))
				{
					BaseManagment iManagmentItem = pg.Info.GetManagmentInterface();

					iManagmentItem.Caption = TextDecorator.Run(pg, false);
					iManagmentItem.Description = pg.CustomName;
					iManagmentItem.Number = pg.Info.Number;
					iManagmentItem.NodeId = pg.Guid;
					iManagmentItem.Folder = pg.Segment.Text;

					// The item number is also the position in the state vectors: the state
					// handlers read stateVectors[Number - 1].
					dictionary.AddManagmentItem( pg.SegmentGuid, iManagmentItem.Number, iManagmentItem );
				}
			}

            // Global groups get no Folder and are keyed by pg.SystemGuid rather than a segment
            // Guid.
            foreach (Guid pgGuid in controller.GetGlobalPartiotionGroups())
            {
                CustomTreeNode pg = controller.GetNode(this, pgGuid);

                BaseManagment iManagmentItem = pg.Info.GetManagmentInterface();

                iManagmentItem.Caption = TextDecorator.Run(pg, false);
                iManagmentItem.Description = pg.CustomName;
                iManagmentItem.Number = pg.Info.Number;
                iManagmentItem.NodeId = pg.Guid;

                dictionary.AddManagmentItem(pg.SystemGuid, iManagmentItem.Number, iManagmentItem);
            }

			SubscribeItemEvents();

			// The event is raised only when it has handlers, and it passes the whole dictionary
			// together with ApplicationManager's ManagmentInfo.
			if ( DataChange != null )
			{
				DataChange( dictionary, ApplicationManager.Instance.ManagmentInfo );
			}
		}

        protected override void initialStateEvent(Guid segmentGuid, byte[][] stateVectors, InitialStateEventType type)
        {
            if (model.GetState() == DataManager.DataModelStatus.Restoring || model.GetState() == DataManager.DataModelStatus.UnLink)
                return;

            if (type != InitialStateEventType.PartitionGroup)
                return;

            foreach (var mItem in dictionary.GetSegmentItems(segmentGuid))
            {
                // Numbers are treated as 1-based: an item with Number 3 reads stateVectors[2]. A
                // number of 0, or one above the vector count, throws IndexOutOfRangeException.
                mItem.InitialState(stateVectors[mItem.Number - 1]);
            }

            // Items stored under the system node are reset with a null vector each time any
            // segment delivers its initial state.
            foreach (var mItem in dictionary.GetSegmentItems(controller.GetSystemTreeNode().Guid))
            {
                mItem.InitialState(null);
            }

            OnStart(segmentGuid);
        }

        protected override void initialBreakStateEvent(Guid segmentGuid, byte[][] stateVectors, InitialStateEventType type)
        {
            if (model.GetState() == DataManager.DataModelStatus.Restoring || model.GetState() == DataManager.DataModelStatus.UnLink)
                return;

            // Break handling in this sweeper is triggered by Partition-type vectors, not
            // PartitionGroup ones.
            if (type != InitialStateEventType.Partition)
                return;

            // An identical set of vectors is ignored; otherwise the set is remembered in
            // currentStateVector for later comparisons.
            if (IsEqualsVectors(stateVectors))
                return;

            currentStateVector = stateVectors;

            // One new session ID is shared by every item of this segment in this pass, and each
            // item receives the whole vector array rather than a single vector.
            Guid sessionID = Guid.NewGuid();

            foreach (var mItem in dictionary.GetSegmentItems(segmentGuid))
            {
                mItem.SessionID = sessionID;
                mItem.InitialBreakState(stateVectors);
            }

            foreach (var mItem in dictionary.GetSegmentItems(controller.GetSystemTreeNode().Guid))
            {
                mItem.InitialState(null);
            }

            OnStart(segmentGuid);
        }

        protected override void OnNodeLinksChanged(Guid nodeGuid)
        {
            ApplicationManager.Instance.GetLogger().Info( TextContainer._710_OnNodeLinksChanged_, nodeGuid.ToString() );

            // Without a management interface the node is left untouched, and the second log line
            // and the parent handling are skipped.
            CustomTreeNode node = this.controller.GetNode( this, nodeGuid );

            BaseManagment iManagmentItem = node.Info.GetManagmentInterface();
            if (iManagmentItem == null)
            {
                return;
            }

            iManagmentItem.Disable();

            ApplicationManager.Instance.GetLogger().Info( TextContainer._710_OnNodeLinksChanged_All_, nodeGuid.ToString() );

            // Only related nodes that are GlobalPartitionGroupTreeNode are disabled; other kinds
            // of parents are passed over.
            foreach (Guid parentNodeGiud in node.Info.GetRelatedElementsUp())
            {
                GlobalPartitionGroupTreeNode parentNode = this.controller.GetNode(this, parentNodeGiud) as GlobalPartitionGroupTreeNode;
                if (parentNode != null)
                {
                    parentNode.Info.GetManagmentInterface().Disable();

                    ApplicationManager.Instance.GetLogger().Info( TextContainer._710_OnNodeLinksChanged_All_, parentNode.Guid.ToString() );
                }
            }
        }

        protected override void Event(CustomEventDescriptor hweDescriptor)
        {
            // Groups are matched by the descriptor's segment and partition number, so one event
            // can reach several groups.
            List<LonPartitionGroupTreeNode> list = controller.GetPartitionGroupsByPartitionNumber(hweDescriptor.GetSegment(), hweDescriptor.GetPartition());
            
            // The distinct list means a global group above several matching groups gets the event
            // once. For example, groups A and B both under G give G.Event a single call.
            List<CustomTreeNode> parentNodes = new List<CustomTreeNode>();

            foreach (LonPartitionGroupTreeNode pg in list)
            {
                pg.Info.GetManagmentInterface().Event(hweDescriptor);

                foreach (Guid nodeGuid in pg.Info.GetRelatedElementsUp())
                {
                    GlobalPartitionGroupTreeNode gpg = this.controller.GetNode(this, nodeGuid) as GlobalPartitionGroupTreeNode;
                    if (gpg != null && !parentNodes.Contains( gpg ) )
                    {
                        parentNodes.Add( gpg );
                    }
                }
            }

            foreach (CustomTreeNode gpg in parentNodes)
            {
                gpg.Info.GetManagmentInterface().Event(hweDescriptor);
            }

            // OnItemEvent is raised once per descriptor, even when no group matched.
            OnItemEvent(hweDescriptor.GetSegment(), hweDescriptor.GetPartition(),
                        hweDescriptor.GetSensorNumber(), hweDescriptor.GetEventType(),
                        hweDescriptor.IsEventRestored());
		}

        /// <summary>
        /// Each item of the segment is disabled along with its global parents. A parent shared by
        /// two items is disabled and logged twice. OnStop runs last.
        /// </summary>
        protected override void finalizeStateEvent(Guid segmentGuid)
        {
            foreach (var mItem in dictionary.GetSegmentItems(segmentGuid))
            {
                mItem.Disable();

                ApplicationManager.Instance.GetLogger().Info( TextContainer._708_finalizeStateEvent, mItem.Info.OwnerGUID.ToString() );

                foreach( Guid parentNodeGuid in mItem.Info.GetRelatedElementsUp() )
                {
                    GlobalPartitionGroupTreeNode parentNode = this.controller.GetNode(this, parentNodeGuid) as GlobalPartitionGroupTreeNode;
                    if (parentNode != null)
                    {
                        parentNode.Info.GetManagmentInterface().Disable();

                        ApplicationManager.Instance.GetLogger().Info(TextContainer._708_finalizeStateEvent, parentNode.Guid.ToString());
                    }
                }
            }

            OnStop(segmentGuid);
        }
	}
}
