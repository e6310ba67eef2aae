/*
 * Reports the current license state: no key, two license-1 states, or license-2 normal work.
 */
namespace Core.Licenses
{
    public enum CurrentLicenseState
    {
        NoKey,
        License1NormalWork,
        License1OutOfLimit,
        License2NormalWork
    }
    public interface ILicenseManager
    {
        CurrentLicenseState GetLicenseState();
    }
}
