/*
 * Holds one hardware event's id, type, subtype, group, description keys and scheme numbers, along
 * with a flag set for each EventFlagsType. EventCollection builds these from XML and fills the
 * flags through the internal AddFlags. GetEventFlags then returns the set for one flags type, or
 * null when none was loaded.
 */
using System.Collections.Generic;

namespace Core.Managment
{
    public class EventDescription
    {
        /// <summary>
        /// This is the blank description used for unknown ids. schemeRestore stays 0 and no flags
        /// are added.
        /// </summary>
        public EventDescription()
        {
            ID = 0;
            Type = 0;
            SubType = 0;
            scheme = 0;
            group = string.Empty;
            newDescriptionKey = string.Empty;
            restoreDescriptionKey = string.Empty;
        }

        /// <summary>
        /// The restore scheme is passed separately from scheme. EventCollection passes scheme again
        /// when the XML gives no schemeRestore.
        /// </summary>
        public EventDescription(int id, int type, int subType, string group,
            string newDescription, string restoreDescription,
            int scheme, int schemeRestore)
        {
            ID = id;
            this.group = group;
            Type = type;
            SubType = subType;
            newDescriptionKey = newDescription;
            restoreDescriptionKey = restoreDescription;
            this.scheme = scheme;
            this.schemeRestore = schemeRestore;
        }

        public int ID
        {
            get { return id; }
            set { id = value; }
        }

        public int Type
        {
            get { return type; }
            set { type = value; }
        }

        public int SubType
        {
            get { return subType; }
            set { subType = value; }
        }

        public int Scheme
        {
            get { return scheme; }
            set { scheme = value; }
        }

        public int SchemeRestore
        {
            get { return schemeRestore; }
            set { schemeRestore = value; }
        }

        public string Group
        {
            get { return group; }
            set { group = value; }
        }

        /// <summary>
        /// The description keys are set only by the constructors; they have no setters.
        /// </summary>
        public string NewDescriptionKey
        {
            get { return newDescriptionKey; }
        }

        public string RestoreDescriptionKey
        {
            get { return restoreDescriptionKey; }
        }

        private readonly string newDescriptionKey;
        private readonly string restoreDescriptionKey;
        private IDictionary<EventFlagsType, EventFlags> eventFlags = new Dictionary<EventFlagsType, EventFlags>();
        /// <summary>
        /// Keeps the first flags given for a type. A later call with the same type is ignored,
        /// instead of throwing as Dictionary.Add would.
        /// </summary>
        internal void AddFlags(EventFlagsType flagsType, EventFlags flags)
        {
            if (eventFlags.ContainsKey(flagsType))
            {
                return;
            }
            eventFlags.Add(flagsType, flags);
        }
        /// <summary>
        /// Returns null when no flags were loaded for the type. In that case
        /// ManagmentUtils.GetConditionByEvent returns the event unchanged.
        /// </summary>
        public EventFlags GetEventFlags(EventFlagsType flagsType)
        {
            if (eventFlags.ContainsKey(flagsType))
            {
                return eventFlags[flagsType];
            }
            return null;
        }

        private int id;
        private int type;
        private int subType;
        private int scheme;
        private int schemeRestore;
        private string group;
    }
}
