using System;
using Localization;

namespace BaseAdapter.Exceptions
{    
    public class FoundAdapterException : BaseAdapterException
    {
        /// <summary>
        /// Gdy wystąpi błąd podczas szukania daptera
        /// </summary>
        /// <param name="adapterName">Nazwa Adaptera</param>        
        public FoundAdapterException(string adapterName)
        {
            // A null adapterName throws inside GetName before the localized text is formatted.
            message = String.Format(LocString.KeyToString("10104"),GetName(adapterName));
        }
    }
}
