// Stand-in for Crad.Windows.Forms.Actions (ActionCollection), written for Telvanor from its callers:
// the actions of an ActionList (Add, AddRange, Remove ...).
using System.Collections.ObjectModel;

namespace Crad.Windows.Forms.Actions
{
    public class ActionCollection : Collection<Action>
    {
        private readonly ActionList owner;

        internal ActionCollection(ActionList owner)
        {
            this.owner = owner;
        }

        public void AddRange(Action[] actions)
        {
            foreach (Action action in actions)
                Add(action);
        }

        protected override void InsertItem(int index, Action item)
        {
            base.InsertItem(index, item);
            owner.Attach(item);
        }

        protected override void SetItem(int index, Action item)
        {
            owner.Detach(this[index]);
            base.SetItem(index, item);
            owner.Attach(item);
        }

        protected override void RemoveItem(int index)
        {
            Action old = this[index];
            base.RemoveItem(index);
            owner.Detach(old);
        }

        protected override void ClearItems()
        {
            var old = new Action[Count];
            CopyTo(old, 0);
            base.ClearItems();
            foreach (Action action in old)
                owner.Detach(action);
        }
    }
}
