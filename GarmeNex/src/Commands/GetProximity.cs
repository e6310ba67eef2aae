/*
 * Reads a 23-byte block at RAM offset 441 from the selected node and returns it as a
 * ProximityVector result. Before that block read, it performs the two-byte read at offset 0 that
 * other commands use for type and version. If that first read returns no data, it stops with an
 * error box. Both reads go to the address from KsNode.GetDeviceInfo(), through the adapter
 * registered for the node's parent.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Core;
using Core.Commands;
using Core.Commands.Params;
using Core.Common;
using Core.DeviceTypes;
using Core.tree;

using Engine;
using Engine.Commands;

using Localization;

using MessageBox = Core.MessageBox;

namespace GarmeNex.Commands
{
    class GetProximity : BaseProgrammCommand
    {
        /// <summary>
        /// Number of bytes requested in the block read at offset.
        /// </summary>
        private const int size = 23;
        private const int offset = 0x1B9; // 441

        /// <summary>
        /// Returns null, so this command supplies no icon key.
        /// </summary>
        public override string GetIconKey()
        {
            return null;
        }

        /// <summary>
        /// Обработка команды для полученных узлов.
        /// </summary>
        /// <param name="nodesGuid">Узлы для обработки.</param>
        /// <param name="parameters"></param>
        public override void ProcessCommand(IEnumerable<PairGuids> nodesGuid, BaseParams parameters)
        {
            // Each node is processed in turn, with no PreCommandCheck before it.
            foreach (var pair in nodesGuid)
                SingleProcessCommand(pair.NodeGuid, parameters);
        }

        /// <summary>
        /// Обработка команды для полученного узла.
        /// </summary>
        /// <param name="node">Узел для обработки.</param>
        public void SingleProcessCommand(Guid node, BaseParams parameters)
        {
            // ksNode and currNode are both set to the same chosen node.
            ksNode = dc.GetNode(this, node) as DeviceTreeNode;
            currNode = dc.GetNode(this, node) as DeviceTreeNode;
            segmentNode = currNode.Parent as DeviceTreeNode;
            currInfo = currNode.Info as LonDevice;
            Adapter = ApplicationManager.Instance.GetAdapter(segmentNode.Guid);

            // A missing adapter is only logged; the method returns with result untouched.
            if (Adapter == null)
            {
                log.Error(LocStrings.Localization.ProgrammID629.LocKey(), true);
                return;
            }
            // Serves only as a reachability check; the two bytes it returns are not decoded.
            var version = GetInfo();
            // if we didn't get response then device is bad
            if (version == null || version.Data == null)
            {
                MessageBox.Show(LocStrings.Localization.FoundDeviceDialogID237.LocKey(), LocStrings.Localization.GetProgrammVersionID806.LocKey(), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Failure shows the same error box as the first read; on either failure this method
            // does not assign result.
            var msg = Adapter.ReadRAM(KsNode.GetDeviceInfo().Addres, size, offset);
            if (msg == null || msg.Data == null)
            {
                MessageBox.Show(LocStrings.Localization.FoundDeviceDialogID237.LocKey(), LocStrings.Localization.GetProgrammVersionID806.LocKey(), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // The whole Data array of the reply is handed to ProximityVector.
            result = new ProximityVector(msg.Data);
        }

        /// <summary>
        /// Получение информации об устройстве
        /// </summary>
        /// <returns>Полученное в ответ сообщение</returns>
        private BaseMessage GetInfo()
        {
            return Adapter.ReadRAM(KsNode.GetDeviceInfo().Addres, 2, 0);
        }
    }
}
