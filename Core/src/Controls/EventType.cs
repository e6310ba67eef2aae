/*
 * Control-level event kinds: five show-configurator requests, then device info, link property and
 * selected-node events.
 */
namespace Core.Controls
{
    public enum EventType
    {
        ShowRelayConfigurator,
        ShowAttenstionGroupConfigurator,
        ShowExtinguishersConfigurator,
        ShowBrasletConfigurator,
        ShowUserGroupConfigurator,
        DEVICE_INFO_SELECTED,
        LinkProperty,
        SelectedNodeInProject,
    }
}
