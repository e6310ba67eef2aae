/*
 * Keeps a map of the segments the viewer knows, each with a shown flag, in step with the data
 * model, and passes changes on to subscribers. The constructor subscribes to data-model reload,
 * node add and before-delete events, and to user change. A reload or a user change rebuilds the
 * map from the current user's segments, all shown, and raises FullUpdate. Segment nodes that are
 * added come in shown and raise AddSegments. Deleted ones leave the map and raise RemoveSegments.
 * The public AddSegment and RemoveSegment only set a flag and raise ChangeSegmentState.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Telvanor.Configuration;
using Core.Common;
using Core.tree;
using DataManager;
using DataManager.Events;


namespace Engine
{
    public class ViewerManager
    {
        public event Action<IDictionary<Guid, bool>> AddSegments;
        public event Action<IDictionary<Guid, bool>> RemoveSegments;
        public event EventHandler<ViewSegmentEventArgs> ChangeSegmentState;
        public event Action<IEnumerable<Guid>> FullUpdate;

        /// <summary>
        /// A key with false is still tracked: GetSegments returns it, while GetShowingSegments does
        /// not.
        /// </summary>
        private readonly Dictionary<Guid, bool> showingSegments;


        public ViewerManager()
        {
            showingSegments = new Dictionary<Guid, bool>();

            // DataModelDataNew serves both a data reload and a user change; each one rebuilds the
            // whole map.
            ApplicationManager.Instance.GetDataModel().DataNew += DataModelDataNew;
            ApplicationManager.Instance.GetDataModel().BeforeNodeDelete += DataModelOnBeforeNodeDelete;
            ApplicationManager.Instance.GetDataModel().NodeAdd += DataModelOnNodeAdd;
            Configuration.Instance.ChangeUser += DataModelDataNew;
        }


        private void OnChangeSegmentState(object sender, Guid guid, bool value)
        {
            if (ChangeSegmentState != null)
            {
                ChangeSegmentState(sender, new ViewSegmentEventArgs(guid, value));
            }
        }

        //Вызываем всех подписчиков <AddSegments> 
        private void OnAddSegments(IDictionary<Guid, bool> segments)
        {
            if (AddSegments != null)
            {
                AddSegments(segments);
            }
        }

        //Вызываем всех подписчиков <RemoveSegments> 
        private void OnRemoveSegments(IDictionary<Guid, bool> segments)
        {
            if (RemoveSegments != null)
            {
                RemoveSegments(segments);
            }
        }

        //Добавляем сегмент с images = true (показывается)
        public void AddSegment(object sender, Guid segmentGuid)
        {
            // An untracked Guid is added here as shown; the event always carries true.
            showingSegments[segmentGuid] = true;
            OnChangeSegmentState(sender, segmentGuid, showingSegments[segmentGuid]);
        }

        //Добавляем сегмент с images = false (не показывается)
        public void RemoveSegment(object sender, Guid segmentGuid)
        {
            // An unknown Guid becomes tracked as hidden rather than removed, and RemoveSegments is
            // not raised.
            showingSegments[segmentGuid] = false;
            OnChangeSegmentState(sender, segmentGuid, showingSegments[segmentGuid]);
        }

        //Удаляем сегмент
        private bool RemoveSegment(Guid guid)
        {
            // Returns true only for a tracked Guid, so the caller reports only segments that
            // really left the map.
            if (showingSegments.ContainsKey(guid))
            {
                showingSegments.Remove(guid);
                return true;
            }
            return false;
        }

        //Обработка события удаления сегмента 
        private void DataModelOnBeforeNodeDelete(object sender, DataNodesDeleteEvent e)
        {
            // Only Guids whose type is exactly SegmentTreeNode are taken. Untracked ones are
            // ignored, and the event fires only if at least one was removed, with every value
            // false.
            IEnumerable<TypedGuid> SegmentGuid = e.Guids
                .Where(n => n.Type == typeof(SegmentTreeNode));

            Dictionary<Guid, bool> deleteItems = new Dictionary<Guid, bool>();
            foreach (TypedGuid t in SegmentGuid)
            {
                if (RemoveSegment(t.Guid))
                {
                    deleteItems.Add(t.Guid, false);
                }
            }
            if (deleteItems.Any())
            {
                OnRemoveSegments(deleteItems);
            }
        }
    


        //Обработка события добавления сегмента 
        private void DataModelOnNodeAdd(object sender, DataNodesAddEvent e)
        {
            Dictionary<Guid, bool> addItems = new Dictionary<Guid, bool>();
            foreach (PairGuids guids in e.Guids)
            {
                // Non-segment nodes resolve to null and are skipped. Segments already tracked keep
                // their flag and are not reported again.
                SegmentTreeNode node = ApplicationManager.Instance.GetDataController().GetNode(this, guids.NodeGuid) as SegmentTreeNode;
                if(node==null)
                {
                    continue;
                }
                if (!showingSegments.ContainsKey(node.Guid))
                {
                    showingSegments.Add(node.Guid, true);
                    addItems.Add(node.Guid, true);
                }
            }
            if (addItems.Any())
            {
                OnAddSegments(addItems);
            }
        }

        private void OnFullUpdate()
        {
            if (FullUpdate != null)
            {
                FullUpdate(GetShowingSegments());
            }
        }



        private void DataModelDataNew(object sender, EventArgs e)
        {
            // Clearing first drops segments no longer assigned to the user, and unresolvable Guids
            // are skipped. No add or remove events fire; subscribers get a single FullUpdate with
            // the shown Guids.
            showingSegments.Clear();
            var dataController = ApplicationManager.Instance.GetDataController();
            List<Guid> segments = dataController.GetSegmentsForUser(this, Configuration.Instance.CurrentUser.GetUserGuid());
            foreach (Guid segment in segments)
            {
                var node = dataController.GetNode(this, segment);
                if (node != null)
                {
                    showingSegments.Add(node.Guid, true);
                }
            }
            OnFullUpdate();
        }



        public IEnumerable<Guid> GetSegments()
        {
            // Both getters return a new list, so callers can iterate it while the map changes.
            return showingSegments.Select(pair => pair.Key).ToList();
        }

        public IEnumerable<Guid> GetShowingSegments()
        {
            return showingSegments.Where(pair => pair.Value).Select(pair => pair.Key).ToList();
        }
    }

    public class ViewSegmentEventArgs : EventArgs
    {
        private readonly Dictionary<Guid, bool> segments;

        /// <summary>
        /// Segments always yields exactly one pair: the Guid and the flag passed in.
        /// </summary>
        public ViewSegmentEventArgs(Guid segmentGuid, bool showing)
        {
            var segmentColection = new Dictionary<Guid, bool> {{segmentGuid, showing}};
            this.segments = segmentColection;
        }

        public IEnumerable<KeyValuePair<Guid, bool>> Segments
        {
            get
            {
                return this.segments;
            }
        }
    }
}
