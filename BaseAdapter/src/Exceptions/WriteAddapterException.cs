using Localization;

namespace BaseAdapter.Exceptions
{
    public class WriteAddapterException : BaseAdapterException
    {
        /// <summary>
        /// Gdy wystąpi błąd podczas wysyłania
        /// </summary>
        public WriteAddapterException()
        {            
            // Text comes only from localization key 10026; no adapter name is included.
            message = LocString.KeyToString("10026");
        }
    }
}
