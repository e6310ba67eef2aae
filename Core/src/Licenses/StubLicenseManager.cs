/*
 * Reports the NoKey license state on every call and holds no state.
 */
using Core.tree;

namespace Core.Licenses
{
    public class StubLicenseManager : ILicenseManager
    {
        public CurrentLicenseState GetLicenseState()
        {
            return CurrentLicenseState.NoKey;
        }
    }
}
