using Localization;

namespace BaseAdapter.Exceptions
{
    public class UpdateDomainException : BaseAdapterException
    {
        /// <summary>
        /// Gdy wystąpi błąd podczas zmiany domeny na dyspozytora
        /// </summary>
        public UpdateDomainException()
        {
            // Text comes only from localization key 10119; no domain detail is included.
            message = LocString.KeyToString("10119");
        }
    }
}
