using System;
using Localization;

namespace BaseAdapter.Exceptions
{
    public class QueryDomainException : BaseAdapterException
    {        
        /// <summary>
        /// Gdy wystąpi błąd podczas odczytywania adaptera
        /// </summary>
        /// <param name="adapterName">Nazwa Adaptera</param>        
        public QueryDomainException(string adapterName)
        {
            // A null adapterName makes GetName throw instead of building this exception.
            message = String.Format(LocString.KeyToString("10078"), GetName(adapterName));
        }
    }
}
