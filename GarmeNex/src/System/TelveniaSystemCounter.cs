/*
 * Sets the limits for the system's elements: one segment, eight user groups and thirty-two users.
 * A new segment gets the first free segment number, and every other type gets the first free
 * user-group number.
 */
namespace GarmeNex.system
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Windows.Forms;
	using Core;
	using Core.DeviceTypes;
	using Core.Exceptions;
	using Core.tree;
	using Engine;
	using Localization;

	class TelveniaSystemCounter : BaseSystemCounter
	{
		public TelveniaSystemCounter(Type infoType) : base(infoType) { }

		protected override void AddCounters(CustomTreeNode counterOwner)
		{
			counter.Add(new TypedCounter(new Types(new List<Type> { typeof(Segment) }), new Counts(1)));
			counter.Add(new TypedCounter(new Types(new List<Type> { typeof(HWUserGroup) }), new Counts(8)));
			counter.Add(new TypedCounter(new Types(new List<Type> { typeof(HWUser) }), new Counts(32)));
		}

		public override List<Type> GetAddedTypes()
		{
			return new List<Type>();
		}

		public override int GetNewNumber(Type type, Guid parentGuid)
		{
			// сегменту - первый номер, которого нет у сегментов системы (новой конфигурации - первый); остальным - номера групп пользователей
			if (typeof(Segment).IsAssignableFrom(type))
			{
				// Counts upward from SegmentIndex.First past numbers already taken; if First and
				// First+1 are used, First+2 is returned.
				var numbers = ApplicationManager.Instance.GetDataController().GetSegments(this, Guid.Empty).Select(segment => segment.Info.Number).ToList();
				int number = SegmentIndex.First;
				while (numbers.Contains(number))
					number++;
				return number;
			}
			return GetNewUserGroup();
		}

		#region Группы пользователей

		private int GetNewUserGroup()
		{
			// ReSharper disable FunctionComplexityOverflow
			var seg = ApplicationManager.Instance.GetDataController().GetSegments(this, Guid.Empty).First();
			var possibleNumbers = new List<int>();
			for (int i = 1; i <= 8; i++)
			{
				possibleNumbers.Add(i);
			}
			foreach (TreeNode node in seg.Nodes)
			{
				if (node is HWUserGroupTreeNode)
					possibleNumbers.Remove(((HWUserGroupTreeNode)node).Info.Number);
			}
			if (possibleNumbers.Count == 0)
				throw new MaxElementCountExceededException(LocString.KeyToString("@+Группа пользователей"), 8);
			return possibleNumbers[0];
			// ReSharper restore FunctionComplexityOverflow
		}

		#endregion

	}
}
