/*
 * Two programmer commands act on devices selected in the tree. LeaveDomain handles each selected
 * node in turn: it picks the device address, switches encryption off first when the address has a
 * crypto key, asks the adapter to leave the domain, and then runs a follow-up command with a fixed
 * Guid on the same node. LockKSG finds the segment controller node for each selection. It then
 * writes a sixteen-byte block to ROM, holding a timestamp and the adapter NID when blocking, or
 * zeros when unblocking. Both work on a node only after PreCommandCheck reports it as OK.
 */
using System;
using System.Collections.Generic;

using Core;
using Core.Commands;
using Core.Commands.Params;
using Core.Common;
using Core.tree;
using Localization;

namespace Engine.Commands
{
    public class LeaveDomain : BaseProgrammCommand
    {
        public override string GetIconKey()
        {
            return "";
        }

        public override void ProcessCommand(IEnumerable<PairGuids> nodesGuid, BaseParams parameters)
        {
            // Nodes are handled one at a time, so a node that fails its checks is skipped without
            // stopping the rest.
            foreach (var nodeGuids in nodesGuid)
                SingleProcessCommand(nodeGuids.NodeGuid, parameters);
        }

        public void SingleProcessCommand(Guid nodeGuid, BaseParams parameters)
        {
            if (!PreCommandCheck(nodeGuid).IsOk)
                return;

            var addNumber = 0;
            // An IntParams value picks which address of a multi-address device is used; any other
            // parameter type, or null, leaves index 0.
            var addresNumberParams = parameters as IntParams;
            if (addresNumberParams != null)
                addNumber = addresNumberParams.Value;

            var multiple = currInfo as IMultipleAddress;
            if (multiple != null)
            {
                var addr = multiple.GetAddres(addNumber);
                // A missing address or an address without a NID ends the node quietly, with no log
                // entry and no follow-up command.
                if (addr == null || addr.GetNID() == null)
                    return;
                // When the address carries a crypto key, switching encryption must succeed first;
                // on failure the error is logged and neither LeaveDomain nor the follow-up command
                // runs.
                if ((addr.GetCryptoKey() != null && !Adapter.SwitchEncript(addr, null, true, true)))
                {
                    log.Error(LocString.KeyToString("LowerLevelCryptoFail"), true, addr);
                    return;
                }
                
                //Адрес интерфейса для устройства
                var nd = nf.CreateAddres(currInfo, addr.GetNID());
                Adapter.LeaveDomain(nd);
                // After the leave request, the device's current address index goes back to the
                // first entry.
                multiple.SetCurrentAddresesIndex(0);

            }
            else
            {
                if ((currInfo.Addres.GetCryptoKey() != null && !Adapter.SwitchEncript(currInfo.Addres, null, true, true)))
                {
                    log.Error(LocString.KeyToString("LowerLevelCryptoFail"), true, currInfo.Addres);
                    return;
                }
                //Адрес интерфейса для устройства
                var multipleAddress = nf.CreateAddres(currInfo, currInfo.Addres.GetNID());
                Adapter.LeaveDomain(multipleAddress);
            }
            // Reached only when no check above returned early; the command with this fixed Guid
            // runs on the same node with a false flag.
            ApplicationManager.Instance.GetProgrammer().Run(new Guid("9A899F46-DC6A-469b-937D-4008414B49CA"), nodeGuid, new BoolParams(false));
        }
    }

    /// <summary>
    /// Комманда "Блокировка КСГ"
    /// </summary>
    public class LockKSG : BaseProgrammCommand
    {
        public override string GetIconKey()
        {
            return "lock-icon";
        }

        public override void ProcessCommand(IEnumerable<PairGuids> nodesGuid, BaseParams parameters)
        {
            // This is a direct cast, so parameters that are not BoolParams throw
            // InvalidCastException, and null throws when Value is read.
            bool needBlock = ((BoolParams)parameters).Value;
            foreach (var node in nodesGuid)
            {
                //Находим ветку КСГ
                var ksg = dc.GetSegmentControllerNode(this, node.NodeGuid);
                //Выполняем предварительные действия
                if (!PreCommandCheck(ksg.Guid, true, false).IsOk) 
                    continue;
                //Если КСГ не требует переинициализации то выполняем команду
                if (!NeedReinitialize(CurrNode))
                {
                    //Массив для блокирваки/разблокирвки
                    var b = new byte[16];
                    //Если нужно залочить, выставляем дату блокировки
                    if (needBlock)
                    {
                        // The year is stored as an offset from 2000, and month and day are stored
                        // zero-based: month 1 and day 1 both become 0, and a year of 2000+n
                        // becomes n.
                        var dt = DateTime.Now;
                        b[0] = (byte)(dt.Year - 2000);
                        b[1] = (byte)(dt.Month - 1);
                        b[2] = (byte)(dt.Day - 1);
                        b[3] = (byte)dt.Hour;
                        b[4] = (byte)dt.Minute;
                        b[5] = (byte)dt.Second;
                        //Дописываем NID администратора для младшего уровня
                        var nidAdm = Adapter.GetAdapterNid().GetNID();
                        // The NID is copied in from offset 6, so it must be at most 10 bytes long
                        // to fit the 16-byte buffer, or Array.Copy throws.
                        Array.Copy(nidAdm, 0, b, 6, nidAdm.Length);
                    }
                    // When no blocking is requested, all 16 bytes stay zero and that block is
                    // written. The target is CurrentAddres rather than the ksg variable.
                    Adapter.WriteROM(CurrentAddres, b, b.Length, 0x20);
                }
            } 
            // The result is OK even when some nodes were skipped by the checks above.
            result = new OkResult();
        }
    }
}
