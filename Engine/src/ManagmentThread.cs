using System;
using System.Collections.Generic;
using System.Threading;
using Core;
using Core.Common;
using Core.tree;
using Engine.Commands.Managment;
using Engine.Exceptions;
using Localization;

namespace Engine
{
    /// <summary>
    /// Поток выполнения команды управления (разделы, группы разделов, реле) контроллером сегмента.
    /// Посылка: [тип команды | 0x80 и длина пароля &lt;&lt; 4, если команду подаёт пользователь прибора]
    /// [номера узлов по PartitionSize байт, младший первым][адрес пользователя, 2 байта][пароль].
    /// Ответ: Data[0] &amp; 0xF0 == 0 - команда принята, иначе код ошибки.
    /// </summary>
    public class ManagmentThread : BaseConfigThread
    {
        private readonly ManagmentCommandProperties properties;
        /// <summary>
        /// Set only when a user node with UserInfo is found. It stays 0 otherwise, and the error
        /// texts still use it.
        /// </summary>
        private int userNumber;

        /// <summary>
        /// Создание потока
        /// </summary>
        /// <param name="ksNode">контроллер сегмента</param>
        /// <param name="adapter">адаптер</param>
        /// <param name="properties">параметры команды</param>
        /// <param name="changeProgress">ход работы</param>
        /// <param name="closeForm">закрытие окна</param>
        public ManagmentThread(DeviceTreeNode ksNode, IAdapter adapter, ManagmentCommandProperties properties, ChangeProgress changeProgress, CloseForm closeForm)
            : base(adapter, changeProgress, closeForm)
        {
            this.ksNode = ksNode;
            this.currNode = ksNode;
            this.properties = properties;
        }

        /// <summary>
        /// The payload is built before sending, so a failure there is caught below and nothing is
        /// sent. result becomes true only after the response is accepted.
        /// </summary>
        public override void ThreadProc()
        {
            try
            {
                StartProcess(LocString.KeyToString("ManagmentThread.Start"));
                DeviceCustomInfo ksInfo = ksNode.GetDeviceInfo();
                byte[] data = GetArray();
                ChangeGlobalProcess(50, string.Format(LocString.KeyToString("ManagmentThread.Send"), ksNode.Text));
                log.Info("Managment command {0}, type {1} to {2}: {3}", properties.Command, properties.ManagmentCommandType, ksNode.Text, Utils.Arrays.ArrayToString(data));
                BaseMessage response = adapter.SetCommand(ksInfo.Addres, properties.Command, data, data.Length);
                string error = CheckResult(response);
                if (error != null)
                {
                    log.Error(error);
                    EndProcessWithError(error);
                    return;
                }
                result = true;
                EndProcess(LocString.KeyToString("ManagmentThread.Done"));
            }
            catch (ThreadAbortException)
            {
                log.Error("Managment command was stopped");
            }
            catch (StopConfigThreadException)
            {
                log.Error("Managment command was stopped");
            }
            catch (IncorrectUserException ex)
            {
                log.Error(ex.Message);
                EndProcessWithError(ex.Message);
            }
            catch (Exception ex)
            {
                log.Error("Managment command failed", ex);
                EndProcessWithError(LocString.KeyToString("ManagmentThread.Abort"));
            }
        }

        /// <summary>
        /// Посылка команды
        /// </summary>
        private byte[] GetArray()
        {
            List<int> numbers = new List<int>();
            // Nodes that are not found, or that have no Info, are skipped silently, so the body
            // can hold fewer numbers than NodesGuid has entries.
            foreach (PairGuids pair in properties.NodesGuid)
            {
                CustomTreeNode node = dc.GetNode(this, pair.NodeGuid);
                if (node != null && node.Info != null)
                    numbers.Add(node.Info.Number);
            }
            int size = properties.PartitionSize;
            HWUserTreeNode userNode = properties.UserGuid == Guid.Empty ? null : dc.GetNode(this, properties.UserGuid) as HWUserTreeNode;
            byte[] password = new byte[0];
            if (userNode != null && userNode.UserInfo != null)
            {
                userNumber = userNode.Info.Number;
                int length = 0;
                byte[] userPassword = userNode.UserInfo.Password ?? new byte[0];
                // The password ends at the first 0xFF or after 7 bytes, so its length fits in
                // header bits 4–6. For example, {0x31, 0x32, 0xFF, ...} gives length 2.
                while (length < userPassword.Length && length < 7 && userPassword[length] != 0xFF)
                    length++;
                password = new byte[length];
                Array.Copy(userPassword, password, length);
            }
            int body = numbers.Count * size;
            // Size is 1 + nodes * PartitionSize, plus 2 + password length when a user is set. With
            // 3 nodes, PartitionSize 2 and a 4-byte password: 1 + 6 + 2 + 4 = 13.
            byte[] data = new byte[1 + body + (userNode != null ? 2 + password.Length : 0)];
            // The command type occupies only the low nibble; the high bits are left for the user
            // flag and the password length.
            data[0] = (byte)(properties.ManagmentCommandType & 0x0F);
            for (int i = 0; i < numbers.Count; i++)
                for (int b = 0; b < size; b++)
                    data[1 + i * size + b] = (byte)(numbers[i] >> (8 * b));
            if (userNode != null)
            {
                // Type 3 with a 4-byte password gives 0x03 | 0x80 | 0x40 = 0xC3.
                data[0] |= (byte)(0x80 | (password.Length << 4));
                // The user number is sent as two bytes, low byte first; bits above 16 are dropped.
                data[1 + body] = (byte)(0xFF & userNumber);
                data[2 + body] = (byte)(0xFF & (userNumber >> 8));
                Array.Copy(password, 0, data, 3 + body, password.Length);
            }
            return data;
        }

        /// <summary>
        /// Разбор ответа: null - команда принята, иначе текст ошибки
        /// </summary>
        private string CheckResult(BaseMessage response)
        {
            // A null, dataless or empty response is reported as no answer.
            if (response == null || response.Data == null || response.Data.Length == 0)
                return string.Format(LocString.KeyToString("ManagmentThread.NoAnswer"), ksNode.Text);
            byte[] data = response.Data;
            // Only the high nibble is tested; the low nibble of an accepted reply is ignored.
            if ((data[0] & 0xF0) == 0)
                return null;
            // Both bits set are tested before the single bits, so this check must stay first. The
            // reported value is Data[1] + 1, or 1 if the byte is missing.
            if ((data[0] & 0x30) == 0x30)
                return string.Format(LocString.KeyToString("DifferentStatusFormat"), (data.Length > 1 ? data[1] : 0) + 1);
            if ((data[0] & 0x10) > 0)
                return LocString.KeyToString("FunctionNotSupported");
            // PartitionType chooses between the area-group and issue messages.
            if ((data[0] & 0x20) > 0)
                return properties.PartitionType
                           ? string.Format(LocString.KeyToString("NoSuchAreaGroup"), userNumber)
                           : string.Format(LocString.KeyToString("NoSuchIssue"), userNumber);
            if ((data[0] & 0x40) > 0)
                return LocString.KeyToString("TimeTempering");
            // A code with only 0x80 set reaches here and is reported as 128.
            return string.Format(LocString.KeyToString("UnrecognizedError"), data[0] & 0xF0);
        }
    }
}
