namespace Engine.LocalizedStrings
{
	/// <summary>
	/// Идентификаторы команд, которые Engine запускает по идентификатору
	/// </summary>
	public static class CommandIDs
	{
		/// <summary>Запуск опроса сегмента (обновление токов и напряжений)</summary>
		public const string StartInquirySegment = "8f3b6c1e-5d27-4a90-b6e4-2c71d9a04f58";
	}
}
