namespace Core
{
    /// <summary>
    /// Имена типов объектов дерева, с которыми сравнивают BaseCustomInfo.TypeName.
    /// </summary>
    public static class BrwConstants
    {
        /// <summary>Тип устройства сегмента (узел SegmentDevTreeNode).</summary>
        public const string SegmentDevTreeNode = "SegmentDevTreeNode";
    }
}
