/*
 * A context-menu action that opens a modal information card for the management object of the first
 * selected node. Nodes with no management interface, or with an EmptyManagment one, open nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telvanor.GUI.Management.Forms;
using Core.Commands.Params;
using Core.Managment;
using Engine;
using Engine.Commands;
using Engine.Managment;
using Localization;
using Core.Common;
using Core.tree;

namespace Telvanor.GUI.Management.MenuBuilders.Actions
{

    public class SnowManagmentItemCard : AdditionalCommand
    {

        public override string GetIconKey()
        {
            return null;
        }

        public override void ProcessCommand(IEnumerable<PairGuids> nodesGuid, BaseParams parameters)
        {
            // Only the first pair's NodeGuid is used; any further selected nodes are ignored.
            if (nodesGuid == null || !nodesGuid.Any())
                return;
            CustomTreeNode node = ApplicationManager.Instance.GetDataController().GetNode(this, nodesGuid.First().NodeGuid);
            if (node == null)
                return;
            BaseManagment info = node.Info.GetManagmentInterface();
            if (info == null || info is EmptyManagment)
                return;
            BaseManagmentItemCard form;
            // Under the Locator application type the tree information form is used instead of the
            // item card; both are BaseManagmentItemCard.
            if (ApplicationManager.Instance.ApplicationType == ApplicationType.Locator)
                form = new Controls.TreeStates.ManagmentItemTreeInformation();
            else
                form = new ManagmentItemCard();

            // The finally block disposes the form even if SetObject or ShowDialog throws.
            try
            {
                form.SetObject(node.Guid, info.IsShowAutoUpdate());
                form.ShowDialog();

            }
            finally
            {
                form.Dispose();
            }
        }


        /// <summary>
        /// The action takes no parameters and has no icon key.
        /// </summary>
        public override BaseParams GetParametrs()
        {
            return null;
        }

        public override string GetCommandName()
        {
            return LocString.KeyToString("ACTION_SHOWMI");
        }
    }
}
