using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Core.tree;

internal abstract partial class SegmentStatisticElement
{
	/// <summary>Узел и все его потомки, разложенные по типу узла</summary>
	protected virtual Dictionary<Type, List<CustomTreeNode>> CollectUserGroups(CustomTreeNode node)
	{
		// Keys are the exact runtime type, so a node of a derived type gets its own list and is
		// not counted under its base type.
		Dictionary<Type, List<CustomTreeNode>> dictionary = new Dictionary<Type, List<CustomTreeNode>>();
		this.FillDictionary(node, dictionary);
		return dictionary;
	}

	/// <summary>Статистика уровня системы (вне сегментов); у элементов без такой статистики её нет</summary>
	protected virtual void AddUserPasswordStatistics(IDictionary<Type, List<CustomTreeNode>> nodes)
	{
	}

	protected void FillDictionary(CustomTreeNode node, Dictionary<Type, List<CustomTreeNode>> dictionary)
	{
		List<CustomTreeNode> list;
		// The first node of a type creates its list. Later nodes append in depth-first pre-order,
		// with each parent ahead of its children.
		if (!dictionary.TryGetValue(node.GetType(), out list))
		{
			list = new List<CustomTreeNode>();
			dictionary.Add(node.GetType(), list);
		}
		list.Add(node);
		// Only children that are CustomTreeNode are visited. Any other child, and everything
		// beneath it, is left out.
		foreach (CustomTreeNode child in node.Nodes.OfType<CustomTreeNode>())
		{
			this.FillDictionary(child, dictionary);
		}
	}

	protected GroupStatisticNode CreateGroupNode(string text, bool needColor)
	{
		GroupStatisticNode node = new GroupStatisticNode();
		node.Text = text;
		node.NeedColor = needColor;
		node.FontColor = Color.SteelBlue;
		return node;
	}

	/// <summary>Переносит собранные единицы статистики в узел: группа на единицу, строка на значение</summary>
	protected void FillStatisticNode(StatisticNode parent)
	{
		foreach (KeyValuePair<Dictionary<string, int>, Telvanor.GUI.Config.Controls.Statist.Elements.SomeRoutins.UnitOptions> unit in this.statisticUnit.items)
		{
			// A unit with no rows is dropped unless AlwaysShown is set; in that case the group is
			// shown empty.
			if (unit.Key.Count == 0 && !unit.Value.AlwaysShown)
			{
				continue;
			}
			GroupStatisticNode group = this.CreateGroupNode(unit.Value.GroupTitle, false);
			foreach (KeyValuePair<string, int> item in unit.Key)
			{
				group.Nodes.Add(new LeafStatisticNode { Text = item.Key, Count = item.Value.ToString() });
			}
			if (unit.Value.NeedSum)
			{
				group.RecalcGroup();
			}
			else
			{
				// Without a sum, the group's Count reads as an empty string.
				group.DrawNumber = false;
			}
			parent.Nodes.Add(group);
		}
		// Units are cleared after the transfer, so calling this again before adding new units adds
		// nothing.
		this.statisticUnit.Clear();
	}
}
