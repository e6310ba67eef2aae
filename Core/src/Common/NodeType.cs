namespace Core.Common
{
    /// <summary>
    /// Вид узлов, с которыми работает страница конфигуратора. Значение совпадает с режимом
    /// отображения (viewMode) этой страницы и передаётся как режим, например, при удалении узла.
    /// </summary>
    public enum NodeType
    {
        /// <summary>Узлы дерева системы (свойства системы)</summary>
        SystemTreeNode = 1,
        /// <summary>Разделы</summary>
        PartitionTreeNode = 2,
        /// <summary>Группы разделов</summary>
        PartitionGroupTreeNode = 3,
        /// <summary>Выходы (реле) в группах выходов</summary>
        OutputGroupTreeNode = 4,
        /// <summary>Пользователи и группы пользователей</summary>
        HWUserTreeNode = 5
    }
}
