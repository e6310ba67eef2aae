/*
 * Parameterless notification delegate for a change of an Ethernet address.
 */
namespace Core.Converters.EthernetCommon
{
    public delegate void OnEthernetAdressChanged();
}
