/*
 * Abstract communicator base that starts with partition number 1, resolves its event filter from
 * the owning segment's controller, and bounds its two frequency settings, dropping the programmed
 * state whenever either changes.
 */
using Core.Attributes;
using Core.DeviceTypes;
using Core.tree;
using Engine;
using Localization;
using Localization.Attributes;
using System;
using System.Xml.Serialization;
using System.ComponentModel;

namespace GarmeNex.Plugins.Monitoring
{
	public abstract class IntegralBshesCommunicator : Strelets_monitoring.BaseCommunicator
	{
		public IntegralBshesCommunicator()
		{
			partitionNumber = 1;
		}

		new public static string TypeDescription()
		{
			return LocString.KeyToString("@+IntegralCommunicatorID553");
		}

		private EventFilter GetFilter()
		{
			// Each missing link (no owner, no segment, or controller info lacking
			// IEventFilterHolder) ends in CantLoadEventFilterTypeException rather than a null
			// filter.
			if (Owner == null)
				throw new CantLoadEventFilterTypeException();
			if (Owner.Segment != null)
			{
				SegmentControlTreeNode segControlNode = (Owner.Segment.GetSegmentController());
				if (segControlNode.Info is IEventFilterHolder)
				{
					return ((IEventFilterHolder)(segControlNode.Info)).GetEventFilter();
				}
				else
					throw new CantLoadEventFilterTypeException();
			}
			else
				throw new CantLoadEventFilterTypeException();

		}


		[PropertyOrder(100)]
		[CategoryLoc("@+Отладка")]
		[DescriptionLoc("@+IntegralCommunicatorID1134")]
		[DisplayNameLoc("@+IntegralBshesCommunicatorID1133")]
		[XmlIgnore]
		[ReadOnly(true)]
		public string SystemTypes { get; set;}
		

		[Browsable(false)]
		public override byte ControlFreq
		{
			get
			{
				return control_freq;
			}
			set
			{
				byte tmp = value;
				// Caps at 4 and raises the segment frequency field to match, bypassing its setter:
				// setting 9 with the segment value at 2 leaves both at 4.
				if (tmp > 4)
					tmp = 4;
				control_freq = tmp;
				if (segment_control_freq < control_freq)
					segment_control_freq = control_freq;
				DropProgrammed();
			}
		}

		[Browsable(false)]
		public override byte SegmentControlFreq
		{
			get
			{
				return segment_control_freq;
			}
			set
			{
				byte tmp = value;
				// Values above 3 jump to 7 rather than clamping to 3, so 4 becomes 7.
				if (tmp > 3)
					tmp = 7;
				segment_control_freq = tmp;
				DropProgrammed();
			}
		}

		public class CantLoadEventFilterTypeException : Exception
		{
			public CantLoadEventFilterTypeException()
				: base()
			{
			}
		}

	}
}
