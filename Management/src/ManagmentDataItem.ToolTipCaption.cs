/// <summary>
/// Заголовок подсказки плитки: заголовок элемента и, если есть, его описание.
/// </summary>
internal sealed partial class ManagmentDataItem
{
    /// <summary>
    /// Example: ("Zone 1", "Hall") gives "Zone 1: Hall". A null caption with a null description
    /// gives "".
    /// </summary>
    private static string GetToolTipCaption(string caption, string description)
    {
        if (string.IsNullOrEmpty(description))
            return caption ?? string.Empty;
        if (string.IsNullOrEmpty(caption))
            return description;
        return string.Format("{0}: {1}", caption, description);
    }
}
