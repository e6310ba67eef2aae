namespace GarmeNex.Plugins.Monitoring.Tandem
{
	using System;
	using System.Xml.Serialization;

	/// <summary>
	/// Объектовая станция «Тандем-Мониторинг»: та же станция мониторинга, что и «Стрелец-Мониторинг»,
	/// другой подтип
	/// </summary>
	[Serializable]
	[XmlRoot(Namespace = "Monitoring.Tandem")]
	public class Info : IntegralBshesCommunicator
	{
		/// <summary>
		/// Type 0x1B with subtype 2 identifies this device. SystemTypes is overwritten here after
		/// the base constructor has set it.
		/// </summary>
		protected Info() : base()
		{
			type = 0x1B;
			subType = 2;
			SystemTypes = Localization.LocString.KeyToString("@+Tandem_InfoID1052");
		}

		public static string TypeDescription()
		{
			return Localization.LocString.KeyToString("@+Tandem_InfoID774");
		}

		public override int GetRequiredKsgFirmwareVersion()
		{
			return 1;
		}
	}
}
