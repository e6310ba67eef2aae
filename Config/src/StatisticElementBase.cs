/*
 * Default statistic element: it takes the data model and data controller from ApplicationManager
 * when constructed, exposes license flags for subclasses, and returns an empty title node.
 */
using Telvanor.GUI.Config.Controls.Statist;
using Core.Licenses;
using DataManager;
using Engine;

internal class StatisticElementBase : ICustomStatisticElement
{
	protected readonly IDataModel dataModel = ApplicationManager.Instance.GetDataModel();

	protected readonly DataController dataController = ApplicationManager.Instance.GetDataController();

	private bool m_needLicenseData;

	private CurrentLicenseState m_licenseState;

	public bool NeedLicenseData
	{
		get
		{
			return m_needLicenseData;
		}
		set
		{
			m_needLicenseData = value;
		}
	}

	public CurrentLicenseState LicenseState
	{
		get
		{
			return m_licenseState;
		}
		set
		{
			m_licenseState = value;
		}
	}

	/// <summary>
	/// Subclasses call this first to get the title node they then fill.
	/// </summary>
	public virtual TitleStatisticNode RecalculateStatistic()
	{
		return new TitleStatisticNode();
	}
}
