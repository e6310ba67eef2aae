/*
 * Gives event parsers a shared way to pick the localization key for an event, and leaves the
 * partition text, the path text and the partition Guid to subclasses.
 */
using System;
using Core.Managment;
using Core.tree;
using Localization;

namespace Core.Events
{
    public abstract class BaseEventParser : IEventParser
    {
        #region IEventParser Members

        public virtual string GetEventDescriptionKey( CustomEventDescriptor desc )
        {
            SegmentEvent hws;
            string eventMessage = "UnknownEvent";
            // Anything other than a SegmentEvent, or an event type missing from EventCollection,
            // yields the UnknownEvent key.
            if (( hws = (desc as SegmentEvent) ) == null)
            {
                return eventMessage;
            }
            var evD = EventCollection.Instance.GetEvent(hws.EventType);
            if (evD == null)
            {
                return eventMessage;
            }
            eventMessage = hws.NewEvent ? evD.NewDescriptionKey : evD.RestoreDescriptionKey;
            // A restored event whose type has no restore key falls back to a common restore key;
            // an event that is not restored and has an empty key returns that empty value.
            if (hws.IsEventRestored() && string.IsNullOrEmpty(eventMessage))
            {
                eventMessage = "CommonRestoreInformationEvent";
            }
            return eventMessage;
        }

        public abstract string GetPartitionDescription(CustomEventDescriptor desc, CustomTreeNode node, CustomTreeNode sensorNode);

        public abstract string GetPathDescription( CustomEventDescriptor desc, CustomTreeNode node, CustomTreeNode sensorNode, HWUserTreeNode userNode );

        public abstract Guid GetPartitionGuid( CustomEventDescriptor desc, CustomTreeNode node, CustomTreeNode sensorNode );

        #endregion
    }
}
