/*
 * Builds relay and zone statistics for one segment from nodes grouped by tree-node type. It counts
 * relay groups, alert zones and extinguisher zones, resolves the children of each through the data
 * controller, and splits them into alert outputs and relay outputs. The results go into
 * statisticUnit as an outputs unit and a groups unit. When the segment has a counter, a third unit
 * holds how many relays can still be added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telvanor.GUI.Config.Controls.Statist.Elements.SomeRoutins;
using Core;
using Core.tree;
using Localization;

internal sealed class RelayZoneStatistic : SegmentStatisticElement
{
	protected override void AddStatisticUnits(IDictionary<Type, List<CustomTreeNode>> nodes)
	{
		int relayGroupCount = 0;
		int alertZoneCount = 0;
		int extinguisherZoneCount = 0;
		Dictionary<string, int> groups = new Dictionary<string, int>();
		int alertCount = 0;
		int relayCount = 0;
		Dictionary<string, int> outputs = new Dictionary<string, int>();
		if (nodes.ContainsKey(typeof(RelayGroupTreeNode)) || nodes.ContainsKey(typeof(AlertZoneTreeNode)) || nodes.ContainsKey(typeof(ExtinguisherZoneTreeNode))) {
			if (nodes.ContainsKey(typeof(RelayGroupTreeNode))) {
				foreach (RelayGroupTreeNode relayGroup in nodes[typeof(RelayGroupTreeNode)])
				{
					relayGroupCount++;
					foreach (Guid childGuid in relayGroup.GetChildEntities())
					{
						CustomTreeNode node = this.dataController.GetNode(null, childGuid);
						// Only RelayOutputNode children count, and StrelecRROPAlertRelay is
						// excluded; AlertTreeNode children count as alerts and all others as
						// relays. Each container's children are counted separately, so an output
						// listed under two containers is counted twice.
						if (!(node is StrelecRROPAlertRelay) && node is RelayOutputNode) {
							if (node is AlertTreeNode) {
								alertCount++;
							} else {
								relayCount++;
							}
						}
					}
				}
			}
			if (nodes.ContainsKey(typeof(AlertZoneTreeNode))) {
				foreach (AlertZoneTreeNode alertZone in nodes[typeof(AlertZoneTreeNode)])
				{
					alertZoneCount++;
					foreach (Guid childGuid in alertZone.GetChildEntities())
					{
						CustomTreeNode node = this.dataController.GetNode(null, childGuid);
						if (!(node is StrelecRROPAlertRelay) && node is RelayOutputNode) {
							if (node is AlertTreeNode) {
								alertCount++;
							} else {
								relayCount++;
							}
						}
					}
				}
			}
			if (nodes.ContainsKey(typeof(ExtinguisherZoneTreeNode))) {
				foreach (ExtinguisherZoneTreeNode extinguisherZone in nodes[typeof(ExtinguisherZoneTreeNode)])
				{
					extinguisherZoneCount++;
					foreach (Guid childGuid in extinguisherZone.GetChildEntities())
					{
						CustomTreeNode node = this.dataController.GetNode(null, childGuid);
						if (!(node is StrelecRROPAlertRelay) && node is RelayOutputNode) {
							if (node is AlertTreeNode) {
								alertCount++;
							} else {
								relayCount++;
							}
						}
					}
				}
			}
		}
		// Zero counts are left out, but the outputs and groups units are added even when empty;
		// for example, one relay group holding two alerts and one relay gives relay 1 and alert 2.
		if (relayCount > 0) {
			outputs.Add(LocString.KeyToString(StringTable.Get(-625384409)), relayCount);
		}
		if (alertCount > 0) {
			outputs.Add(LocString.KeyToString(StringTable.Get(-625384447)), alertCount);
		}
		this.statisticUnit.items.Add(outputs, new UnitOptions(LocString.KeyToString(StringTable.Get(-625384822)), null));
		if (relayGroupCount > 0) {
			groups.Add(LocString.KeyToString(StringTable.Get(-625384859)), relayGroupCount);
		}
		if (alertZoneCount > 0) {
			groups.Add(LocString.KeyToString(StringTable.Get(-625384896)), alertZoneCount);
		}
		if (extinguisherZoneCount > 0) {
			groups.Add(LocString.KeyToString(StringTable.Get(-625384925)), extinguisherZoneCount);
		}
		this.statisticUnit.items.Add(groups, new UnitOptions(LocString.KeyToString(StringTable.Get(-625384859)), null));
		if (nodes.ContainsKey(typeof(SegmentTreeNode))) {
			CustomTreeNode segment = nodes[typeof(SegmentTreeNode)].FirstOrDefault();
			if (segment != null) {
				IModelCounter counter = this.dataController.GetCounter(segment.Guid, typeof(Relay));
				if (counter != null) {
					Dictionary<string, int> dictionary = new Dictionary<string, int>();
					// The dictionary is added to the unit before it is filled; the can-add count
					// written afterwards still appears because the unit holds the same object. The
					// unit is added with NeedSum turned off.
					this.statisticUnit.items.Add(dictionary, new UnitOptions(LocString.KeyToString(StringTable.Get(-625384930)), null, true)
					{
						NeedSum = false
					});
					int canAddCount = counter.GetCanAddCount2(typeof(Relay), segment.Guid);
					dictionary.Add(LocString.KeyToString(StringTable.Get(-625383965)), canAddCount);
				}
			}
		}
	}
}
