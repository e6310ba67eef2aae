using Localization;

namespace Core.tree
{
    /// <summary>
    /// Узел дерева пожаротушения - ГК пожаротушения.
    /// </summary>
    public class ExtinguisherPartitionGroupTreeNode : LonPartitionGroupTreeNode
    {
        /// <summary>
		/// Признак, отображается ли устройство на пользовательском интерфейсе.
		/// </summary>
		public override IndicatedType GetIndicatedType()
        {
            // Partition groups of this kind are never shown as indicated.
            return IndicatedType.NoIndication;
        }
    }
}
