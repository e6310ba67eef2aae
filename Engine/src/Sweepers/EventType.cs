namespace Engine.Sweepers
{
	/// <summary>
	/// Коды событий разделов прибора, после которых сегмент нужно синхронизировать
	/// </summary>
	public enum EventType
	{
		/// <summary>Раздел поставлен на охрану пользователем</summary>
		PartitionSetGuardOnEvent = 0,
		/// <summary>Раздел снят с охраны пользователем</summary>
		PartitionSetGuardOffEvent = 1,
		/// <summary>Сброс пожара и неисправности раздела</summary>
		PartitionResetFireTroubleEvent = 2,
		/// <summary>Раздел отключён</summary>
		PartitionDisconnected = 24,
		/// <summary>Раздел не отвечает</summary>
		PartitionNoneResponse = 25,
		/// <summary>Раздел подключён</summary>
		PartitionConnected = 26,
		/// <summary>Параметры прибора изменены (запись конфигурации)</summary>
		PartitionParamsChanged = 57
	}
}
