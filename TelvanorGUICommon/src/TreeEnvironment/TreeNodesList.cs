/*
 * Indexes TreeEntity objects by parent Guid and then by their own Guid, so the same entity Guid
 * can appear under several parents.
 */
using System;
using System.Collections.Generic;

namespace Telvanor.GUI.Common.TreeEnvironment {
	internal class TreeNodesList :
		Dictionary<Guid, Dictionary<Guid, TreeEntity>> {
		public bool ContainsKey(Guid parentGuid, Guid guid) {
			Dictionary<Guid, TreeEntity> currentDictionary;
			// An unknown parent gives false rather than an exception.
			if (TryGetValue(parentGuid, out currentDictionary)) {
				return currentDictionary.ContainsKey(guid);
			}
			return false;
		}

		/// <summary>
		/// Returns a new list, which is empty for an unknown parent.
		/// </summary>
		public IEnumerable<TreeEntity> GetNodes(Guid parentGuid) {
			List<TreeEntity> nodes = new List<TreeEntity>();
			Dictionary<Guid, TreeEntity> currentDictionary;
			if (TryGetValue(parentGuid, out currentDictionary)) {
				foreach (var parent in currentDictionary) {
					nodes.Add(parent.Value);
				}
			}
			return nodes;
		}
	}
}
