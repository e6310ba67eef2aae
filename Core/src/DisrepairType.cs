using System;

namespace Core
{
	/// <summary>
	/// Как выход реагирует на неисправность данного вида (замыкание, обрыв, циклическая) - см. Disrepair
	/// </summary>
	[Serializable]
	public enum DisrepairType : byte
	{
		/// <summary>
		/// Не реагирует
		/// </summary>
		None = 0,
		/// <summary>
		/// Неисправность
		/// </summary>
		Disrepair = 1,
		/// <summary>
		/// Тревога
		/// </summary>
		Alarm = 2
	}
}
