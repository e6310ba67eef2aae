/*
 * Carries the data for a condition change raised by BaseManagmentState: the node's Guid and the
 * previous and new conditions. The setters are private, so values are fixed by the constructor.
 */
using System;

namespace Core.Managment
{
	public class ChangeManagmentConditionEventArgs : EventArgs
	{
		public ChangeManagmentConditionEventArgs(Guid guid, ManagmentItemCondition previousCondition, ManagmentItemCondition newCondition)
		{
			this.Guid = guid;
			this.PreviousCondition = previousCondition;
			this.NewCondition = newCondition;
		}

		/// <summary>
		/// Holds the NodeId of the state object that raised the change.
		/// </summary>
		public Guid Guid
		{
			get { return this.guid; }
			private set { this.guid = value; }
		}

		public ManagmentItemCondition PreviousCondition
		{
			get { return this.previousCondition; }
			private set { this.previousCondition = value; }
		}

		public ManagmentItemCondition NewCondition
		{
			get { return this.newCondition; }
			private set { this.newCondition = value; }
		}

        private Guid guid;
        private ManagmentItemCondition previousCondition;
        private ManagmentItemCondition newCondition;
	}
}
