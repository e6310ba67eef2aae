namespace Core.tree
{
    /// <summary>
    /// Базовый класс узлов оповещателей.
    /// </summary>
    public class AlertTreeNode : DeviceTreeNode
    {
    }
}
