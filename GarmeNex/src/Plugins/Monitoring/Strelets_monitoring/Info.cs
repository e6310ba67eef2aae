/*
 * Device description for a monitoring communicator that keeps the behaviour of
 * IntegralBshesCommunicator and only fixes its type codes, localized name, hidden address property
 * and required firmware version.
 */
namespace GarmeNex.Plugins.Monitoring.Strelets_monitoring
{
	using System;
	using System.Xml.Serialization;

	[Serializable]
	[XmlRoot(Namespace = "Monitoring.Strelets_monitoring.Bshes")]
	public class Info : IntegralBshesCommunicator
	{
		protected Info() : base()
		{
			type = 0x1B;
			subType = 1;
			SystemTypes = Localization.LocString.KeyToString("@+Bshes_InfoID1052");
		}



		/// <summary>
		/// Hidden from the property grid; the value still comes from the base class.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public override string NidAddres
		{
			get {
				return base.NidAddres;
			}
		}



		public static string TypeDescription()
		{
			return Localization.LocString.KeyToString("@+Bshes_InfoID774");
		}


		public override int GetRequiredKsgFirmwareVersion()
		{
			return 1;
		}
		

	}
}
