using System;
using Core;
using Core.tree;
using Localization;

namespace Engine.Dialogs
{
    /// <summary>
    /// Диалог очистки конфигурации устройства: запускает поток ConfigCleaner и показывает его ход.
    /// </summary>
    public class ClearProgressDialog : BaseProgressDialog
    {
        /// <summary>
        /// Контроллер сегмента
        /// </summary>
        private readonly DeviceTreeNode ksNode;

        /// <summary>
        /// Очищаемое устройство
        /// </summary>
        private readonly DeviceTreeNode currNode;

        /// <summary>
        /// Адаптер
        /// </summary>
        private readonly IAdapter adapter;

        /// <summary>
        /// Адрес, по которому устройство отвечает сейчас (null - адрес из конфигурации)
        /// </summary>
        private readonly IAddres newDeviceAddres;

        /// <summary>
        /// Создание диалога
        /// </summary>
        /// <param name="ksNode">КС</param>
        /// <param name="currNode">очищаемое устройство</param>
        /// <param name="adapter">адаптер</param>
        /// <param name="newDeviceAddres">адрес устройства</param>
        public ClearProgressDialog(DeviceTreeNode ksNode, DeviceTreeNode currNode, IAdapter adapter, IAddres newDeviceAddres)
            : base(string.Format(LocString.KeyToString("ClearProgressDialog.Description"), currNode.Text))
        {
            log.Info("Создано окно очистки устройства: {0}", currNode.Text);
            this.ksNode = ksNode;
            this.currNode = currNode;
            this.adapter = adapter;
            this.newDeviceAddres = newDeviceAddres;
            // OK starts disabled, so the dialog cannot be confirmed before the cleaning thread has
            // run; Cancel stays available throughout.
            btOK.Enabled = false;
            btCancel.Enabled = true;
            btOK.Click += ClearProgressDialogBtOKClick;
            // Cleaning starts only once the window is shown, so ChangeProgress always has a
            // displayed form to report into.
            Shown += ClearProgressDialogShown;
        }

        /// <summary>
        /// Окно появилось - запуск очистки
        /// </summary>
        private void ClearProgressDialogShown(object sender, EventArgs e)
        {
            try
            {
                thread = new ConfigCleaner(ksNode, currNode, adapter, ChangeProgress, newDeviceAddres);
                thread.Start();
            }
            catch (Exception)
            {
                // If the ConfigCleaner constructor throws, thread keeps its earlier value (null on
                // first show), so it is stopped only when one exists.
                if (thread != null)
                {
                    thread.Stop();
                }

                // A start failure is swallowed and the dialog closes through the same path as the
                // Cancel button.
                btCancel_Click(sender, e);
            }
        }

        /// <summary>
        /// Нажатие кнопки "ОК"
        /// </summary>
        private void ClearProgressDialogBtOKClick(object sender, EventArgs e)
        {
            base.btOK_Click(sender, e);
        }
    }
}
