/*
 * Tracks an item's current condition and last event, and can be serialized as a data contract. The
 * condition changes only in UpdateManagmentItemCondition and Disable. Both raise
 * ChangeManagmentItemCondition with the node id and the old and new conditions, and only when the
 * value actually differs. UpdateManagmentItemCondition takes the new value from the overridable
 * GetManagmentItemConditionByItemEvent. CopyTo sets the condition without raising the event.
 */
using System;

namespace Core.Managment
{
	using System.Drawing;
	using System.Runtime.Serialization;

	using Core.Events;

	[DataContract]
	public class BaseManagmentState : IManagmentItemCondition
	{
		/// <summary>
		/// Serialized even though it is private; data contract deserialization fills it directly
		/// without calling the constructor.
		/// </summary>
		[DataMember]
		private ManagmentItemCondition managmentItemCondition;

		public BaseManagmentState(ManagmentItemCondition managmentItemCondition)
		{
			this.managmentItemCondition = managmentItemCondition;
		}

		[DataMember]
		public Guid NodeId
		{
			get { return nodeId; }
			set { nodeId = value; }
		}

		[DataMember]
		public virtual ManagmentItemEvent ManagmentItemEvent
		{
			get { return managmentItemEvent; }
			set { this.managmentItemEvent = value; }
		}

		public ManagmentItemCondition ManagmentItemCondition
		{
			get { return this.managmentItemCondition; }
		}

		public void CopyTo(BaseManagmentState destination)
		{
			destination.ManagmentItemEvent = this.ManagmentItemEvent;
			// Writes the destination's field directly, so the destination's subscribers are not
			// notified of the copied condition.
			destination.managmentItemCondition = this.ManagmentItemCondition;
		}

		public void UpdateManagmentItemCondition()
		{
			ManagmentItemCondition newManagmentItemCondition = this.GetManagmentItemConditionByItemEvent();
			// An unchanged condition returns early, so subscribers see only real transitions.
			if (this.managmentItemCondition == newManagmentItemCondition)
				return;

			ManagmentItemCondition previousCondition = this.managmentItemCondition;
			this.managmentItemCondition = newManagmentItemCondition;

			this.OnChangeManagmentItemCondition(new ChangeManagmentConditionEventArgs(NodeId, previousCondition, this.managmentItemCondition));
		}

		public void Disable()
		{
			// The event is reset to None even when the item is already disabled; the notification
			// fires only on the first transition to Disable.
			this.ManagmentItemEvent = ManagmentItemEvent.None;
			if (this.managmentItemCondition == ManagmentItemCondition.Disable)
				return;

			ManagmentItemCondition previousCondition = this.managmentItemCondition;
			this.managmentItemCondition = ManagmentItemCondition.Disable;
			this.OnChangeManagmentItemCondition(new ChangeManagmentConditionEventArgs(NodeId, previousCondition, this.managmentItemCondition));
		}

		/// <summary>
		/// Subclasses override this to derive the condition, for example from ManagmentItemEvent.
		/// The base returns the current value, so UpdateManagmentItemCondition does nothing unless
		/// this is overridden.
		/// </summary>
		protected virtual ManagmentItemCondition GetManagmentItemConditionByItemEvent()
		{
			return this.managmentItemCondition;
		}

		public ManagmentItemCondition GetManagmentItemCondition()
		{
			return this.managmentItemCondition;
		}

		public virtual Color GetItemColor()
		{
			return SystemColors.Window;
		}

		public event System.Action<ChangeManagmentConditionEventArgs> ChangeManagmentItemCondition;

		private void OnChangeManagmentItemCondition(ChangeManagmentConditionEventArgs eventArgs)
		{
			if (this.ChangeManagmentItemCondition != null)
				this.ChangeManagmentItemCondition(eventArgs);
		}

		/// <summary>
		/// Clears every handler at once, including those added by other subscribers.
		/// </summary>
		public void Unsubscribe()
		{
			this.ChangeManagmentItemCondition = null;
		}

		/// <summary>
		/// Does nothing in the base class; subclasses can override it to react to a
		/// CustomEventDescriptor.
		/// </summary>
		public virtual void Event(CustomEventDescriptor hwEvent)
		{
		}

		private Guid nodeId;
		private ManagmentItemEvent managmentItemEvent;
	}
}
