using System;
using System.Collections.Generic;
using System.Linq;
using Core.tree;
using DataManager.Model;

namespace DataManager
{
    /// <summary>
    /// Реестр узлов модели: по guid, сегменты, NID устройств, глобальные группы разделов.
    /// </summary>
    public partial class DataModel : INodeCollector
    {
        /// <summary>
        /// One node per guid. Registering the same guid again replaces the earlier node.
        /// </summary>
        private readonly Dictionary<Guid, CustomTreeNode> nodes = new Dictionary<Guid, CustomTreeNode>();
        private readonly Dictionary<Guid, SegmentTreeNode> segments = new Dictionary<Guid, SegmentTreeNode>();
        private readonly Dictionary<string, CustomTreeNode> nids = new Dictionary<string, CustomTreeNode>();
        private readonly Dictionary<Guid, GlobalPartitionGroupTreeNode> globalGroups = new Dictionary<Guid, GlobalPartitionGroupTreeNode>();

        /// <summary>Зарегистрировать узел в модели (вызывается посетителем при добавлении).</summary>
        public void AddNode(CustomTreeNode node)
        {
            RegisterNewNode(node.Guid, node);
        }

        /// <summary>Убрать узел из модели (вызывается посетителем при удалении).</summary>
        public void DeleteNode(CustomTreeNode node)
        {
            // Segment and global-group entries are not removed here.
            nodes.Remove(node.Guid);
            // The keys are copied with ToList because a dictionary cannot change while it is
            // enumerated.
            foreach (string nid in nids.Where(pair => pair.Value == node).Select(pair => pair.Key).ToList())
                nids.Remove(nid);
            if (selectedNode == node)
                selectedNode = null;
        }

        public void RegisterNewNode(Guid nodeID, CustomTreeNode node)
        {
            // The indexer overwrites instead of throwing on a duplicate guid.
            nodes[nodeID] = node;
        }

        public bool ContainsKey(Guid nodeId)
        {
            return nodes.ContainsKey(nodeId);
        }

        public CustomTreeNode this[Guid nodeId]
        {
            // Throws KeyNotFoundException for an unknown guid. GetNode returns null instead.
            get { return nodes[nodeId]; }
        }

        /// <summary>
        /// Returns the live dictionary, so callers' changes alter the model.
        /// </summary>
        public Dictionary<Guid, GlobalPartitionGroupTreeNode> GetGlobalGroups()
        {
            return globalGroups;
        }

        public void RegisterSegment(Guid segmentGuid, SegmentTreeNode segmentNode)
        {
            segments[segmentGuid] = segmentNode;
        }

        public void UnregisterSegment(Guid segmentGuid)
        {
            segments.Remove(segmentGuid);
        }

        public bool SegmentExists(Guid segmentGuid)
        {
            return segments.ContainsKey(segmentGuid);
        }

        public SegmentTreeNode GetSegmentNode(Guid segmentGuid)
        {
            SegmentTreeNode segment;
            return segments.TryGetValue(segmentGuid, out segment) ? segment : null;
        }

        public bool NIDExists(string nid)
        {
            // A null nid gives false instead of an exception.
            return nid != null && nids.ContainsKey(nid);
        }

        public void NIDRegister(string nid, CustomTreeNode node)
        {
            // Overwrites an existing nid. AddNid checks first.
            nids[nid] = node;
        }

        public void NIDUnregister(string nid)
        {
            nids.Remove(nid);
        }
    }
}
