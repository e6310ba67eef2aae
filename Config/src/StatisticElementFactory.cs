/*
 * Singleton that maps a statistic type code to a statistic element; each call creates a new
 * instance.
 */
using Telvanor.GUI.Config.Controls.Statist;

internal sealed class StatisticElementFactory
{
	private static readonly StatisticElementFactory m_instance = new StatisticElementFactory();

	public static StatisticElementFactory Instance
	{
		get
		{
			return StatisticElementFactory.m_instance;
		}
	}

	private ICustomStatisticElement CreateStatisticElement(int statisticElementType)
	{
		switch (statisticElementType)
		{
			case 1:
				return new LevelOneStatistic();
			case 2:
				return new LevelTwoStatistic();
			case 3:
				return new LevelThreeStatistic();
			case 4:
				return new RelayZoneStatistic();
			case 5:
				return new UserStatistic();
		}
		// Codes other than 1 to 5 fall back to the base element, whose statistic is an empty title
		// node.
		return new StatisticElementBase();
	}

	public ICustomStatisticElement GetStatisticElement(int statisticElementType)
	{
		return this.CreateStatisticElement(statisticElementType);
	}
}
