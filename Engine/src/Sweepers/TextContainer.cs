namespace Engine.Sweepers
{
	/// <summary>
	/// Форматы сообщений журнала обработчиков событий управления ({0} - идентификатор узла)
	/// </summary>
	internal static class TextContainer
	{
		/// <summary>
		/// Keep a single {0}; string.Format throws FormatException for {1} when given one argument.
		/// </summary>
		public const string _708_finalizeStateEvent = "finalizeStateEvent: управление узла {0} отключено";
		public const string _710_OnNodeLinksChanged_ = "OnNodeLinksChanged: изменены связи узла {0}";
		public const string _710_OnNodeLinksChanged_All_ = "OnNodeLinksChanged: управление узла {0} отключено";
	}
}
