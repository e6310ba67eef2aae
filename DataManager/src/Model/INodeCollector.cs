using System;
using System.Collections.Generic;

namespace DataManager.Model
{
    /// <summary>
    /// Интерфейс контейнера структуры дерева проекта
    /// </summary>
    public interface INodeCollector
    {
        /// <summary>
        /// Регистрация нового узла
        /// </summary>
        /// <param name="nodeID">Идентификатор регистрируемого узла</param>
        /// <param name="node">Регистрируемый узел</param>
        void RegisterNewNode(System.Guid nodeID, Core.tree.CustomTreeNode node);

        /// <summary>
        /// Проверка того, что узел с указанным идентификатором зарегистрирован в контейнере
        /// </summary>
        /// <param name="nodeId">Идентификатор проверяемого узла</param>
        /// <returns>Возвращает <see langword="true"/>, если узел с указанным идентификатором зарегистрирован в контейнере</returns>
        bool ContainsKey(System.Guid nodeId);

        /// <summary>
        /// Получает узел проекта по его идентификатору.
        /// </summary>
        /// <param name="nodeId">Идентификатор узла</param>
        /// <returns>Узел с указаннным идентификатором или <see langword="null"/>, если в словаре нет узла с указанным идентификатором</returns>
        Core.tree.CustomTreeNode this[System.Guid nodeId] { get; }

        /// <summary>
        /// Получает коллекцию глобальных групп из контейнера.
        /// </summary>
        /// <returns>Коллекцию глобальных групп контейнера</returns>
        System.Collections.Generic.Dictionary<System.Guid, Core.tree.GlobalPartitionGroupTreeNode> GetGlobalGroups();

        /// <summary>
        /// Регистрация сегмента
        /// </summary>
        /// <param name="segmentGuid">Идентификатор сегмента</param>
        /// <param name="segmentNode">Сегмент как узел проекта</param>
        void RegisterSegment(System.Guid segmentGuid, Core.tree.SegmentTreeNode segmentNode);

        /// <summary>
        /// Дерегистрация сегмента
        /// </summary>
        /// <param name="segmentGuid">Идентификатор сегмента</param>
        void UnregisterSegment(System.Guid segmentGuid);

        /// <summary>
        /// Проверка существования сегмента
        /// </summary>
        /// <param name="segmentGuid">Идентификатор сегмента</param>
        bool SegmentExists(System.Guid segmentGuid);
        
        /// <summary>
        /// Получение сегмента по его идентификатору
        /// </summary>
        /// <param name="segmentGuid">Идентификатор сегмента</param>
        Core.tree.SegmentTreeNode GetSegmentNode(System.Guid segmentGuid);

        /// <summary>
        /// Проверка существования NID
        /// </summary>
        /// <param name="nid">Пара идентификаторов</param>
        /// <returns><see langword="true"/>, если NID существует</returns>
        bool NIDExists(string nid);

        /// <summary>
        /// Регистрация NID'а
        /// </summary>
        /// <param name="nid">Пара идентификаторов</param>
        /// <param name="node">Узел проекта</param>
        void NIDRegister(string nid, Core.tree.CustomTreeNode node);

        /// <summary>
        /// Дерегистрация NID'а
        /// </summary>
        /// <param name="nid">Пара идентификаторов</param>
        void NIDUnregister(string nid);
    }
}
