namespace Core.tree
{
    /// <summary>
    /// Узел дерева, данные которого загружаются в устройство.
    /// </summary>
    public interface IProgrammable
    {
        /// <summary>Загрузить структуру.</summary>
        /// <returns>Результат операции.</returns>
        bool Load();
    }
}
