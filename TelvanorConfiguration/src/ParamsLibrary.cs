namespace Telvanor.Configuration
{
	/// <summary>
	/// Имена параметров настроек программы.
	/// </summary>
	public static class ParamsLibrary
	{
		/// <summary>Показывать зоны тушения (группы разделов ОСУПС) в дереве групп разделов.</summary>
		public const string ShowOsupsAdvertisement = "ShowOsupsAdvertisement";
	}
}
