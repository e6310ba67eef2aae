/*
 * Reads device descriptors on a segment node through an adapter, running the work on the base
 * dialog's thread with `ChangeProgress` as its callback. The constructor checks the node chain and
 * logs any failure. It builds a `DescriptorsReader` only when every check passes. Showing the form
 * starts that reader, or closes the form if none was built. OK reports every node the reader
 * edited to the data controller before the base OK runs, and Cancel aborts the reader first.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Core;
using Core.Programmers;
using tree = Core.tree;
using Core.Logger;

namespace Engine.Dialogs
{
    /// <summary>
    /// Descriptors progress dialog window
    /// </summary>
    public class ReadDescriptorsProgressDialog : BaseProgressDialog
    {
        private System.ComponentModel.IContainer components = null;

        #region Constructors

        /// <summary>
        /// Construction with parameters
        /// </summary>
        /// <param name="currNode">Current node</param>
        /// <param name="adapter">Adapter</param>
        /// <param name="readWrite">True if need read and write device,
        /// false - otherwise</param>
        public ReadDescriptorsProgressDialog(tree.CustomTreeNode currNode,
            IAdapter adapter, bool readWrite)
            : base("00C8_engine_doYouReadSettings")
        {
            // Returns before the logger is fetched and before `InitializeComponents`. In that case
            // this class attaches none of its Shown or button handlers, and no reader is built
            // here.
            if (currNode == null || adapter == null)
            {
                return;
            }

            log = ApplicationManager.Instance.GetLogger();
            log.Info("Read descriptors on node: {0}", currNode.Text);

            // Initialisation Components
            InitializeComponents();

            #region Check info node

            // The node must be a `SegmentTreeNode`. A plain device node fails here and the error
            // is logged.
            tree.DeviceTreeNode node = currNode as tree.SegmentTreeNode;
            if (node == null)
            {
                log.Error("0115_engine_readI2cStreamerConfig_RealNodeIsNotSel",
                    true);
                return;
            }

            // The segment must sit directly under a `SystemTreeNode`.
            tree.DeviceTreeNode parent = currNode.Parent as tree.SystemTreeNode;
            if (parent == null)
            {
                log.Error("00CA_engine_settingsNotAvailable", true);
                return;
            }

            // The info serves only as a gate. The reader receives the node, not this object.
            DeviceCustomInfo deviceInfo = currNode.Info as DeviceCustomInfo;
            if (deviceInfo == null)
            {
                log.Error("00CB_engine_customInfoNotFound", true);
                return;
            }

            #endregion

            btOK.Enabled = false;
            btCancel.Enabled = true;

            // The reader is only built here. It starts in the Shown handler, once the window is
            // visible to receive progress.
            thread = new DescriptorsReader(node, adapter, ChangeProgress, readWrite);
        }

        #endregion
        
        #region Dialog events

        /// <summary>
        /// Начать чтение после показа формы
        /// </summary>
        private void ReadDescriptorsProgressDialog_Shown(object sender, EventArgs e)
        {
            // A null thread means a check in the constructor failed, so the form closes without
            // reading.
            if (thread == null)
            {
                Close();
                return;
            }
            log.Info("Starting reading settings thread");
            thread.Start();
        }

        /// <summary>
        /// Отменить чтение настроек
        /// </summary>
        private void btCancelReading_Click(object sender, EventArgs e)
        {
            // The reader is aborted before the base cancel runs, so no progress callbacks are left
            // pending.
            thread.Abort();
            btCancel_Click(sender, e);
        }

        #endregion

        #region Buttons events

        /// <summary>
        /// OK button click event handler
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event parameters</param>
        protected override void btOK_Click(object sender, EventArgs e)
        {
            DataController dataController = ApplicationManager.Instance.GetDataController();

            // The cast holds because the constructor only assigns a `DescriptorsReader`.
            List<Guid> editedList = ((DescriptorsReader)thread).GetEditedNodes();

            // The dialog is passed as the sender for each edited node. These notifications finish
            // before the base OK handler runs.
            foreach (Guid guid in editedList)
            {
                dataController.NodeEdited(this, guid);
            }

            base.btOK_Click(sender, e);

        }
        #endregion

        #region IDisposalbe interface members

        /// <summary>
        /// <see cref="Component.Dispose()">
        /// Component.Dispose() method</see>
        /// </summary>
        /// <param name="disposing">True if disposing</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion

        /// <summary>
        /// Attaches the cancel, OK and Shown handlers on top of the base dialog's controls. Shown
        /// is the hook that starts reading.
        /// </summary>
        private void InitializeComponents()
        {
            this.SuspendLayout();
            // 
            // btCancel
            // 
            this.btCancel.Click +=
                new System.EventHandler(this.btCancelReading_Click);
            //
            // btOK
            //
            this.btOK.Click +=
                new System.EventHandler(this.btOK_Click);
            // 
            // ReadDescriptorsProgressDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(388, 161);
            this.Name = "ReadDescriptorsProgressDialog";
            this.Text = "";

            this.Shown +=
                new EventHandler(this.ReadDescriptorsProgressDialog_Shown);

            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
