namespace Core.tree
{
    /// <summary>
    /// Базовый класс узлов оповещателей (выходов).
    /// </summary>
    public class AlertTreeNode : RelayOutputNode
    {
    }
}
