using System.Collections.Generic;

namespace Telvanor.GUI.Common
{
	/// <summary>
	/// Таблица строк, на которые ссылается код Telvanor.GUI.Common через b.A(id).
	/// Значение выбрано по месту использования: строка формата с местами подстановки, что заполняют
	/// аргументы вызова; ключ локализации (без перевода LocString.KeyToString возвращает сам ключ,
	/// поэтому ключ — читаемое сообщение).
	/// </summary>
	internal static class b
	{
		/// <summary>
		/// Lookup is by exact id. Every id passed to A needs an entry here.
		/// </summary>
		private static readonly Dictionary<int, string> strings = new Dictionary<int, string>
		{
			{ -1912662060, " ({0}:{1})" }, // ToolStripGuardantStatus.cs: остаток времени, минуты и секунды
			{ -1912662044, "00" }, // ToolStripGuardantStatus.cs: формат минут и секунд
			{ -1912662033, "Время работы без ключа защиты истекло" }, // ToolStripGuardantStatus.cs: ключ (KeyToString)
			{ -1912662137, "Ключ защиты не найден" }, // ToolStripGuardantStatus(Lite).cs: ключ (KeyToString) для KeyNotFound
			{ -1912662117, "Ключ защиты недействителен" }, // ToolStripGuardantStatus(Lite).cs: ключ (KeyToString) для OutOfLicense
			{ -1912662082, "Ошибка чтения ключа защиты" }, // ToolStripGuardantStatus(Lite).cs: ключ (KeyToString) для Error
			{ -1912662951, "{0:0}%" }, // ToolStripPerformanceCounter.cs: Caption, [DefaultValue("{0:0}%")]
			{ -1912662955, "100 %" }, // ToolStripPerformanceCounter.cs: ItemChartStyle.AutoSizeText, [DefaultValue("100 %")]
		};

		/// <summary>
		/// An id missing from the table throws KeyNotFoundException. There is no fallback text.
		/// </summary>
		public static string A(int id)
		{
			return strings[id];
		}
	}
}
