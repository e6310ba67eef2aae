/*
 * Event data holding a list of parameter names and a user ID, both read-only to consumers.
 */
#region

using System.Collections.Generic;

#endregion

namespace Telvanor.Configuration
{
    public class ParametersChangeEventArgs : System.EventArgs
    {
        private ICollection<string> _parameters;
        private int _userID;

        public ParametersChangeEventArgs(ICollection<string> parameters, int userID)
        {
            // Copies into a new list, so later edits to the caller's collection don't show here; a
            // null collection throws.
            Parameters = new List<string>(parameters);
            UserID = userID;
        }

        public ICollection<string> Parameters
        {
            get { return _parameters; }
            private set { _parameters = value; }
        }

        public int UserID
        {
            get { return _userID; }
            private set { _userID = value; }
        }
    }
}
