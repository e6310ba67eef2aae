namespace Core.Controls
{
    public enum EventType
    {
        ShowRelayConfigurator,
        ShowAttenstionGroupConfigurator,
        ShowExtinguishersConfigurator,
        ShowBrasletConfigurator,
        ShowUserGroupConfigurator,
    }
}
