using System;
using Core.tree;
using Engine;

namespace Telvanor.GUI.Management.Forms
{
    public partial class RelayPartitionGroupsForm
    {
        /// <summary>
        /// Узел конфигурации по Guid (null, если его нет).
        /// </summary>
        private CustomTreeNode GetNode(Guid guid)
        {
            // Each call goes through the shared data controller. UpdateSelectedNodes drops the
            // null results.
            return ApplicationManager.Instance.GetDataController().GetNode(this, guid);
        }
    }
}
