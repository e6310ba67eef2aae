/*
 * Creates new user-group nodes next to the first selected node, in the quantity requested by
 * AddParams. ProcessCommand reads the count and treats a non-positive value as one. It finds the
 * parent of the first selected node and has the application's data controller add that many nodes
 * under it, tagged with InfoKey. If the element limit is exceeded, the user sees a warning instead
 * of an exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Core;
using Core.Commands;
using Core.Commands.Params;
using Core.Common;
using Core.Exceptions;
using Core.tree;

using Engine;
using Engine.Commands.HWUsers;

using Localization;

namespace GarmeNex.Commands
{
	/// <summary>
	/// Добавление группы пользователей в "СФЕРУ R"
	/// </summary>
	public sealed class AddHWUserGroup : AddUserGroup
	{
		/// <summary>
		/// Конструктор
		/// </summary>
		public AddHWUserGroup(string key)
			: base(key)
		{
		}

        /// <summary>
        /// Конструктор
        /// </summary>
        public AddHWUserGroup(string key, Core.Common.ApplicationType appType)
            : base(key, appType)
        {
        }

        /// <summary>
        /// Возвращает ключ для получения имени команды
        /// </summary>
        public override String InfoKey
        {
            // This string is also passed to AddNodes in ProcessCommand, so it affects what is
            // added and not only how the command is named.
            get { return "Группа пользователей БШС-8"; }
        }

        /// <summary>
        /// Выполняет действия команды
        /// </summary>
        /// <param name="nodesGuid">Guids веток, над которыми выполняем команду</param>
        /// <param name="parameters">Параметры команды</param>
        public override void ProcessCommand(IEnumerable<PairGuids> nodesGuid, BaseParams parameters)
        {
            // Parameters of any other type make the command return without adding anything.
            var addParams = parameters as AddParams;
            if(addParams == null)
            {
                return;
            }

            int count = addParams.Count;
            try
            {
                // A count of zero or less becomes one. For example, Count = 0 or Count = -3 adds
                // exactly one group.
                if (count <= 0)
                {
                    count = 1;
                }

                // Only the first selected node is used. With an empty selection nothing is added.
                if (nodesGuid.Any())
                {
                    CustomTreeNode nodeSrs = dc.GetNode(this, nodesGuid.First().NodeGuid);
                    Core.tree.DeviceTreeNode srsNode = nodeSrs.System as Core.tree.DeviceTreeNode;

                    // The groups are attached to the selected node's parent, so they appear beside
                    // it rather than inside it.
                    Guid parentGuid = nodeSrs.ParentGuid;

                    ApplicationManager.Instance.GetDataController().AddNodes(this, parentGuid, String.Empty, InfoKey, count);
                }
            }
            catch (MaxElementCountExceededException ex)
            {
                // Only the limit exception is caught here. The caption comes from localization,
                // and any other exception propagates to the caller.
                MessageBox.Show(ex.Message, LocString.KeyToString("@+User_InfoID329"),
                                System.Windows.Forms.MessageBoxButtons.OK,
                                System.Windows.Forms.MessageBoxIcon.Warning);
            }
        }
    }
}
