using System;
using Localization;

namespace BaseAdapter.Exceptions
{
    public class OpenAdapterException : BaseAdapterException
    {        
        /// <summary>
        /// Gdy wystąpi błąd podczas otwierania datapter
        /// </summary>
        /// <param name="adapterName">Nazwa Adaptera</param>        
        public OpenAdapterException(string adapterName)
        {
            // Dynamic interface names appear shortened, e.g. "DynamicInterfaceID@7" as "RF7".
            message =String.Format(LocString.KeyToString("10096"),GetName(adapterName));
        }
    }
}
