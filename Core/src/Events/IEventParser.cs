using System;

using Core.tree;
using Core.Managment;

namespace Core.Events
{
    /// <summary>
    /// Each method turns one event descriptor, together with the nodes resolved for it, into a
    /// description or a guid.
    /// </summary>
    public interface IEventParser
    {
        /// <summary>
        /// Получитть описание раздела
        /// </summary>
        /// <param name="desc"></param>
        /// <param name="node">Определяется через segmentGuid</param>
        /// <returns></returns>
        string GetPartitionDescription(global::Core.Events.CustomEventDescriptor desc, global::Core.tree.CustomTreeNode node, global::Core.tree.CustomTreeNode sensorNode);

        /// <summary>
        /// Добавляется проверка описывать событие через раздел или через зону извещателя (было раньше)
        /// </summary>
        /// <param name="desc"></param>
        /// <param name="node"></param>
        /// <param name="sensorNode"></param>
        /// <returns></returns>
        Guid GetPartitionGuid(global::Core.Events.CustomEventDescriptor desc, global::Core.tree.CustomTreeNode node, global::Core.tree.CustomTreeNode sensorNode);

        /// <summary>
        /// Описание события
        /// </summary>
        /// <param name="desc"></param>
        /// <param name="node">Определяется через segmentGuid</param>
        /// <param name="sensorNode">Определяется через deviceAddress</param>
        /// <param name="userNode">Определяется через userNodeID</param>
        /// <returns></returns>
        string GetPathDescription(global::Core.Events.CustomEventDescriptor desc, global::Core.tree.CustomTreeNode node, global::Core.tree.CustomTreeNode sensorNode, global::Core.tree.HWUserTreeNode userNode);

        /// <summary>
        /// Takes only the descriptor, with no nodes, so the key can be built before any tree
        /// lookup.
        /// </summary>
        string GetEventDescriptionKey(CustomEventDescriptor desc);
    }
}
