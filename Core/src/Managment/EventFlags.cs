/*
 * Holds four ManagmentItemEvent masks for one event and flags type: bits to add and bits to remove
 * when the event is new, and bits to add and remove when it is restored.
 * ManagmentUtils.GetConditionByEvent ORs in the add mask of the chosen pair, then clears its
 * remove mask. The property setters are private, so the values are fixed once the object is built.
 */
namespace Core.Managment
{
    public class EventFlags
    {
        /// <summary>
        /// The argument order matches the possibleNewAddEvents, possibleNewRemoveEvents,
        /// possibleRestoreAddEvents and possibleRestoreRemoveEvents attributes as EventCollection
        /// reads them.
        /// </summary>
        public EventFlags(ManagmentItemEvent newAddEvents, ManagmentItemEvent newRemoveEvents,
            ManagmentItemEvent restoreAddEvents, ManagmentItemEvent restoreRemoveEvents)
        {
            this.possibleNewAddEvents = newAddEvents;
            this.possibleNewRemoveEvents = newRemoveEvents;
            this.possibleRestoreAddEvents = restoreAddEvents;
            this.possibleRestoreRemoveEvents = restoreRemoveEvents;
        }

        private ManagmentItemEvent possibleNewAddEvents;
        public ManagmentItemEvent NewAddEvents
        {
            get { return possibleNewAddEvents; }
            private set { possibleNewAddEvents = value; }
        }
        private ManagmentItemEvent possibleNewRemoveEvents;

        public ManagmentItemEvent NewRemoveEvents
        {
            get { return possibleNewRemoveEvents; }
            private set { possibleNewRemoveEvents = value; }
        }
        private ManagmentItemEvent possibleRestoreAddEvents;

        public ManagmentItemEvent RestoreAddEvents
        {
            get { return possibleRestoreAddEvents; }
            private set { possibleRestoreAddEvents = value; }
        }
        private ManagmentItemEvent possibleRestoreRemoveEvents;
        public ManagmentItemEvent RestoreRemoveEvents
        {
            get { return possibleRestoreRemoveEvents; }
            private set { possibleRestoreRemoveEvents = value; }
        }
    }
}
