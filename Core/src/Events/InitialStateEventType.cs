/*
 * Tags for initial state data; InitialStateReceived follows the three group kinds.
 */
namespace Core.Events
{
    public enum InitialStateEventType
    {
        Partition, PartitionGroup, RelayGroup, InitialStateReceived
    }
}
