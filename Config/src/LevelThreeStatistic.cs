using System;
using System.Collections.Generic;
using System.Linq;
using Core;
using Core.tree;
using Localization;
using Telvanor.GUI.Config.Controls.Statist.Elements.SomeRoutins;

/// <summary>Статистика вкладки "Группы разделов": группы и связанные с ними разделы</summary>
internal sealed class LevelThreeStatistic : SegmentStatisticElement
{
	protected override void AddStatisticUnits(IDictionary<Type, List<CustomTreeNode>> nodes)
	{
		Dictionary<string, int> groups = new Dictionary<string, int>();
		// Lon groups match with their subclasses, but global groups match only by exact type.
		List<CustomTreeNode> partitionGroups = nodes.Where(pair => typeof(LonPartitionGroupTreeNode).IsAssignableFrom(pair.Key) || pair.Key == typeof(GlobalPartitionGroupTreeNode)).SelectMany(pair => pair.Value).ToList();
		if (partitionGroups.Count > 0)
		{
			groups.Add(LocString.KeyToString("STATISTICS_PARTITION_GROUPS"), partitionGroups.Count);
			// Groups whose Info is not ILinkedInfo add nothing. A partition linked to two groups
			// is counted twice.
			int linked = partitionGroups.Select(group => group.Info as ILinkedInfo).Where(info => info != null).Sum(info => info.GetChildEntities().Count);
			groups.Add(LocString.KeyToString("STATISTICS_LINKED_PARTITIONS"), linked);
		}
		// Added even when there are no groups, with an empty dictionary.
		this.statisticUnit.items.Add(groups, new UnitOptions(LocString.KeyToString("STATISTICS_PARTITION_GROUPS"), null));
	}
}
