namespace Core.tree
{
    /// <summary>
    /// Базовый класс узлов шлейфов (линий) устройств.
    /// </summary>
    public class CustomTrailTreeNode : DeviceTreeNode
    {
    }
}
