/*
 * Grouping tree node that carries a fixed GUID, set once at construction, so the node can be found
 * by that GUID.
 */
using System;
using Aga.Controls.Tree;
using Core.tree;

namespace Engine.Controls.Common
{
    /// <summary>
    /// Нода для группировки
    /// </summary>
    public class GuidNode : Node, IGuid
    {
        private readonly Guid guid;

        public GuidNode(Guid guid)
        {
            this.guid = guid;
        }

        public Guid GetGuid() { return guid; }
    }
}
