/*
 * Non-leaf statistic node whose Count can be rebuilt from its leaf children; NeedColor and
 * FontColor are plain stored values.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

internal sealed class GroupStatisticNode : StatisticNode
{
	private bool m_needColor;

	private Color m_fontColor;

	public override bool IsLeaf
	{
		get
		{
			return false;
		}
	}

	public bool NeedColor
	{
		get
		{
			return this.m_needColor;
		}
		set
		{
			this.m_needColor = value;
		}
	}

	public Color FontColor
	{
		get
		{
			return this.m_fontColor;
		}
		set
		{
			this.m_fontColor = value;
		}
	}

	public void RecalcGroup()
	{
		// Only direct LeafStatisticNode children are summed and nested group nodes are skipped;
		// children "3" and "4" give "7", and no leaves give "0".
		IEnumerable<LeafStatisticNode> source = base.Nodes.OfType<LeafStatisticNode>();
		int sum = source.Sum(node => int.Parse(node.Count));
		this.Count = sum.ToString();
	}
}
