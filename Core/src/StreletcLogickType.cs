namespace Core
{
	/// <summary>
	/// Логика работы устройства «Стрелец».
	/// </summary>
	public enum StreletcLogickType
	{
		/// <summary>
		/// Single is zero, so it is the default value of this enum.
		/// </summary>
		Single,
		PairControlDevice
	}
}
