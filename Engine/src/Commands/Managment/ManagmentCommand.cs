/*
 * Abstract base for management commands that talk to the panel. GetArray builds the outgoing data
 * buffer and, when authorization is on, appends the user number and password. CheckResult decodes
 * the status byte of the reply and shows an error box for each failure. The two share
 * panelBshes8Address: GetArray stores the user number in it, and CheckResult prints it in its "no
 * such" messages. GetParametrs supplies the current user's Guid, and NeedInvalidate keeps tree
 * nodes from being refreshed afterwards.
 */
using System;
using Telvanor.Configuration;
using Core;
using Core.Commands;
using Core.Commands.Params;
using Core.tree;
using Core.tree.TreeBuilders;
using Localization;
using System.Windows.Forms;

namespace Engine.Commands.Managment
{
    /// <summary>
    /// Абстрактная команда управления
    /// </summary>
    public abstract class ManagmentCommand : BaseProgrammCommand
    {
        protected ManagmentCommand()
        {
        }

        protected ManagmentCommand(string key)
            : base(key)
        {
        }

        /// <summary>
        /// Holds the number of the user node from the last authorized GetArray call. It stays 0
        /// until such a call is made.
        /// </summary>
        private int panelBshes8Address;

        /// <summary>
        /// Получает пар с параметрами
        /// </summary>
        protected byte[] GetArray(Guid userGuid, bool authOn, int partitionNumber, int partitionSize)
        {
            byte[] data;
            // With authorization the layout is: a header byte, then partitionNumber*partitionSize
            // parameter bytes, then two bytes of user number (low byte first), then the password.
            // Without authorization, only the header and parameter bytes are present.
            if (authOn)
            {
                var userNode = dc.GetNode(this, userGuid) as HWUserTreeNode;
                if (userNode == null || userNode.UserInfo == null)
                {
                    // A missing user node, or one without UserInfo, aborts the build with an
                    // exception instead of sending a request without credentials.
                    throw new ManagementUserAbscentException();
                }
                panelBshes8Address = userNode.Info.Number;
                var reall = 0;
                // The password length counts bytes up to the first 0xFF; if there is no 0xFF, the
                // whole array is used.
                foreach (var b in userNode.UserInfo.Password)
                {
                    if (b == 0xff)
                    {
                        break;
                    }
                    reall++;
                }
                // Example: 8 partitions of size 1 and a 4-byte password give 8+1+2+4 = 15 bytes.
                // The header is 0x80 | (4<<4) = 0xC0, the user number sits at indexes 9 and 10,
                // and the password at 11 to 14.
                data = new byte[partitionNumber*partitionSize + 1 + 2 + reall];
                data[0] |= (byte) (reall << 4);
                data[0] |= 0x80;
                data[partitionNumber*partitionSize + 1] = (byte) (0xFF & panelBshes8Address);
                data[partitionNumber*partitionSize + 2] = (byte) (0xFF & (panelBshes8Address >> 8));
                for (var i = 0; i < reall; i++)
                {
                    data[partitionNumber*partitionSize + 3 + i] = userNode.UserInfo.Password[i];
                }
            }
            else
            {
                // The parameter area is left zeroed here in both branches.
                data = new byte[partitionNumber*partitionSize + 1];
            }
            return data;
        }

        protected bool CheckResult(BaseMessage resp, bool isGroup)
        {
            // A null or empty reply is treated as a failure, with a message box and a false
            // result.
            if (resp == null || resp.Data == null || resp.Data.Length == 0)
            {
                Core.MessageBox.Show(LocString.KeyToString("AnalizeFiltersResult"),
                    LocString.KeyToString("AnalizeFailure"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            var data = resp.Data;
            // Any bit in the high nibble of the first byte means failure; a zero high nibble
            // returns true.
            if ((data[0] & 0xF0) != 0)
            {
                string message;
                // The combined 0x30 test must come before the single-bit 0x10 and 0x20 tests, or
                // that case would be taken by one of them. It reads data[1], shown as data[1]+1,
                // so 2 is shown as 3.
                if ((data[0] & 0x30) == 0x30)
                {
                    var count = data[1] + 1;
                    message = string.Format(LocString.KeyToString("DifferentStatusFormat"), count);
                }
                else if ((data[0] & 0x10) > 0)
                {
                    message = LocString.KeyToString("FunctionNotSupported");
                }
                else if ((data[0] & 0x20) > 0)
                {
                    // isGroup picks the group or partition wording. Both use the user number
                    // stored by GetArray.
                    message = isGroup
                                  ? string.Format(LocString.KeyToString("NoSuchAreaGroup"), panelBshes8Address)
                                  : string.Format(LocString.KeyToString("NoSuchIssue"), panelBshes8Address);
                }
                else if ((data[0] & 0x40) > 0)
                {
                    message = LocString.KeyToString("TimeTempering");
                }
                else
                {
                    // Any other high-nibble value, for example 0x80 alone, is shown as a number.
                    message = string.Format(LocString.KeyToString("UnrecognizedError"), data[0] & 0xF0);
                }
                Core.MessageBox.Show(message, LocString.KeyToString("AnalizeFailure"), MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Возвращает параметры команды
        /// </summary>
        public override BaseParams GetParametrs()
        {
            // The command runs on behalf of the user currently set in the configuration.
            return new ManagmentParams(Configuration.Instance.CurrentUser.GetUserGuid());
        }

        /// <summary>
        /// Нужно ли обновлять состояние нод дерева после выполнения
        /// </summary>
        public override bool NeedInvalidate()
        {
            return false;
        }
    }
}
