using System;
using Localization;

namespace BaseAdapter.Exceptions
{
    public class AuthAdapterException : BaseAdapterException
    {
        /// <summary>
        /// Gdy wystąpi błąd podczas uwierzytelniania datapter
        /// </summary>
        /// <param name="adapterName">Nazwa Adaptera</param>        
        public AuthAdapterException(string adapterName)
        {
            // The name passes through GetName, so a null adapterName throws before formatting.
            message = String.Format(LocString.KeyToString("10036"),GetName(adapterName));
        }
    }
}
