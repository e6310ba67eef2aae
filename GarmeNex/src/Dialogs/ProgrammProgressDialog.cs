using System;
using System.Windows.Forms;
using System.ComponentModel;
using GarmeNex.Commands;
using Core;
using Core.tree;
using Engine;
using Engine.Dialogs;
using ConfigLoader = GarmeNex.Commands.ConfigLoader;
using Localization;

namespace GarmeNex.Dialogs
{
    /// <summary>
    /// Диалог процесса загрузки конфигурации КС и устройств
    /// </summary>
    public class ProgrammProgressDialog : BaseProgressDialog
    {
        /// <summary>
        /// Выбранная вершина на дереве
        /// </summary>
        private readonly DeviceTreeNode ksNode;

        /// <summary>
        /// Узел текущего устройства на дереве
        /// </summary>
        private readonly CustomTreeNode currNode;

        /// <summary>
        /// Адаптер с которым работает программа
        /// </summary>
        private readonly IAdapter adapter;

        /// <summary>
        /// Новый адрес КС для загрузки конфигурации
        /// </summary>
        private readonly IAddres newKsAddres;

        /// <summary>
        /// Новый адрес устройства для загрузки конфигурации
        /// </summary>
        private readonly IAddres newDeviceAddres;

        IContainer components;

        /// <summary>
        /// Конструктор
        /// </summary>
        public ProgrammProgressDialog(CustomTreeNode ksNode, CustomTreeNode currNode, IAdapter adapter,
            IAddres newKsAddres, IAddres newDeviceAddres)
            : base(string.Format(LocString.KeyToString("@+ProgrammProgressDialogID189"),
            currNode.Text))
        {
            // The logger is assigned before the first log call, which the base constructor does
            // not cover.
            log = ApplicationManager.Instance.GetLogger();
            log.Info("Создание диалога процесса загрузки конфигурации устройства {0}", currNode.Text);

            InitializeComponent();
            this.ksNode = ksNode as DeviceTreeNode;
            this.currNode = currNode;
            this.adapter = adapter;
            this.newKsAddres = newKsAddres;
            this.newDeviceAddres = newDeviceAddres;
            // OK starts disabled and Cancel enabled while loading has not finished.
            btOK.Enabled = false;
            btCancel.Enabled = true;
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        public ProgrammProgressDialog(CustomTreeNode ksNode, CustomTreeNode currNode, IAdapter adapter,
            IAddres newKsAddres, IAddres newDeviceAddres, bool showOkDialog, bool multi)
            : this(ksNode, currNode, adapter, newKsAddres, newDeviceAddres)

        {
            // The chained constructor runs first, so these values override its defaults.
            this.showOkDialog = showOkDialog;

            if (multi)
            {
                // With multi set, the description text is replaced by a shared text.
                this.description = LocString.KeyToString("@+KS_InfoID944");
            }
        }

        /// <summary>
        /// Событие возникающее при показе диалога
        /// </summary>
        private void ProgrammProgressDialog_Shown(object sender, EventArgs e)
        {
            try
            {
                log.Info("Запуск процесса загрузки конфигурации");
                // The loader is created on Shown, not in the constructor, so loading starts only
                // once the dialog is visible. Progress and speed come back through the two
                // callbacks.
                thread = new ConfigLoader(ksNode, currNode, adapter,
                        new ChangeProgress(ChangeProgress),
                        new ShowSpeed(OnShowSpeed),
                        newKsAddres, newDeviceAddres);
                thread.Start();
            }
            catch (Exception)
            {
                // On any exception, the loader is stopped if it was created, and the dialog closes
                // through the cancel handler. The exception is not rethrown.
                if (thread != null)
                {
                    thread.Stop();
                }
                btCancel_Click(sender, e);
            }
        }

        /// <summary>
        /// Освобождает все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Обработчик события закрытия диалога
        /// </summary>
        private void btOK_Click_1(object sender, EventArgs e)
        {
            base.btOK_Click(sender,e);
        }

        /// <summary>
        /// Wires the OK click and the Shown event, and Shown is what starts loading.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProgrammProgressDialog));
            this.SuspendLayout();
            // 
            // btOK
            // 
            this.btOK.Click += new System.EventHandler(this.btOK_Click_1);

            this.Shown += new System.EventHandler(this.ProgrammProgressDialog_Shown);
        }
    }
}
