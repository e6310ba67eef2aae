/*
 * Sends the TurnRelayOn code from the BSheS management group to the selected devices, with one
 * ManagmentDialog per key returned by PrepareNodes. The overridden pre-check performs no
 * reinitialization. It treats the node as controller and current device alike, takes its parent as
 * the segment, and fetches the adapter for that segment, reporting success in every case.
 * ProcessCommand checks its input, then repeats the node and adapter lookup for each key before
 * showing the dialog.
 */
using System.Collections.Generic;
using System.Linq;

using Localization;

using Engine;
using Engine.Commands.Managment.RelayGroup;
using Engine.Dialogs;

using Core;
using Core.Commands;
using Core.Commands.Params;
using Core.Common;
using Core.tree;

namespace GarmeNex.Commands.Relay
{
    internal class BSheSRelayOnCommand : RelayOnCommand
    {
        public BSheSRelayOnCommand(string key)
            : base(key)
        {
        }

        /// <summary>
        /// PreCommandCheck для контроллера СФН.
        /// </summary>
        /// <param name="guid">Guid ветки объекта.</param>
        /// <returns>Результат проверки.</returns>
        protected override CommandCheckResult PreCommandCheckWithInitialize(System.Guid guid)
        {
            // IsOk starts true and is never changed, so the check cannot fail, even if the adapter
            // lookup returns nothing.
            CommandCheckResult result = new CommandCheckResult() { IsOk = true };

            // ksNode and currNode are the same node, so the command targets the selected device
            // itself. currNode.Parent must be a DeviceTreeNode to become the segment.
            ksNode = dc.GetNode(this, guid) as DeviceTreeNode;
            currNode = dc.GetNode(this, guid) as DeviceTreeNode;
            segmentNode = currNode.Parent as DeviceTreeNode;
            currInfo = currNode.Info as Core.DeviceTypes.LonDevice;

            Adapter = ApplicationManager.Instance.GetAdapter(segmentNode.Guid);

            return result;
        }

        /// <summary>
        /// Определяет видимость команды Включить реле подсветки доступна для всех приборов
        /// </summary>
        /// <param name="nodes">Ветки, для которых вызывается меню</param>
        /// <returns>Возможно ли выполнение команды</returns>
        public override bool IsVisible(ICollection<PairNodes> nodes)
        {
            // Shown for every selection, including an empty one.
            return true;
        }

        public override void ProcessCommand(IEnumerable<PairGuids> nodesGuid, BaseParams parameters)
        {
            // Stored before the empty check. The value must fit in a byte because of
            // Convert.ToByte below.
            managmentCommandType = (int)BSheSManagmentCommand.TurnRelayOn;
            if (nodesGuid.Count() == 0)
            {
                return;
            }

            ManagmentParams param = parameters as ManagmentParams;
            if (param == null)
            {
                log.Error("Параметры команды управления не являются ManagmentParams.");
                return;
            }

            // Nodes are grouped under key nodes. Each key yields one dialog that receives its
            // group's PairGuids and the UserGuid from the parameters.
            Dictionary<CustomTreeNode, ICollection<PairGuids>> nodesBasedOnKsg = PrepareNodes(nodesGuid);
            foreach (var keyValue in nodesBasedOnKsg)
            {
                ksNode = dc.GetNode(this, keyValue.Key.Guid) as DeviceTreeNode;
                currNode = dc.GetNode(this, keyValue.Key.Guid) as DeviceTreeNode;
                segmentNode = currNode.Parent as DeviceTreeNode;
                Adapter = ApplicationManager.Instance.GetAdapter(segmentNode.Guid);

                using (ManagmentDialog managmentDialog = new ManagmentDialog(ksNode, Adapter,
                    new Engine.Commands.Managment.ManagmentCommandProperties((int)BSheSManagmentCommand.ManagmentGroup,
                    System.Convert.ToByte(managmentCommandType), false, keyValue.Value, param.UserGuid, 1)))
                {
                    // Cancel aborts the remaining groups, and result stays unset.
                    if (managmentDialog.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
                    {
                        return;
                    }
                }
            }
            // Set only after every dialog has closed without Cancel.
            result = new OkResult();
        }
    }
}
