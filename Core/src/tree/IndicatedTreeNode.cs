
/*
 * IndicatedType values skip 2 because NoIndication is set to 3, which makes LonRelayGroup 4 and
 * ExtinguisherGroup 5; each IndicatedTreeNode subclass must report one of them.
 */
namespace Core.tree
{
    public enum IndicatedType
    {
        LonPartition,
        LonPartitionGroup,
        NoIndication = 3,
        LonRelayGroup,
        ExtinguisherGroup
    }
    /// <summary>
    /// нарисованный в дереве узел
    /// </summary>
    public abstract class IndicatedTreeNode : PositionatingTreeNode
    {
        public abstract IndicatedType GetIndicatedType();
    }
}
