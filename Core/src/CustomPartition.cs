/*
 * Describes a partition linked into the tree. It holds its kind, the device partition it maps to
 * (-1 when unlinked) and the firmware version it was configured for. Its kind falls back to empty
 * when its last child is removed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Core.Attributes;
using Localization.Attributes;

namespace Core
{
	[Serializable]
	public class CustomPartition : BaseLinkedInfo
	{
		/// <summary>
		/// Вид раздела: пока в разделе ничего нет, он пустой
		/// </summary>
		protected PartitionTypes partitionType = PartitionTypes.EmptyPartition;

		/// <summary>
		/// Номер раздела устройства, с которым связан раздел (-1 - не связан)
		/// </summary>
		protected int lonPartition = -1;

		[PropertyOrder(120)]
		[ReadOnly(true)]
		[DisplayNameLoc("@+DeviceCustomInfoID721")]
		[CategoryLoc("@+BaseRelayID87")]
		public override int Number
		{
			get { return base.Number; }
			set { base.Number = value; }
		}

		[ReadOnly(true)]
		[DisplayNameLoc("@+DeviceCustomInfoID734")]
		[CategoryLoc("@+Отладка")]
		[DescriptionLoc("@+CustomPartitionID735")]
		public int DeviceNumber
		{
			// Reads through the virtual GetDeviceNumber while the setter writes the field
			// directly, so an override can make the read differ from what was set.
			get { return GetDeviceNumber(); }
			set
			{
				deviceNumber = value;
			}
		}

		protected virtual int GetDeviceNumber()
		{
			return deviceNumber;
		}

		[CategoryLoc("@+Отладка")]
		[ReadOnly(true)]
		[DisplayNameLoc("@+CustomPartitionID1128")]
		[DescriptionLoc("@+CustomPartitionID8")]
		public PartitionTypes PartitionType
		{
			get { return partitionType; }
			set
			{
				partitionType = value;
			}
		}

		/// <summary>
		/// Restores the empty kind the partition started with once no children remain.
		/// </summary>
		protected override void LastChildRemoved()
		{
			partitionType = PartitionTypes.EmptyPartition;
		}

		[DisplayNameLoc("@+StrelecBaseAlertRelayID386")]
		[ReadOnly(true)]
		[CategoryLoc("@+Отладка")]
		public IEnumerable<Guid> PartitionGroups
		{
			// Returns a fresh copy of the related elements above, so later link changes do not
			// show in it and edits to it do not touch the links.
			get { return new List<Guid>(GetRelatedElementsUp()); }
		}

		[CategoryLoc("@+Отладка")]
		[ReadOnly(true)]
		[DisplayNameLoc("@+CustomPartitionID411")]
		public virtual int LonPartition
		{
			get { return lonPartition; }
			set { lonPartition = value; }
		}

		public override int TypeWeight()
		{
			return 1000;
		}

		/// <summary>
		/// Версия прошивки устройства, для которой настроен раздел (задается при создании раздела под устройство)
		/// </summary>
		[CategoryLoc("@+Отладка")]
		[ReadOnly(true)]
		public int ConfigFirmwareVersion { get; set; }
	}
}
