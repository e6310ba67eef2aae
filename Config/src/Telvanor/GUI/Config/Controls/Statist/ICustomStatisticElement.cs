/*
 * Lets a caller set license inputs on a statistic element and then ask it for a freshly
 * recalculated title node tree.
 */
using Core.Licenses;

namespace Telvanor.GUI.Config.Controls.Statist
{
	internal interface ICustomStatisticElement
	{
		TitleStatisticNode RecalculateStatistic();
		bool NeedLicenseData { get; set; }
		CurrentLicenseState LicenseState { get; set; }
	}
}
