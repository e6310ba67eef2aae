namespace Core.Events
{
    public enum SchemaInternalEventType
    {
        Update,
    }
}
