using System;
using System.Windows.Forms;
using Core;
using Core.Programmers;
using tree = Core.tree;

namespace Engine.Dialogs
{
    /// <summary>
    /// Диалог загрузки настроек
    /// </summary>
    public class ReadSettingsDialog : BaseProgressDialog
    {
        /// <summary>
        /// Узел.
        /// </summary>
        private readonly tree.DeviceTreeNode i2CStreamerNode;

        /// <summary>
        /// Узел
        /// </summary>
        private readonly tree.CustomTreeNode currNode;

        /// <summary>
        /// Адаптер подключения
        /// </summary>
        private readonly IAdapter adapter;

        private System.ComponentModel.IContainer components;
        
        #region Constructors

        /// <summary>
        /// Создает диалог; чтение настроек начинается при показе окна
        /// </summary>
        /// <param name="ksNode">Родительский узел. Может быть равен null.</param>
        /// <param name="currNode">Узел, из которого дозагружаем настройки</param>
        /// <param name="adapter">Адаптер</param>
        public ReadSettingsDialog(tree.CustomTreeNode ksNode, tree.CustomTreeNode currNode, IAdapter adapter, IAddres newDeviceAddres)
            : base(String.Format(Localization.LocString.KeyToString("00C7_engine_selfFormatString_settingsReading"), currNode.Text))
        {
            // Logger init
            log = ApplicationManager.Instance.GetLogger();
            log.Info("Read settings on node: {0}", currNode.Text);
            
            InitializeComponents();

            // Gets null when ksNode is null or is not a DeviceTreeNode, and that null is passed on
            // to SettingsReader.
            i2CStreamerNode = ksNode as tree.DeviceTreeNode;

            this.currNode = currNode;

            // ветка адаптера
            this.adapter = adapter;

            // OK starts disabled, and Cancel stays enabled so the user can abort while reading.
            btOK.Enabled = false;
            btCancel.Enabled = true;
        }
        #endregion

        #region Dialog events

        /// <summary>
        /// Read settings after dialog is shown
        /// </summary>
        private void ReadSettingsDialog_Shown(object sender, EventArgs e)
        {
            try 
            {
                log.Info("Starting reading settings thread");
                // The reader starts on Shown, not in the constructor, so the window is already
                // visible when ChangeProgress starts reporting.
                thread = new SettingsReader(i2CStreamerNode, currNode, adapter, ChangeProgress);
                thread.Start();
            }
            catch (Exception) 
            {
                // If the SettingsReader constructor threw, thread may still be null, so Stop is
                // called only when a reader exists.
                if (thread != null)
                {
                    thread.Stop();
                }
                // Any failure to start closes the dialog the same way the Cancel button does.
                base.btCancel_Click(sender, e);
            }
        }

        /// <summary>
        /// Подтвердить чтение настроек
        /// </summary>
        private void btOK_Click(object sender, EventArgs e)
        {
            base.btOK_Click(sender, e);
        }
        #endregion
        /// <summary>
        /// IDisposalbe interface member implementation
        /// </summary>
        /// <param name="disposing">True if disposing</param>
        protected override void Dispose(bool disposing)
        {
            // Managed components are released only on an explicit Dispose, not from a finalizer.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        private void InitializeComponents()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Text = "";

            this.Shown += new EventHandler(this.ReadSettingsDialog_Shown);
            this.btOK.Click += new System.EventHandler(this.btOK_Click);

        }
    }
}
