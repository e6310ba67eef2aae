/*
 * Describes an expander that joins group logic when its alert zone number is above zero. When its
 * number is 0, it takes its partition from the parent device.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Core.Attributes;
using Core.DeviceTypes;
using Core.tree;
using Localization.Attributes;

namespace Core
{
	public class CustomStrelecExpander : BaseStreletcInfo, ILogicGroupContainer
	{
		[CategoryLoc("@+Отладка")]
		public int AlertZoneNumber
		{
			get { return alertZoneNumber; }
			set { alertZoneNumber = value; }
		}

		[Browsable(false)]
		public bool isAlertExpander
		{
			get { return getAlertsForAlertExpander().Any(); }
		}

		public IEnumerable<CustomTreeNode> getAlertsForAlertExpander()
		{
			var childs = new List<CustomTreeNode>();
			// Collects IAlert nodes among the owner's direct children, plus IAlert grandchildren
			// under children that have their own relays.
			foreach (CustomTreeNode ctn in owner.Nodes.OfType<CustomTreeNode>())
			{
				int addr;
				if (ctn.Info.HasOwnRelays(out addr))
					childs.AddRange(ctn.Nodes.OfType<CustomTreeNode>().Where(ctn2 => ctn2.Info is IAlert));
				if (ctn.Info is IAlert)
					childs.Add(ctn);
			}

			return childs;
		}

		public virtual bool IsInGroupLogic()
		{
			return alertZoneNumber > 0;
		}

		public int GetGroupContainerNumber()
		{
			return alertZoneNumber;
		}

		public bool occupiesAddress()
		{
			return false;
		}

		public override int PartitionNumber
		{
			get
			{
				// Takes the parent device's partition and caches it. Returns -1 without caching
				// when there is no owner or the parent holds no DeviceCustomInfo.
				if (number == 0)		// Только для неадресного расширителя
				{
					int partition = -1;
					if (Owner == null)
						return partition;

					var parentNode = Owner.ParentNode;
					var parentInfo = parentNode.Info as DeviceCustomInfo;
					if (parentInfo == null)
						return partition;

					partition = parentInfo.PartitionNumber;
					partitionNumber = partition;
				}

				return partitionNumber;
			}
			set { partitionNumber = value; }
		}

		[Browsable(false)]
		public bool EnablerRemoveMenu
		{
			// The removal menu is enabled exactly when the expander is in group logic.
			get { return IsInGroupLogic(); }
		}
	}
}
