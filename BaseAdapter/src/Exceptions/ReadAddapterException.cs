using Localization;

namespace BaseAdapter.Exceptions
{
    public class ReadAddapterException : BaseAdapterException
    {
        /// <summary>
        /// Gdy wystąpi błąd podczas odczytu
        /// </summary>
        public ReadAddapterException()
        {            
            // Text comes only from localization key 10074; no adapter name is included.
            message = LocString.KeyToString("10074");
        }

    }
}
