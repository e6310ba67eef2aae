namespace Core.Managment
{
    /// <summary>
    /// Поля, для которых назначается цвет фона в зависимости от сработавших событий
    /// </summary>
    public enum EventFlagsType
    {
        /// <summary>
        /// Numbered from 0 in declaration order, so reordering the members changes their values.
        /// </summary>
        Partitions = 0,
        Inputs,
        Outputs,
        RelayGroups,
        ExtinguisherZones
    }
}
