using System;
using System.Collections.Generic;
using System.Linq;
using Core.tree;
using Localization;
using Telvanor.GUI.Config.Controls.Statist.Elements.SomeRoutins;

/// <summary>Статистика вкладки "Система": устройства по типам, шлейфы и выходы сегмента</summary>
internal sealed class LevelOneStatistic : SegmentStatisticElement
{
	protected override void AddStatisticUnits(IDictionary<Type, List<CustomTreeNode>> nodes)
	{
		Dictionary<string, int> devices = new Dictionary<string, int>();
		// IsAssignableFrom matches the key type and every subclass, so all device kinds derived
		// from SegmentDevTreeNode are counted.
		foreach (CustomTreeNode device in nodes.Where(pair => typeof(SegmentDevTreeNode).IsAssignableFrom(pair.Key)).SelectMany(pair => pair.Value))
		{
			// Nodes without CustomKey are grouped by runtime class name. Equal keys merge into one
			// row.
			string key = device.CustomKey ?? device.GetType().Name;
			int count;
			// TryGetValue leaves count at 0 for a new key, so the first device stores 1.
			devices.TryGetValue(key, out count);
			devices[key] = count + 1;
		}
		this.statisticUnit.items.Add(devices, new UnitOptions(LocString.KeyToString("STATISTICS_DEVICES"), null));
		Dictionary<string, int> lines = new Dictionary<string, int>();
		int trails = nodes.Where(pair => typeof(CustomTrailTreeNode).IsAssignableFrom(pair.Key)).Sum(pair => pair.Value.Count);
		// Zero rows are skipped, but the lines unit is still added, possibly empty.
		if (trails > 0)
		{
			lines.Add(LocString.KeyToString("STATISTICS_TRAILS"), trails);
		}
		int outputs = nodes.Where(pair => typeof(RelayOutputNode).IsAssignableFrom(pair.Key)).Sum(pair => pair.Value.Count);
		if (outputs > 0)
		{
			lines.Add(LocString.KeyToString("STATISTICS_OUTPUTS"), outputs);
		}
		this.statisticUnit.items.Add(lines, new UnitOptions(LocString.KeyToString("STATISTICS_LINES"), null));
	}
}
