/*
 * Removes user groups and users from the model. When the data model is Initializing, group number
 * 1 and user number 0 are kept, while SYS user groups are always removed. For a real user (not a
 * dummy) outside silent mode in Initializing mode, the user is asked first, and a Yes runs a fixed
 * programmer command on that node before removal. The node is removed whether the answer is Yes or
 * No.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Core;
using Core.Common;
using Core.tree;
using Core.tree.TreeBuilders;
using Engine;
using Engine.Commands;
using Localization;
using MessageBox = Core.MessageBox;

namespace GarmeNex.Commands.Remove.RemoveVisitors
{
    #region HWUserRemoveVisitor
    internal class HWUserRemoveVisitor : RemoveVisitor
    {
        #region Constructors
        public HWUserRemoveVisitor(DataController controller, bool silentMode)
            : base(controller, silentMode)
        {
        }

        #endregion
        #region Methods
        protected override int GetViewMode()
        {
            return 0x5;
        }
        public override void Visit(CustomTreeNode context, HWUserGroupTreeNode node)
        {
            // The protected group number applies only in Initializing mode. In any other mode,
            // group 1 is removed like the rest.
            if (dataController.GetDataModelType() == BuilderTypeEnum.Initializing)
            {
                if (node.Info.Number == 1)
                {
                    return;
                }
            }
            RemoveFromModel(node);
        }
        public override void Visit(CustomTreeNode context, SYSUserGroupTreeNode node)
        {
            RemoveFromModel(node);
        }
        public override void Visit(CustomTreeNode context, HWUserTreeNode node)
        {
            if (dataController.GetDataModelType() == BuilderTypeEnum.Initializing)
            {
                // User number 0 survives only in Initializing mode, and the return skips both the
                // prompt and the removal.
                if (node.Info.Number == 0)
                {
                    return;
                }
            }
            // Dummy nodes skip the prompt and go straight to removal.
            bool isDummy = (node.State & TreeNodeState.Dummy) == TreeNodeState.Dummy;
            if (isDummy == false && SilentMode == false)
            {
                if (dataController.GetDataModelType() == BuilderTypeEnum.Initializing)
                {
                    // Only a Yes answer triggers the programmer run. No still falls through to
                    // removal below.
                    if (MessageBox.Show(LocString.KeyToString("@+HWUserRemoveVisitorID1151"), LocString.KeyToString("@+HWUserRemoveVisitorID1146"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        List<PairGuids> l = new List<PairGuids>() {new PairGuids(node.Guid)};
                        // The programmer runs a command chosen by a fixed guid on a list holding
                        // just this node, with BoolParams(true).
                        ApplicationManager.Instance.GetProgrammer().Run(new Guid("A0E8E991-9033-48a8-8205-94B227FAF474"), l, new Core.Commands.Params.BoolParams(true));
                    }
                }
            }
            // Removal happens after the optional programmer run, on every path that did not return
            // earlier.
            RemoveFromModel(node);
        }
        #endregion
    }
    #endregion
}
