namespace Telvanor.GUI.Common
{
	/// <summary>
	/// Таблица ключей локализации, на которые код ссылается через Args (остаток обфускатора).
	/// </summary>
	internal static class Args
	{
		public static class Common
		{
			/// <summary>
			/// Lookup uses the string value, not the constant name.
			/// </summary>
			public static class LocalizationKeys
			{
				/// <summary>Подпись контроллера сегмента (тот же ключ, что у этого узла в других видах дерева).</summary>
				public const string A_ALL_1_0 = "DefLabelSegment";
			}
		}
	}
}
