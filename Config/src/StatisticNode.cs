/*
 * Tree node carrying a count string, which is reported as empty while DrawNumber is false.
 */
using Aga.Controls.Tree;

internal class StatisticNode : Node
{
	private string m_count = StringTable.Get(-625383563);

	private bool m_drawNumber = true;

	public string Count
	{
		get
		{
			if (!this.DrawNumber)
			{
				return string.Empty;
			}
			return this.m_count;
		}
		set
		{
			// The setter stores the value even while the count is hidden, so it reappears once
			// DrawNumber is set back to true.
			this.m_count = value;
		}
	}

	public bool DrawNumber
	{
		get
		{
			return this.m_drawNumber;
		}
		set
		{
			this.m_drawNumber = value;
		}
	}
}
