using System.Collections.Generic;

/// <summary>
/// Таблица строк конфигуратора (строки, вынесенные обфускатором): идентификатор - строка.
/// </summary>
internal static class StringTable
{
	/// <summary>
	/// Ids must be unique. The initializer adds each pair with Add, so a repeated id throws on
	/// first use of the class, and every lookup fails after that.
	/// </summary>
	private static readonly Dictionary<int, string> strings = new Dictionary<int, string>
	{
		// FormCollector: ключи подписей вкладок
		{ -625382573, "PARTITIONS_TAB" },
		{ -625382639, "SYSTEM_TAB" },
		// SystemSelectDialog: имена и подписи элементов
		{ -625381705, "gbSystemType" },
		{ -625381721, "System type" },
		{ -625381758, "rbMshs" },
		{ -625381748, "MSHS" },
		{ -625381843, "rbBshs" },
		{ -625381860, "BSHS" },
		{ -625381447, "chIgnoreChecks" },
		{ -625381463, "Ignore checks" },
		{ -625381510, "SystemSelectDialog" },
		{ -625381551, "Select system type" },
		// Статистика: формат узла сегмента, ключи групп и строк
		{ -625383667, "{0} {1}" },
		{ -625384193, "STATISTICS_SEGMENT" },
		{ -625384557, "STR_SPRUT_HW_USERS" },
		{ -625384655, "STR_BSHESS_SCADA_USERS" },
		{ -625385294, "STATISTICS_TITLE" },
		{ -625384409, "STATISTICS_RELAY_OUTPUTS" },
		{ -625384447, "STATISTICS_ALERT_OUTPUTS" },
		{ -625384822, "STATISTICS_OUTPUTS" },
		{ -625384859, "STATISTICS_RELAY_GROUPS" },
		{ -625384896, "STATISTICS_ALERT_ZONES" },
		{ -625384925, "STATISTICS_EXTINGUISHER_ZONES" },
		{ -625384930, "STATISTICS_FREE" },
		{ -625383965, "STATISTICS_RELAYS_CAN_ADD" },
		{ -625383563, "0" },
		// FirmwareUpdateIcon: параметр с файлом прошивки, команда загрузки программы, подсказка
		{ -625383879, "FirmwareFile" },
		{ -625383920, "8e2b6f5c-93a4-4c1e-b1b7-5a0d3c6f2e41" },
		{ -625383820, "FIRMWARE_UPDATE_AVAILABLE" },
		// Resources2: имя ресурса и картинки
		{ -625383689, "Telvanor.GUI.Config.Resources2" },
		{ -625383739, "UpdateAvailable" },
	};

	public static string Get(int id)
	{
		// An unknown id throws KeyNotFoundException rather than returning null. Every id a caller
		// passes must be listed above.
		return strings[id];
	}
}
