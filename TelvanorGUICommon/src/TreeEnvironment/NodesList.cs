namespace Telvanor.GUI.Common.TreeEnvironment
{
    /// <summary>
    /// Узлы дерева формы: по гуиду узла и гуиду его родителя в дереве
    /// </summary>
    public class NodesList : BaseNodesList<TreeEntity>
    {
    }
}
