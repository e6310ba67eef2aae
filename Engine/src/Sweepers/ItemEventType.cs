namespace Engine.Sweepers
{
	/// <summary>
	/// Коды событий прибора, которые обработчик групп выходов (реле) разбирает особо.
	/// Sweeper передаёт ему события с кодами 72, 74, 75 и 97.
	/// </summary>
	public static class ItemEventType
	{
		/// <summary>Смена режима реле (узел - по номеру датчика)</summary>
		public const short TM_LON_EXIOUT_INIT_OK = 72;
		/// <summary>Проверка линии реле (узел - исполнительное реле события)</summary>
		public const short TM_LON_EXIOUT_COLLATE_LOOP_INIT = 74;
		/// <summary>Срабатывание реле (узел - по номеру датчика)</summary>
		public const short TM_G300_ALARM = 75;
		/// <summary>Восстановление реле (узел - раздел события)</summary>
		public const short TM_G300_ALARM_RESTORED = 97;
	}
}
