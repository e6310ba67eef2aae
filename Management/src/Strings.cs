/// <summary>
/// Имена параметров настроек и ключи сообщений, которые читают EventPresentation и
/// DataGridXmlExporter. Ключ сообщения без перевода возвращается LocString.KeyToString как есть,
/// поэтому ключ — читаемое сообщение.
/// </summary>
internal static class Strings
{
    /// <summary>Параметр настроек: путь к XSLT, которым экспорт событий превращает XML в HTML.</summary>
    public const string XsltPathConst = "EventsExportXsltPath";

    /// <summary>Сообщение: XSLT не прочитан; {0} — путь.</summary>
    public const string ReadXsltError = "Не удалось прочитать шаблон экспорта событий (XSLT): {0}";

    /// <summary>Сообщение: данные событий не подготовлены к экспорту.</summary>
    public const string PrepareExportDataError = "Не удалось подготовить события к экспорту";

    /// <summary>Параметр настроек: звуковой файл (WAV) событий класса A.</summary>
    public const string SoundClassAConst = "SoundClassA";

    /// <summary>Параметр настроек: звуковой файл (WAV) событий класса B.</summary>
    public const string SoundClassBConst = "SoundClassB";
}
