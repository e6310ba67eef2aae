/*
 * Keeps a TreeViewAdv's expanded and selected nodes across bulk model changes. BeginUpdate and
 * EndUpdate nest through a counter. The outermost BeginUpdate records each TreeEntity node's
 * expansion under its parent-and-own Guid pair, records its selection by Guid, and detaches the
 * model. The matching outermost EndUpdate reattaches the model and reapplies the recorded states
 * to the rebuilt nodes, so every BeginUpdate needs a matching EndUpdate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Aga.Controls.Tree;

namespace Telvanor.GUI.Common.TreeEnvironment {
	public sealed partial class TreeHolder : ITreeHolder {
		#region declaration
		private sealed partial class ExtendedTreeNode {
				private Guid parentNodeGuid;
				private Guid nodeGuid;

				/// <summary>
				/// The hash is built from the same two Guids that Equals compares, so equal keys
				/// hash alike.
				/// </summary>
				public override int GetHashCode() {
					return String.Format("{0}_{1}", ParentNodeGuid, NodeGuid).GetHashCode();
				}

				public override bool Equals(object obj) {
					if (base.Equals(obj)) {
						return true;
					}
					if (!(obj is ExtendedTreeNode)) {
						return false;
					}
					ExtendedTreeNode other = (ExtendedTreeNode)obj;
					return other.NodeGuid == NodeGuid && other.ParentNodeGuid == ParentNodeGuid;
				}

			}

		#endregion

		#region  Поля и свойства
		private readonly TreeViewAdv treeView;
		private ITreeModel model;

		private int updateCount;

		private readonly List<Guid> selectedNodes = new List<Guid>();
		private readonly Dictionary<ExtendedTreeNode, bool> expandedNodes = new Dictionary<ExtendedTreeNode, bool>();
		#endregion

		#region Конструктор
		public TreeHolder(TreeViewAdv tree) {
			treeView = tree;
		}
		#endregion

		/// <summary>
		/// Only the first occurrence of a Guid pair is recorded, so a duplicate node's expansion
		/// and selection are ignored.
		/// </summary>
		private void SaveStates() {
			expandedNodes.Clear();
			selectedNodes.Clear();

			foreach (TreeNodeAdv node in treeView.AllNodes) {
				TreeEntity item = node.Tag as TreeEntity;
				if (item == null) continue;
				ExtendedTreeNode eId = new ExtendedTreeNode(item.ParentGuid, item.Guid);
				if (!expandedNodes.ContainsKey(eId)) {
					expandedNodes.Add(eId, node.IsExpanded);
					if (node.IsSelected) {
						selectedNodes.Add(item.Guid);
					}
				}
			}
		}
		private void RestoreStates() {
			foreach (TreeNodeAdv node in treeView.AllNodes) {
				TreeEntity item = node.Tag as TreeEntity;
				if (item == null) continue;
				var eId = new ExtendedTreeNode(item.ParentGuid, item.Guid);
				// Nodes with no recorded pair, such as newly added ones, open expanded.
				node.IsExpanded = (!expandedNodes.ContainsKey(eId)) || (expandedNodes[eId]);
				if (selectedNodes.Contains(item.Guid)) {
					node.IsSelected = true;
					// Every matching node is selected, and SelectedNode ends on the last one
					// found.
					treeView.SelectedNode = node;
				}
			}
			expandedNodes.Clear();
			selectedNodes.Clear();
		}

		#region ITreeHolder Members
		public void BeginUpdate() {
			if (updateCount == 0) {
				SaveStates();
				// The model is held here while detached so that EndUpdate can put back the same
				// one.
				model = treeView.Model;
				treeView.Model = null;
			}
			updateCount++;
		}

		/// <summary>
		/// Only the call that brings the count back to zero restores the model and the states.
		/// </summary>
		public void EndUpdate() {
			updateCount--;
			if (updateCount == 0) {
				treeView.Model = model;
				RestoreStates();
			}
		}
		#endregion
	}
}
