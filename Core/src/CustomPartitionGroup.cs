/*
 * Describes a partition group with a system-wide number and an optional linked output group (-1
 * for none); derived types can report themselves as extinguishing groups.
 */
using System.ComponentModel;
using Core.Attributes;
using Localization.Attributes;

namespace Core
{
	public class CustomPartitionGroup : BaseLinkedInfo
	{
		/// <summary>
		/// Номер группы разделов в системе
		/// </summary>
		protected int globalNumber;

		/// <summary>
		/// Номер связанной группы выходов (-1 - нет)
		/// </summary>
		protected int linkedOutputGroupNumber;

		public CustomPartitionGroup() : base()
		{
			// Only the output group link gets a -1 default; globalNumber keeps 0.
			linkedOutputGroupNumber = -1;
		}

		[PropertyOrder(120)]
		[CategoryLoc("@+Отладка")]
		[ReadOnly(true)]
		[DisplayNameLoc("@+CustomPartitionGroupID685")]
		public override int Number
		{
			get { return base.Number; }
			set { base.Number = value; }
		}

		[DisplayNameLoc("@+CustomPartitionGroupID369")]
		[CategoryLoc("@+BaseRelayID87")]
		[ReadOnly(true)]
		[PropertyOrder(130)]
		public virtual int GlobalNumber
		{
			get { return globalNumber; }
			set
			{
				// Every assignment, even of the same value, calls DropProgrammedForKSG after
				// storing the number.
				globalNumber = value;
				DropProgrammedForKSG();
			}
		}
		
		[ReadOnly(true)]
		[PropertyOrder(1)]
		[CategoryLoc("@+Отладка")]
		[DisplayNameLoc("@+CustomPartitionGroupID726")]
		public int LinkedOutputGroupNumber
		{
			get { return linkedOutputGroupNumber; }
			set { linkedOutputGroupNumber = value; }
		}

		/// <summary>
		/// False here; overrides decide whether a group extinguishes.
		/// </summary>
		public virtual bool IsExtinguisher()
		{
			return false;
		}
	}
}
