/*
 * Abstract LonCommunicator layer that re-exposes Name and Number with localized property-grid
 * attributes and adds three hidden control flags. Name keeps base storage; Number and the flags
 * write inherited fields directly, and each flag setter also calls DropProgrammed.
 */
using Core.Attributes;
using Core.Converters;
using Core.DeviceTypes;
using Localization.Attributes;
using System.ComponentModel;
using Localization;

namespace GarmeNex.Plugins.Monitoring.Strelets_monitoring
{
	public abstract class BaseCommunicator : LonCommunicator
	{
		[CategoryLoc("@+BaseRelayID87")]
		[DisplayNameLoc("@+BSheSRelayGroupManagmentID761")]
		[DescriptionLoc("@+Isp2_InfoID763")]
		[PropertyOrder(110)]
		[DynamicReadonlyPropertyFilter("ViewMode", "1")]
		public override string Name
		{
			// Overridden only to attach attributes; storage stays in the base class.
			get { return base.Name; }
			set { base.Name = value; }
		}

		[CategoryLoc("@+BaseRelayID87")]
		[DisplayNameLoc("@+BaseRelayID677")]
		[PropertyOrder(120)]
		[ReadOnly(true)]
		public override int Number
		{
			get { return number; }
			set 
			{
				// A number rejected by CheckDeviceNumber is dropped silently, leaving the previous
				// value and raising no error.
				if (CheckDeviceNumber(value))
				{
					number = value;
				}
			}
		}

		/// <summary>
		/// ”правл¤ть дввер¤ми
		/// </summary>
		[CategoryLoc("@+BR-4_InfoID123")]
		[TypeConverter(typeof(BooleanOnOffTypeConverter))]
		[DescriptionLoc("@+KS_InfoID315")]
		[DisplayNameLoc("@+KS_InfoID561")]
		[Browsable(false)]
		[DynamicPropertyFilter("LocalMode", "1")]
		[DynamicPropertyByViewmode("ViewMode", "1")]
		public bool Control_DV
		{
			get { return control_DV; }
			// DropProgrammed runs on every assignment, even when the value is unchanged;
			// Browsable(false) keeps the flag out of the grid despite its other grid attributes.
			set { control_DV = value; DropProgrammed(); }
		}

		/// <summary>
		/// ”правл¤ть оп. реле
		/// </summary>
		[CategoryLoc("@+BR-4_InfoID123")]
		[TypeConverter(typeof(BooleanOnOffTypeConverter))]
		[DescriptionLoc("@+IntegralBshesCommunicatorID316")]
		[DisplayNameLoc("@+Infos_InfoID564")]
		[Browsable(false)]
		[DynamicPropertyFilter("LocalMode", "1")]
		[DynamicPropertyByViewmode("ViewMode", "1")]
		public bool Control_OP
		{
			get { return control_OP; }
			set { control_OP = value; DropProgrammed(); }
		}

		/// <summary>
		/// ”правл¤ть компаратором
		/// </summary>
		[CategoryLoc("@+BR-4_InfoID123")]
		[TypeConverter(typeof(BooleanOnOffTypeConverter))]
		[DescriptionLoc("@+IntegralBshesCommunicatorID317")]
		[DisplayNameLoc("@+BaseCommunicatorID566")]
		[Browsable(false)]
		[DynamicPropertyFilter("LocalMode", "1")]
		[DynamicPropertyByViewmodeAttribute("ViewMode", "1")]
		public bool Control_RP
		{
			get { return control_RP; }
			set { control_RP = value; DropProgrammed(); }
		}
	}
}
