/*
 * Shared base for commands that import a file into a device node. For each selected node the user
 * picks a file, and the node is looked up as a DeviceTreeNode and stored in currNode. The
 * subclass's Import then does the work, and the node is selected again. Errors become message
 * boxes rather than being rethrown.
 */
using System;
using System.Collections.Generic;
using Core.Commands;
using Core.tree;
using System.Windows.Forms;
using Core.Commands.Params;
using Core.Common;
using Localization;
using Core.Exceptions;
namespace Engine.Commands
{
    public abstract class BaseImportHex : BaseCommand
    {
        protected BaseImportHex()
        {
        }

        protected BaseImportHex(string key)
            : base(key)
        {
        }

        #region Методы
        #region Поля и свойства
        /// <summary>
        /// Set just before Import so the subclass can read the target node; it still holds the last
        /// node after the call.
        /// </summary>
        protected DeviceTreeNode currNode;
        #endregion
        public abstract void Import(string fileName); 
        public override string GetIconKey()
        {
            return "icon_ImportHEX.ico";
        }
        private static String GetFileName()
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Filter = LocString.KeyToString("BaseImportDialogFilter");
            if (DialogResult.OK == ofd.ShowDialog())
                return ofd.FileName;
            // An empty string signals a cancelled dialog, which the caller treats as nothing to
            // do.
            return String.Empty;
        }
        public override void ProcessCommand(IEnumerable<PairGuids> nodesGuid, BaseParams parameters)
        {
            PairGuids pair = new PairGuids();

            foreach (PairGuids item in nodesGuid)
            {
                pair = item;
                InternalProccess(pair.NodeGuid, parameters);
            }
        }
        private void InternalProccess(Guid nodeGuid, BaseParams parameters)
        {
            string fileName = null;
            try
            {
                if(null ==  (fileName = GetFileName()) || String.IsNullOrEmpty(fileName))
                    return;
                currNode = ApplicationManager.Instance.GetDataController().GetNode(this, nodeGuid) as DeviceTreeNode;
                // A missing node, or one that is not a DeviceTreeNode, falls into the general
                // catch and is reported as a file-open error.
                if (currNode == null) throw new ApplicationException();
                Import(fileName);
                // Reached only if Import returned without throwing.
                ApplicationManager.Instance.GetDataController().SelectNode(this,nodeGuid, 1);
            }
            catch (AddNodeException ex)
            {
                MessageBox.Show(ex.Message, LocString.KeyToString("ErrorMessage"),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch
            {
                // For example, a failure after a file was chosen shows ErrorOpenConfigFile
                // formatted with that file's path.
                String errorMsg = String.IsNullOrEmpty(fileName) ? LocString.KeyToString("IncorrectFileName")
                    : String.Format(LocString.KeyToString("ErrorOpenConfigFile"), fileName);
                MessageBox.Show(errorMsg, LocString.KeyToString("ErrorMessage"),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        #endregion
        public override BaseParams GetParametrs()
        {
            return new BaseParams();
        }
    }
}
