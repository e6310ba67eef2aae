namespace Engine.Utils.TextGenerators
{
    /// <summary>
    /// Chooses whether the address or the custom key comes first in generated text.
    /// </summary>
    enum VisitorPrefs
    {
        AddressFirst,
        CustomKeyFirst
    };
}
