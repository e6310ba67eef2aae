/*
 * Sends one four-byte address-management command for each selected device and leaves the bytes
 * that vary to subclasses. ProcessCommand resolves a target through GetTargetNodeGuid and skips
 * pairs whose target is empty or fails the checks. It then picks a table id from the device's kind
 * and packs it after the GetCommandType and GetPar bytes. It sends the data with code 33 and
 * passes the reply to CheckResult. GetStreletcTargetNodeGuid is a ready-made target resolver that
 * climbs the tree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Core.tree;
using Core.Common;
using Core;
using Core.Commands;
using Core.Commands.Params;
using Core.Managment;
using Core.Exceptions;
using Core.DeviceTypes;
using Localization;

namespace Engine.Commands.AddressManagment
{
    /// <summary>
    /// Базовая команда управления адресным устройством
    /// </summary>
    public abstract class CustomManageCommand : BaseProgrammCommand
    {
        protected CustomManageCommand()
        {
        }

        protected CustomManageCommand(string key)
            : base(key)
        {
        }

        /// <summary>
        /// Returns the node the command is checked against; Guid.Empty makes ProcessCommand skip
        /// the pair without sending anything.
        /// </summary>
        protected abstract Guid GetTargetNodeGuid(PairGuids pair);

        protected abstract byte GetCommandType();

        protected abstract byte GetPar();

        public override void ProcessCommand(IEnumerable<PairGuids> nodesGuid, BaseParams parameters)
        {
            int relaysCount = 0;
            foreach (PairGuids pair in nodesGuid)
            {
                Guid targetGuid = GetTargetNodeGuid(pair);
                if (targetGuid == Guid.Empty)
                    continue;

                // A failed check on the target, or NeedReinitialize returning true for CurrNode,
                // skips this device silently and moves on to the next pair.
                if (!PreCommandCheck(targetGuid, true).IsOk || NeedReinitialize(CurrNode))
                    continue;

                // The table id comes from the selected node, pair.NodeGuid, not from the target;
                // the cast throws if that node is not a DeviceTreeNode.
                DeviceTreeNode devNode = (DeviceTreeNode)ApplicationManager.Instance.GetDataController().GetNode(this, pair.NodeGuid);
                byte[] data = new byte[4];
                // Stays -1 only when an input-output device's current node is not found, and then
                // goes out as 0xFF 0xFF.
                int tableId = -1;

                // An output without its own relays falls through to the input-output test and then
                // to its plain TableID. An output with relays uses the first RelayOutputNode
                // child, and First throws if there is none.
                if (devNode.Info is IInput || devNode.Info is IManagment)
                    tableId = devNode.Info.TableID;
                else if (devNode.Info is IOutput && devNode.Info.HasOwnRelays(out relaysCount))
                    tableId = devNode.Nodes.OfType<RelayOutputNode>().First().Info.TableID;
                else if (devNode.Info is IInputOutput)
                {
                    CustomTreeNode currentNode = dc.GetNode(this, ((IInputOutput)devNode.Info).GetCurrentNode());
                    if (currentNode != null)
                        tableId = currentNode.Info.TableID;
                }
                else
                    tableId = devNode.Info.TableID;

                // Only the two low bytes are sent, in platform byte order. On a little-endian
                // machine, id 300 (0x012C) gives data = [type, par, 0x2C, 0x01], and ids above
                // 65535 lose their upper bytes.
                byte[] idBytes = BitConverter.GetBytes(tableId);
                data[0] = GetCommandType();
                data[1] = GetPar();
                data[2] = idBytes[0];
                data[3] = idBytes[1];

                BaseMessage response = Adapter.SetCommand(CurrentAddres, 33, data, data.Length);
                CheckResult(response);
            }
            // Set after the loop whatever CheckResult returned for each device, so a failed reply
            // surfaces only as the message box.
            result = new OkResult();
        }

        /// <summary>
        /// Проверка ответа устройства
        /// </summary>
        protected virtual bool CheckResult(BaseMessage resp)
        {
            // A missing reply, payload or address counts as failure: a localized error box is
            // shown and false is returned.
            if (resp == null || resp.Data == null || resp.Address == null)
            {
                Core.MessageBox.Show(LocString.KeyToString("ManageCommandErrorText"), LocString.KeyToString("ManageCommandErrorCaption"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Usable as a GetTargetNodeGuid override: returns the nearest SegmentDevTreeNode at or
        /// above the selected node. Throws ArgumentException when the climb reaches the root
        /// without finding one.
        /// </summary>
        protected Guid GetStreletcTargetNodeGuid(PairGuids pair)
        {
            CustomTreeNode node = ApplicationManager.Instance.GetDataController().GetNode(this, pair.NodeGuid);
            SegmentDevTreeNode segmentNode = FindSegmentNode(node);
            if (segmentNode == null)
                throw new ArgumentException();
            return segmentNode.Guid;
        }

        private static SegmentDevTreeNode FindSegmentNode(CustomTreeNode node)
        {
            CustomTreeNode current = node;
            // The start node counts if it already is a segment node; otherwise the loop stops at
            // the first segment ancestor or at the root, and the as-cast then yields null for a
            // non-segment root.
            while (!(current is SegmentDevTreeNode) && current.ParentNode != null)
                current = current.ParentNode;
            return current as SegmentDevTreeNode;
        }
    }
}
