/*
 * Builds a title node from one system-wide pass and one pass per segment. Each pass fills the
 * shared statisticUnit and then copies it into a node, and subclasses supply the per-segment
 * counting in AddStatisticUnits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telvanor.GUI.Config.Controls.Statist.Elements.SomeRoutins;
using Core.tree;
using Localization;

internal abstract partial class SegmentStatisticElement : StatisticElementBase
{
	protected readonly ReflectionUnit statisticUnit = new ReflectionUnit();

	protected abstract void AddStatisticUnits(IDictionary<Type, List<CustomTreeNode>> nodes);

	public override TitleStatisticNode RecalculateStatistic()
	{
		TitleStatisticNode statisticNode = base.RecalculateStatistic();
		List<CustomTreeNode> segments = this.dataController.GetSegments(this, Guid.Empty);
		bool hasManySegments = segments.Count > 1;
		// The unit is cleared before each pass so counts from the system pass or an earlier
		// segment don't carry into the next node.
		this.statisticUnit.Clear();
		this.AddUserPasswordStatistics(this.CollectUserGroups(this.dataController.GetSystemTreeNode()));
		this.FillStatisticNode(statisticNode);
		foreach (CustomTreeNode segment in segments)
		{
			this.statisticUnit.Clear();
			this.AddStatisticUnits(this.CollectUserGroups(segment));
			// With more than one segment, each gets its own unnumbered group node, which is kept
			// only if it received children; with one segment, its units go straight onto the title
			// node.
			if (hasManySegments)
			{
				GroupStatisticNode segmentNode = this.CreateGroupNode(string.Format(StringTable.Get(-625383667), LocString.KeyToString(StringTable.Get(-625384193)), segment.Info.Number), true);
				segmentNode.DrawNumber = false;
				this.FillStatisticNode(segmentNode);
				if (segmentNode.Nodes.Any())
				{
					statisticNode.Nodes.Add(segmentNode);
				}
			}
			else
			{
				this.FillStatisticNode(statisticNode);
			}
		}
		if (this.NeedLicenseData)
		{
			this.FillStatisticNode(statisticNode);
		}
		return statisticNode;
	}
}
