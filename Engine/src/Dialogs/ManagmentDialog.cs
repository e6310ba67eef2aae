/*
 * Runs a management command on a device node behind a progress dialog. The constructor keeps the
 * node, adapter and command properties, and showing the form starts a ManagmentThread with them
 * that reports progress through ChangeProgress.
 */
using System;
using System.Windows.Forms;
using Core;
using Core.tree;
using Engine.Commands.Managment;
using Crad.Windows.Forms.Actions;
using Localization;

namespace Engine.Dialogs
{
    public class ManagmentDialog : BaseProgressDialog
    {
        private readonly IAdapter adapter;
        private readonly DeviceTreeNode device;
        private readonly ManagmentCommandProperties deviceCommandProperties;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// OK stays disabled and Cancel enabled while the thread works; ksNode must be a
        /// DeviceTreeNode, or device stays null.
        /// </summary>
        public ManagmentDialog(CustomTreeNode ksNode, IAdapter adapter, ManagmentCommandProperties commandProperties)
            : base(LocString.KeyToString("MANAGMENT_TITLE"))
        {
            InitializeComponent();
            device = ksNode as DeviceTreeNode;
            this.adapter = adapter;
            deviceCommandProperties = commandProperties;
            btOK.Enabled = false;
            btCancel.Enabled = true;
            showOkDialog = false;
        }

        private void Manager_Shown(Object sender, EventArgs e)
        {
            try
            {
                thread = new ManagmentThread(device, adapter, deviceCommandProperties, ChangeProgress, null);
                thread.Start();
            }
            catch (Exception)
            {
                // If starting fails, a thread that was already created is stopped, and the dialog
                // is left the same way the Cancel button leaves it.
                if (thread != null)
                {
                    thread.Stop();
                }
                btCancel_Click(sender, e);
            }
        }

        protected override void Dispose(Boolean disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Adjusts the base layout, hides the per-item progress bar and label, and wires up the
        /// Shown and OK handlers.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();
            btOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btOK.Location = new System.Drawing.Point(257, 60);
            btCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btCancel.Location = new System.Drawing.Point(338, 60);
            progressAll.Size = new System.Drawing.Size(401, 18);
            progressCurrent.Size = new System.Drawing.Size(401, 23);
            progressCurrent.Visible = false;
            labelCurrent.Location = new System.Drawing.Point(12, 86);
            labelCurrent.Visible = false;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            ClientSize = new System.Drawing.Size(425, 95);
            Name = "ManagmentDialog";
            Text = String.Empty;
            Shown += Manager_Shown;
            btOK.Click += btOK_Click;
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
