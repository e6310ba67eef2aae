/*
 * Builds a table of event descriptions keyed by integer id from an XML document, loaded from an
 * embedded resource the first time the shared instance is requested. LoadFromStream empties the
 * table, then reads each child of a single HardwareEvents element, converting its attributes to
 * numbers and keys and attaching per-flag-type add and remove event sets found under a flags
 * child. GetEvent reads from that table and never returns null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;

namespace Core.Managment
{
    public class EventCollection
    {
        private EventCollection()
        {
            // The resource name is passed exactly as written; if no resource matches,
            // GetManifestResourceStream returns null and LoadFromStream leaves the table empty.
            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(("HardwareEvents.xml")))
            {
                LoadFromStream(stream);
            }
        }

        private readonly Dictionary<int, EventDescription> events = new Dictionary<int, EventDescription>();
        public static EventCollection Instance
        {
            get
            {
                // The instance is created on first access, so the embedded XML is parsed only at
                // that point.
                if (instance == null)
                {
                    instance = new EventCollection();
                }
                return instance;
            }
        }
        public void LoadFromStream(Stream xmlStream)
        {
            // Clearing comes before the null and root checks, so a null stream or a document
            // without exactly one HardwareEvents element leaves the collection empty rather than
            // keeping earlier entries.
            events.Clear();
            if (xmlStream == null)
            {
                return;
            }
            XmlDocument document = new XmlDocument();
            // With no resolver, external references in the document are not fetched while loading.
            document.XmlResolver = null;
            document.Load(xmlStream);
            XmlNodeList eventNodes = document.GetElementsByTagName("HardwareEvents");
            if (eventNodes.Count != 1)
            {
                return;
            }

            XmlNode eventRoot = eventNodes[0];
            foreach (XmlNode node in eventRoot.ChildNodes)
            {
                XmlNode item = node;
                // The id, type, subtype, group, newDescriptionKey, restoreDescriptionKey and
                // scheme attributes are read unconditionally, and the numeric ones go through
                // Convert.ToInt32.
                int id = Convert.ToInt32(item.Attributes["id"].InnerText);
                int type = Convert.ToInt32(item.Attributes["type"].InnerText);
                int subType = Convert.ToInt32(item.Attributes["subtype"].InnerText);
                string group = item.Attributes["group"].InnerText;
                string newDescription = item.Attributes["newDescriptionKey"].InnerText;
                string restoreDescription = item.Attributes["restoreDescriptionKey"].InnerText;
                int scheme = Convert.ToInt32(item.Attributes["scheme"].InnerText);
                // schemeRestore is optional: for example, scheme="3" with no schemeRestore gives
                // restoreScheme 3.
                int restoreScheme = scheme;
                if(item.Attributes["schemeRestore"] != null)
                {
                     restoreScheme = Convert.ToInt32(item.Attributes["schemeRestore"].InnerText);  
                }

                // When ids repeat, the first entry wins and later ones are skipped entirely,
                // including their flags.
                if (!this.events.ContainsKey(id))
                {
                    EventDescription description = new EventDescription(id, type, subType,
                       group, newDescription, restoreDescription, scheme, restoreScheme);

                    XmlNode flagsNode = item["flags"];
                    if (flagsNode != null)
                    {
                        // Each value of EventFlagsType is looked up by its name as a child element
                        // of flags, so child elements whose names match no enum member are
                        // ignored.
                        EventFlagsType[] flagTypes = (EventFlagsType[]) Enum.GetValues(typeof (EventFlagsType));
                        foreach (EventFlagsType flagsType in flagTypes)
                        {
                            XmlNode flagNode = flagsNode[flagsType.ToString()];
                            if (flagNode != null)
                            {
                                // Enum.Parse accepts a member name, a comma-separated list of
                                // names for a combined value, or a number, and throws on an
                                // unknown name.
                                ManagmentItemEvent possibleNewAddEvents = (ManagmentItemEvent)Enum.Parse(typeof(ManagmentItemEvent),
                                    flagNode.Attributes["possibleNewAddEvents"].InnerText);
                                ManagmentItemEvent possibleNewRemoveEvents = (ManagmentItemEvent)Enum.Parse(typeof(ManagmentItemEvent),
                                    flagNode.Attributes["possibleNewRemoveEvents"].InnerText);
                                ManagmentItemEvent possibleRestoreAddEvents = (ManagmentItemEvent)Enum.Parse(typeof(ManagmentItemEvent),
                                    flagNode.Attributes["possibleRestoreAddEvents"].InnerText);
                                ManagmentItemEvent possibleRestoreRemoveEvents = (ManagmentItemEvent)Enum.Parse(typeof(ManagmentItemEvent),
                                    flagNode.Attributes["possibleRestoreRemoveEvents"].InnerText);
                                EventFlags flags = new EventFlags(possibleNewAddEvents, possibleNewRemoveEvents,
                                    possibleRestoreAddEvents, possibleRestoreRemoveEvents);
                                description.AddFlags(flagsType, flags);
                            }
                        }
                    }
                    this.events.Add(id, description);
                }
            }
        }
        private static EventCollection instance;

        public EventDescription GetEvent(int index)
        {
            if (events.ContainsKey(index))
            {
                return events[index];
            }
            // Unknown ids return a new default-constructed description instead of null.
            return new EventDescription();
        }
    }
}
