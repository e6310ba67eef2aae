/// <summary>
/// Statistic node that always reports itself as a leaf, so RecalcGroup sums its Count.
/// </summary>
internal sealed class LeafStatisticNode : StatisticNode
{
	public override bool IsLeaf
	{
		get
		{
			return true;
		}
	}
}
