/*
 * Reads and shows the firmware version of each selected device. For each node it resolves the
 * device, its parent and that parent's adapter, sends command 36 with two zero bytes, and then
 * reads two bytes from RAM offset 0. The first byte holds the type and subtype, the second the
 * version. The decoded type is looked up in the device collection and shown by name when known, or
 * as raw numbers in a warning box when not.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using BaseAdapter;
using Core;
using Core.Commands;
using Core.Commands.Params;
using Core.Common;
using Core.DeviceTypes;
using Core.tree;

using Engine;
using Engine.Commands;
using Engine.Utils.TextGenerators;

using Localization;
using Telvanor.Configuration;

using MessageBox = Core.MessageBox;

namespace GarmeNex.Commands
{
    class GetProgrammVersion : BaseProgrammCommand
    {
        public GetProgrammVersion(string key): base(key)
        {
        }

        public override string GetIconKey()
        {
            return "GetProgrammVersion";
        }

        /// <summary>
        /// Обработка команды для полученных узлов.
        /// </summary>
        /// <param name="nodesGuid">Узлы для обработки.</param>
        /// <param name="parameters"></param>
        public override void ProcessCommand(IEnumerable<PairGuids> nodesGuid, BaseParams parameters)
        {
            // Nodes are handled one after another, with no PreCommandCheck before each.
            foreach (var pair in nodesGuid)
                SingleProcessCommand(pair.NodeGuid, parameters);
        }

        /// <summary>
        /// Обработка команды для полученного узла.
        /// </summary>
        /// <param name="nodeGuid">Узел для обработки.</param>
        public void SingleProcessCommand(Guid nodeGuid, BaseParams parameters)
        {
            // currNode, segmentNode, currInfo and Adapter are instance fields, so each call
            // overwrites the values left by the previous node.
            currNode = dc.GetNode(this, nodeGuid) as DeviceTreeNode;
            segmentNode = currNode.Parent as DeviceTreeNode;
            currInfo = currNode.Info as LonDevice;
            Adapter = ApplicationManager.Instance.GetAdapter(segmentNode.Guid);

            // Without an adapter, only a log entry is written; no box is shown and result keeps
            // its previous value.
            if (Adapter == null)
            {
                log.Error(LocStrings.Localization.ProgrammID629.LocKey(), true);
                return;
            }
            // The reply to command 36 is not checked, and result is set to OkResult before the
            // read, so it stays OK even when the read fails.
            base.Adapter.SetCommand(currInfo.Addres, 36, new byte[2], 2);
            result = new OkResult();

            // The read must return a message with data; otherwise an error box is shown and
            // nothing is decoded.
            var version = GetInfo();
            // if we didn't get response then device is bad
            if (version == null || version.Data == null)
            {
                MessageBox.Show(LocStrings.Localization.FoundDeviceDialogID237.LocKey(), LocStrings.Localization.GetProgrammVersionID806.LocKey(), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            ShowInfo(version);
        }

        /// <summary>
        /// Получение информации об устройстве
        /// </summary>
        /// <returns>Полученное в ответ сообщение</returns>
        private BaseMessage GetInfo()
        {
            // Reads two bytes from offset 0 at the device's address; ShowInfo indexes both bytes
            // of Data.
            return base.Adapter.ReadRAM(currInfo.Addres, 2, 0);
        }

        /// <summary>
        /// Отображение сообщения
        /// </summary>
        /// <param name="msg">Текст сообщения</param>
        /// <param name="icon">Иконка сообщения</param>
        private static void ShowMessageOK(string msg, MessageBoxIcon icon)
        {
            MessageBox.Show(msg, LocStrings.Localization.GetProgrammVersionID891.LocKey(), MessageBoxButtons.OK, icon);
        }

        /// <summary>
        /// Отображение сообщения с программной версией
        /// </summary>
        /// <param name="msg">Полученное в ответ сообщение</param>
        private static void ShowInfo(BaseMessage msg)
        {
            // For example, Data[0] = 0x56 and Data[1] = 3 give type 22, subtype 2 and version 3.
            byte type = (byte)(msg.Data[0] & 0x1F);
            byte subtype = (byte)((msg.Data[0] >> 5) & 7);
            var desc = ApplicationManager.Instance.GetDevicesCollection().GetDeviceDescription(type, subtype);

            // A combination missing from the device collection is shown as a warning with the raw
            // type, subtype and version numbers.
            if (desc != null)
            {
                string s = string.Format(LocStrings.Localization.GetProgrammVersionID1173.LocKey(), desc.Name, msg.Data[1]);
                ShowMessageOK(s, MessageBoxIcon.Information);
            }
            else
            {
                string s = string.Format(LocStrings.Localization.GetProgrammVersionID647.LocKey(), type, subtype, msg.Data[1]);
                ShowMessageOK(s, MessageBoxIcon.Warning);
            }
        }
    }
}
