/// <summary>
/// Non-leaf root node; its Text getter returns a fixed string-table entry whatever is set.
/// </summary>
internal sealed class TitleStatisticNode : StatisticNode
{
	public override bool IsLeaf
	{
		get
		{
			return false;
		}
	}

	public override string Text
	{
		get
		{
			return StringTable.Get(-625385294);
		}
		set
		{
			base.Text = value;
		}
	}
}
