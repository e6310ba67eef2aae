using System;
using System.Collections.Generic;
using System.Linq;
using Core.tree;
using Localization;
using Telvanor.GUI.Config.Controls.Statist.Elements.SomeRoutins;

/// <summary>Статистика вкладки "Разделы": разделы сегмента по типам</summary>
internal sealed class LevelTwoStatistic : SegmentStatisticElement
{
	protected override void AddStatisticUnits(IDictionary<Type, List<CustomTreeNode>> nodes)
	{
		Dictionary<string, int> partitions = new Dictionary<string, int>();
		// Local partitions match with subclasses, but Lon partitions match only by exact type.
		foreach (CustomTreeNode partition in nodes.Where(pair => typeof(LocalPartitionTreeNode).IsAssignableFrom(pair.Key) || pair.Key == typeof(LonPartitionTreeNode)).SelectMany(pair => pair.Value))
		{
			// Falls back to the class name when CustomKey is null. TryGetValue yields 0 for a new
			// key, so the first one stores 1.
			string key = partition.CustomKey ?? partition.GetType().Name;
			int count;
			partitions.TryGetValue(key, out count);
			partitions[key] = count + 1;
		}
		this.statisticUnit.items.Add(partitions, new UnitOptions(LocString.KeyToString("STATISTICS_PARTITIONS"), null));
	}
}
