namespace Core
{
	/// <summary>
	/// Коды типов устройств, размещаемых в контейнерах «Стрелец».
	/// </summary>
	public static class DeviceType
	{
		/// <summary>
		/// Each code must stay unique among these constants.
		/// </summary>
		public const byte S2000_KBZ_I = 1;
		public const byte S2000_BKI = 2;
		public const byte S2000_KACT = 3;
	}
}
