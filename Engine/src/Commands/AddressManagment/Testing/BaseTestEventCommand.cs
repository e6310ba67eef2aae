/*
 * Base for the test-event commands. Each device's command is checked against its segment's
 * controller node, the parameter byte is the subclass's event number, and the type byte is asked
 * of the user.
 */
using System;
using System.Windows.Forms;
using Core;
using Core.Commands;
using Core.Common;
using Core.DeviceTypes;
using Core.Exceptions;
using Core.Managment;
using Core.tree;
using Core.Commands.Params;
using Localization;

namespace Engine.Commands.AddressManagment.Testing
{
    public abstract class BaseTestEventCommand : CustomManageCommand
    {
        #region CustomManageCommand methods

        protected override Guid GetTargetNodeGuid(PairGuids pair)
        {
            CustomTreeNode devNode = dc.GetNode(this, pair.NodeGuid);
            return dc.GetSegmentControllerNode(this, devNode.SegmentGuid).Guid;
        }

        /// <summary>
        /// Shows the dialog modally on every call, so once per device. "New" gives 7; anything
        /// else, including closing the form, gives 6. For Event24 with new: data[0]=7, data[1]=24.
        /// </summary>
        protected override byte GetCommandType()
        {
            byte res;
            using (SelectEventTypeDialog seted = new SelectEventTypeDialog())
            {
                seted.ShowDialog();
                res = seted.IsNewEvent ? (byte)7 : (byte)6;
            }
            return res;
        }
        #endregion
    }
}
