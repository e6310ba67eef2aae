/*
 * Builds and updates the management items for partitions, and receives partition events through
 * Sweeper.Instance.PartitionEvent. FillData, once the model has finished restoring, takes each
 * segment's managed partitions that have at least one related element below them, keys them by
 * segment Guid and item number, and then raises DataChange. Both initial-state handlers act only
 * on Partition-type vectors. Each item receives its own vector, picked by its number.
 */
using System;
using DataManager;
using Core;
using Core.Events;
using Core.Managment;
using Core.Logger;
using Core.tree;
using System.Linq;
using Engine.Utils.TextGenerators;

namespace Engine.Sweepers
{
	public class PartitionSweeper : ManagmentSweeper
	{
	    // события Sweeper, что относятся к элементам этого свипера
	    public PartitionSweeper()
	    {
	        // Every instance adds Event to the singleton's PartitionEvent, so partition
	        // descriptors arrive from construction on.
	        Sweeper.Instance.PartitionEvent += Event;
	    }

        protected override void initialStateEvent(Guid segmentGuid, byte[][] stateVectors, InitialStateEventType type)
        {
            if (model.GetState() == DataManager.DataModelStatus.Restoring || model.GetState() == DataManager.DataModelStatus.UnLink)
                return;

            if (type != InitialStateEventType.Partition)
                return;

            foreach (var mItem in dictionary.GetSegmentItems(segmentGuid))
            {
                // A 1-based number picks the vector: Number 1 reads stateVectors[0].
                mItem.InitialState(stateVectors[mItem.Number - 1]);
            }

            OnStart(segmentGuid);
        }

        protected override void initialBreakStateEvent(Guid segmentGuid, byte[][] stateVectors, InitialStateEventType type)
        {
            if (model.GetState() == DataManager.DataModelStatus.Restoring || model.GetState() == DataManager.DataModelStatus.UnLink)
                return;

            if (type != InitialStateEventType.Partition)
                return;

            // A repeated vector set is dropped before anything changes. A new set replaces
            // currentStateVector.
            if (IsEqualsVectors(stateVectors))
                return;

            currentStateVector = stateVectors;

            foreach (var mItem in dictionary.GetSegmentItems(segmentGuid))
            {
                // Unlike the partition-group sweeper, each item gets only its own vector, here
                // indexed through Info.Number.
                mItem.InitialBreakState(stateVectors[mItem.Info.Number - 1]);
            }

            OnStart(segmentGuid);
        }

        /// <summary>
        /// Link changes leave partition items as they are.
        /// </summary>
        protected override void OnNodeLinksChanged(Guid nodeGuid)
        {
        }

        protected override void FillData()
		{
            if (ApplicationManager.Instance.GetDataModel().GetState() != DataModelStatus.RestoreComplete)
            {
                return;
            }
            UnsubscribeItemEvents();
			dictionary.Clear();
            // The remembered break vectors are cleared together with the items.
            currentStateVector = null;

            // Segments come from the data model here, not from the controller's segment list.
            foreach (SegmentTreeNode segment in model.GetSegments())
            {
                foreach (CustomTreeNode partition in controller.GetManagmentPartitions(segment.Guid))
                {
                    // Null partitions and partitions with nothing related below them get no
                    // management item. Folder is not set for partitions.
                    if (partition != null && partition.Info.GetRelatedElementsDown().Any())
                    {
                        BaseManagment iManagmentItem = partition.Info.GetManagmentInterface();

                        iManagmentItem.Caption = TextDecorator.Run (partition, false) ;
                        iManagmentItem.Description = partition.CustomName;
                        iManagmentItem.Number = partition.Info.Number;
                        iManagmentItem.NodeId = partition.Guid;
                        
                        dictionary.AddManagmentItem(segment.Guid, iManagmentItem.Number, iManagmentItem);
                    }
                }
            }

			SubscribeItemEvents();

			if ( DataChange != null )
			{
				DataChange( dictionary, ApplicationManager.Instance.ManagmentInfo );
			}
		}
	}
}
