/*
 * Base for extinguisher zones: a relay group that also carries an extinguisher partition group
 * number, shown read-only in the debug category.
 */
using System.ComponentModel;
using Core.Attributes;
using Localization.Attributes;

namespace Core
{
	public abstract class CustomExtinguisherZone : CustomRelayGroup
	{
		/// <summary>
		/// Номер группы разделов пожаротушения зоны (-1 - нет)
		/// </summary>
		protected int extinguisherPartitionGroup;

		/// <summary>
		/// Starts with no extinguisher partition group (-1) and fixed type and subtype codes.
		/// </summary>
		protected CustomExtinguisherZone()
		{
			extinguisherPartitionGroup = -1;
			type = 0xff;
			subType = 12;
		}

		/// <summary>
		/// Overridden only to attach its own display attributes; the value is the base one.
		/// </summary>
		[DisplayNameLoc("@+CustomExtinguisherZoneID687")]
		[ReadOnly(true)]
		[PropertyOrder(120)]
		[CategoryLoc("@+BaseRelayID87")]
		public override int Number
		{
			get { return base.Number; }
			set { base.Number = value; }
		}

		[DisplayNameLoc("@+CustomExtinguisherZoneID727")]
		[ReadOnly(true)]
		[PropertyOrder(125)]
		[CategoryLoc("@+Отладка")]
		public int ExtinguisherPartitionGroup
		{
			get { return extinguisherPartitionGroup; }
			set { extinguisherPartitionGroup = value; }
		}
	}
}
