using Core.Managment;

/// <summary>
/// Класс события для его цвета и звука: по схеме событий (Core.Managment.EventCollection) —
/// какие состояния раздела новое событие с этим кодом добавляет.
/// </summary>
internal static partial class EventPresentation
{
    /// <summary>
    /// Class of an event for its colour and sound. None means no class.
    /// </summary>
    internal enum EventColors
    {
        None,
        ClassA,
        ClassB,
        UnVerified
    }

    private const ManagmentItemEvent Alarms = ManagmentItemEvent.WarningGuard | ManagmentItemEvent.WarningPanic |
        ManagmentItemEvent.WarningCompulsion | ManagmentItemEvent.WarningFire | ManagmentItemEvent.WarningTechnological;

    private const ManagmentItemEvent Faults = ManagmentItemEvent.DisrepairsDisrepair | ManagmentItemEvent.DisrepairsBreaking |
        ManagmentItemEvent.DisrepairsRound | ManagmentItemEvent.Break;

    /// <summary>
    /// Тревоги (класс B, красный), внимание — непроверенный пожар (UnVerified), неисправности
    /// (класс A, цвет неисправности на плитках); восстановление и прочие события — без класса.
    /// </summary>
    private static EventColors GetEventColor(int eventCode, bool isQuit)
    {
        // A restored event never gets a class, whatever its code.
        if (isQuit)
            return EventColors.None;

        var description = EventCollection.Instance.GetEvent(eventCode);
        // Partition flags win; input flags are used only when the event has no partition flags.
        // With neither, there is no class.
        var flags = description.GetEventFlags(EventFlagsType.Partitions) ?? description.GetEventFlags(EventFlagsType.Inputs);
        if (flags == null)
            return EventColors.None;

        // The order of these checks sets priority: an event that adds both an alarm and a fault
        // state is class B, and unverified fire outranks a fault.
        if ((flags.NewAddEvents & Alarms) != 0)
            return EventColors.ClassB;
        if ((flags.NewAddEvents & ManagmentItemEvent.WarningFireAttension) != 0)
            return EventColors.UnVerified;
        if ((flags.NewAddEvents & Faults) != 0)
            return EventColors.ClassA;
        return EventColors.None;
    }
}
