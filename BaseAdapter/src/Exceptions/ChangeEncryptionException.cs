/*
 * An exception whose message is always a localized base text, optionally followed by " - " and a
 * detail, which may be a format string filled with the given values.
 */
using System;
using Localization;

namespace BaseAdapter.Exceptions
{
    public class ChangeEncryptionException : BaseAdapterException
    {
        /// <summary>
        /// Initialized before any constructor body runs, so every constructor can use it as the
        /// message prefix.
        /// </summary>
        private string basemsg = LocString.KeyToString("10125");

        public ChangeEncryptionException()      
        {
            message = basemsg;
        }

        public ChangeEncryptionException(String msg)
        {
            message = basemsg + " - " + msg;
        }

        public ChangeEncryptionException(String msg, params object[] values)
        {
            message = basemsg + " - " + string.Format(msg, values);
        }
    }
}
