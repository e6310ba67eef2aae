using System;
using Localization;

namespace BaseAdapter.Exceptions
{
    public class ReplaceAdapterException : BaseAdapterException
    {        
        /// <summary>
        /// Gdy wystąpi błąd podczas odczytywania adaptera
        /// </summary>
        /// <param name="adapterName">Nazwa Adaptera</param>        
        public ReplaceAdapterException(string adapterName)
        {
            // Name passes through GetName first, so a null adapterName throws during construction.
            message = String.Format(LocString.KeyToString("10070"), GetName(adapterName));
        }
    }
}
