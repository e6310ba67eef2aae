namespace GarmeNex.segment
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Core;
	using Core.DeviceTypes;
	using Core.Exceptions;
	using Core.tree;
	using Engine;
	using Localization;

	/// <summary>
	/// Счётчик сегмента МШС4: один контроллер сегмента (МШС4), станции мониторинга,
	/// 8 групп пользователей и 32 пользователя; новый номер - первый свободный среди соседей
	/// </summary>
	class SegmentSystemCounter : BaseSystemCounter
	{
		private CustomTreeNode owner;

		public SegmentSystemCounter(Type infoType) : base(infoType) { }

		/// <summary>
		/// Per-segment limits: 1 controller, 15 LonCommunicator, 8 user groups and 32 users.
		/// </summary>
		protected override void AddCounters(CustomTreeNode counterOwner)
		{
			owner = counterOwner;
			counter.Add(new TypedCounter(new Types(new List<Type> { typeof(SegmentController) }), new Counts(1)));
			counter.Add(new TypedCounter(new Types(new List<Type> { typeof(LonCommunicator) }), new Counts(15)));
			counter.Add(new TypedCounter(new Types(new List<Type> { typeof(HWUserGroup) }), new Counts(8)));
			counter.Add(new TypedCounter(new Types(new List<Type> { typeof(HWUser) }), new Counts(32)));
		}

		public override List<Type> GetAddedTypes()
		{
			return new List<Type> { typeof(SegmentController), typeof(LonCommunicator) };
		}

		public override int GetNewNumber(Type type, Guid parentGuid)
		{
			CustomTreeNode parent = owner != null && owner.Guid == parentGuid
				? owner
				: ApplicationManager.Instance.GetDataController().GetNode(this, parentGuid);
			// сегмент считается по узлу, который держит его информацию: копия сегмента, в которую читает
			// SegmentConfigReader, берет ее себе (Clone), и контроллер читается в нее рядом с уже имеющимся
			if (parent != null && parent.Info != null && parent.Info.Owner != null)
				parent = parent.Info.Owner;
			// All LonDevice types share one numbering. Other types are numbered only among
			// themselves.
			var kin = parent.Nodes.OfType<CustomTreeNode>()
				.Where(n => n.Info != null && GetNumberingType(n.Info.GetType()) == GetNumberingType(type)).ToList();
			var used = new HashSet<int>(kin.Select(n => n.Info.Number));
			// Once this type's count reaches max, the range is empty and the method throws.
			// Otherwise the range is the sum of all counters with the same numbering.
			int max = GetMaxCount(type);
			// приборы сегмента (контроллер и станции) делят номера его узлов; каждого типа - не больше его счётчика
			int numbers = kin.Count(n => GetMaxCountType(n.Info.GetType()) == GetMaxCountType(type)) < max
				? counter.Where(c => c.T.ListTypes.Any(t => GetNumberingType(t) == GetNumberingType(type))).Sum(c => c.Count.MaxCount)
				: 0;
			// The lowest free number wins: with 1, 2 and 4 taken, the result is 3.
			for (int number = 1; number <= numbers; number++)
			{
				if (!used.Contains(number))
					return number;
			}
			throw new MaxElementCountExceededException(LocString.KeyToString("@+Сегмент"), max);
		}

		private Type GetMaxCountType(Type type)
		{
			// Returns the first listed base type that matches, or null for any other type.
			return new[] { typeof(SegmentController), typeof(LonCommunicator), typeof(HWUserGroup), typeof(HWUser) }
				.FirstOrDefault(t => t.IsAssignableFrom(type));
		}

		private Type GetNumberingType(Type type)
		{
			return typeof(LonDevice).IsAssignableFrom(type) ? typeof(LonDevice) : GetMaxCountType(type);
		}
	}
}
