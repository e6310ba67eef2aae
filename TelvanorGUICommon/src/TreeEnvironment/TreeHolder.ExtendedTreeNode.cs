using System;

namespace Telvanor.GUI.Common.TreeEnvironment {
	public sealed partial class TreeHolder {
		/// <summary>
		/// Место узла в дереве (родитель и узел): ключ сохранённого состояния раскрытия
		/// </summary>
		private sealed partial class ExtendedTreeNode {
			/// <summary>
			/// A node under two parents gives two distinct keys, so each placement keeps its own
			/// expansion state.
			/// </summary>
			public ExtendedTreeNode(Guid parentNodeGuid, Guid nodeGuid) {
				this.parentNodeGuid = parentNodeGuid;
				this.nodeGuid = nodeGuid;
			}

			public Guid ParentNodeGuid {
				get { return parentNodeGuid; }
			}

			public Guid NodeGuid {
				get { return nodeGuid; }
			}
		}
	}
}
