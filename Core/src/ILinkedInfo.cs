/*
 * Tracks owner and child links by Guid: list getters and Contain checks read them, add and remove
 * calls take tree nodes, and an owner link can also be removed by Guid alone.
 */
using System;
using System.Collections.Generic;

using Core.tree;

namespace Core
{
    public interface ILinkedInfo
    {
        List<Guid> GetChildEntities();
        List<Guid> GetOwnerEntities();
        bool ContainChildLink(Guid guid);
        bool ContainOwnerLink(Guid guid);
        void AddChildLink(CustomTreeNode ownerNode, CustomTreeNode childNode);
        void AddOwnerLink(CustomTreeNode ownerNode);
        void RemoveChildLink(CustomTreeNode ownerNode, CustomTreeNode childNode);
        void RemoveOwnerLink(CustomTreeNode ownerNode);
        void RemoveOwnerLink(Guid ownerNodeGuid);
    }
}
