/*
 * Reads the device clock through the adapter and rewrites it with the host's local time when the
 * two differ by more than two seconds or the stored bytes don't form a valid date. ProcessCommand
 * either runs SingleProcessCommand per node here or hands the whole node list to the programmer's
 * command executor.
 */
using System;
using System.Collections.Generic;
using Core;
using Core.Commands;
using Core.Commands.Params;
using Core.Common;
using Core.tree;

namespace Engine.Commands
{
    /// <summary>
    /// Команда синхронизации времени в устройстве.
    /// </summary>
    public class SyncTime : BaseProgrammCommand
    {
        public SyncTime(string key)
            : base(key)
        {
        }

        /// <summary>
        /// Получить ключ меню иконки на кнопке.
        /// </summary>
        /// <returns>Ключ или пустая строка, если иконка не нужна.</returns>
        public override string GetIconKey()
        {
            return "iconKey_SyncTime";
        }

        /// <summary>
        /// Обработка команды.
        /// </summary>
        /// <param name="nodesGuid">Список пар узлов.</param>
        /// <param name="parameters">Параметры команды.</param>
        public override void ProcessCommand(IEnumerable<PairGuids> nodesGuid, BaseParams parameters)
        {
            // Nodes are handled one by one in this process for RemoteUser or Local applications,
            // or when the programmer has no CommandExecutor; otherwise the whole list goes to that
            // executor in one call.
            if (ApplicationManager.Instance.ApplicationType == ApplicationType.RemoteUser ||
                ApplicationManager.Instance.ApplicationType == ApplicationType.Local ||
                ApplicationManager.Instance.GetProgrammer().CommandExecutor == null)
            {
                foreach (PairGuids pair in nodesGuid)
                {
                    SingleProcessCommand(pair.NodeGuid, parameters);
                }
            }
            else
            {
                var processor = ApplicationManager.Instance.GetProgrammer();
                // The fixed GUID identifies this operation to the executor, which gets the node
                // pairs and parameters unchanged.
                processor.CommandExecutor.ExecuteCommand(new Guid("{09E7C970-BFA0-4385-999D-2A9EBF3F58D9}"), nodesGuid, parameters);
            }
        }

        /// <summary>
        /// Обработка единичной команды
        /// </summary>
        /// <param name="nodeGuid">Guid узла для которого выполняется команда</param>
        /// <param name="parameters">Входные параметры</param>
        public void SingleProcessCommand(System.Guid nodeGuid, BaseParams parameters)
        {
            // Only a BoolParams whose Value is false passes false as the second argument of the
            // check; null or other parameter types use the default overload. A failed check
            // returns without touching result.
            if (parameters as BoolParams != null)
            {
                var boolParams = (BoolParams)parameters;
                if (boolParams.Value == false)
                {
                    if (PreCommandCheckWithInitialize(nodeGuid, false).IsOk == false)
                    {
                        return;
                    }
                }
                else
                {
                    if (PreCommandCheckWithInitialize(nodeGuid).IsOk == false)
                    {
                        return;
                    }
                }
            }
            else
            {
                if (PreCommandCheckWithInitialize(nodeGuid).IsOk == false)
                {
                    return;
                }
            }

            var msg = Adapter.ReadRAM(CurrentAddres, 6, 13);
            if (msg == null || msg.Data == null)
            {
                return;
            }

            bool syncTime = false;
            try
            {
                byte[] arr = msg.Data;
                // The year is stored as an offset from 2000, and month and day are zero-based, so
                // 0 in those two slots means the first month and first day. Out-of-range bytes or
                // a reply shorter than six bytes throw, and the catch then forces a rewrite.
                var date = new DateTime(2000 + arr[0], arr[1] + 1, arr[2] + 1, arr[3], arr[4], arr[5]);
                TimeSpan tsp = DateTime.Now - date;
                // A gap of exactly 2 seconds keeps the device time; 3 seconds in either direction
                // rewrites it.
                syncTime = Math.Abs(tsp.TotalSeconds) > 2;
            }
            catch (Exception)
            {
                syncTime = true;
            }
            finally
            {
                if (syncTime)
                {
                    // Encodes the host time in the layout the read expects: year minus 2000, month
                    // and day minus one.
                    DateTime now = DateTime.Now;
                    byte[] arr = new byte[6];
                    arr[0] = (byte)(now.Year - 2000);
                    arr[1] = (byte)(now.Month - 1);
                    arr[2] = (byte)(now.Day - 1);
                    arr[3] = (byte)now.Hour;
                    arr[4] = (byte)now.Minute;
                    arr[5] = (byte)now.Second;

                    Adapter.SetCommand(CurrentAddres, 14, arr, arr.Length);
                }
            }

            // Reached only when the device answered the read, whether or not the time was
            // rewritten.
            result = new OkResult();
        }
    }
}
