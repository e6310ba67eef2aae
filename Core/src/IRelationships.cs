/*
 * Lists related element Guids in two directions, down and up.
 */
using System;
using System.Collections.Generic;

using Core.tree;

namespace Core
{
    public interface IRelationships
    {
        IEnumerable<Guid> GetRelatedElementsDown();
        IEnumerable<Guid> GetRelatedElementsUp();
    }
}
