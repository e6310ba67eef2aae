using System;
using System.ComponentModel;

namespace Core
{
	/// <summary>
	/// Информация об устройстве радиосистемы «Стрелец» (расширитель, датчик).
	/// </summary>
	[Serializable]
	public class BaseStreletcInfo : DeviceCustomInfo
	{
		protected int alertZoneNumber;
		protected int expNum;
		protected int sensAddr;
		protected StreletcLogickType logickType;

		/// <summary>Номер расширителя.</summary>
		[Browsable(false)]
		public int ExpNum
		{
			get { return expNum; }
			set { expNum = value; }
		}

		/// <summary>Адрес датчика в радиосистеме.</summary>
		[Browsable(false)]
		public int SensAddr
		{
			get { return sensAddr; }
			set { sensAddr = value; }
		}

		/// <summary>
		/// Like ExpNum and SensAddr, hidden from the property grid, so it is set only from code.
		/// </summary>
		[Browsable(false)]
		public StreletcLogickType LogickType
		{
			get { return logickType; }
			set { logickType = value; }
		}
	}
}
