using System;
using System.ComponentModel;
using System.Windows.Forms;
using Core;
using Core.tree;
using DataManager;
using Engine.Commands;
using Localization;

namespace Engine.Dialogs
{
    /// <summary>
    /// Поток для программирования КСУ
    /// </summary>
    public class ProgrammProgressDialog : BaseProgressDialog
    {
        /// <summary>
        /// Устройство
        /// </summary>
        private readonly DeviceTreeNode currDevice;

        /// <summary>
        /// Узел
        /// </summary>
        private readonly CustomTreeNode currNodeToProgramming;

        /// <summary>
        /// Адаптер
        /// </summary>
        private readonly IAdapter currAdapter;

        /// <summary>
        /// Адрес выбранного КСУ
        /// </summary>
        private readonly IAddres newKsAddres;

        /// <summary>
        /// Адрес выбранного устройства
        /// </summary>
        private readonly IAddres newDeviceAddres;

        /// <summary>
        /// Обязательный конструктор
        /// </summary>
        private IContainer components;

        /// <summary>
        /// Создание потока
        /// </summary>
        /// <param name="ksNode">КСУ</param>
        /// <param name="currNode">узел</param>
        /// <param name="adapter">адаптер</param>
        /// <param name="newKsAddres">новый автомат считывания кода КСУ</param>
        /// <param name="newDeviceAddres">новый автомат считывания кода устройства</param>
        public ProgrammProgressDialog(CustomTreeNode ksNode, CustomTreeNode currNode, IAdapter adapter,
                                      IAddres newKsAddres, IAddres newDeviceAddres)
            : base(string.Format(Localization.LocString.KeyToString("ProgrammProgressDialog.Description"),
                                 currNode.Text))
        {
            // The base title is formatted from currNode.Text before this body runs, so currNode
            // must not be null.
            log = ApplicationManager.Instance.GetLogger();
            log.Info("Создано окно конфигурирования узла: {0}", currNode.Text);
            InitComponents();
            // Null when ksNode is not a DeviceTreeNode. ConfigLoader receives it as it is.
            currDevice = ksNode as DeviceTreeNode;
            currNodeToProgramming = currNode;
            currAdapter = adapter;
            this.newKsAddres = newKsAddres;
            this.newDeviceAddres = newDeviceAddres;
            btOK.Enabled = false;
            btCancel.Enabled = true;
        }

        /// <summary>
        /// Создание потока
        /// </summary>
        /// <param name="ksNode">КСУ</param>
        /// <param name="currNode">узел</param>
        /// <param name="adapter">адаптер</param>
        /// <param name="newKsAddres">новый автомат считывания кода КСУ</param>
        /// <param name="newDeviceAddres">новый автомат считывания кода устройства</param>
        /// <param name="showOkDialog">Показывать ли окно об успешном конфигурировании</param>
        /// <param name="multi">Показывать ли количество в быстром конфигурировании</param>
        public ProgrammProgressDialog(CustomTreeNode ksNode, CustomTreeNode currNode, IAdapter adapter,
                                      IAddres newKsAddres, IAddres newDeviceAddres, bool showOkDialog, bool multi)
            : this(ksNode, currNode, adapter, newKsAddres, newDeviceAddres)
        {
            // This runs after the chained constructor, so showOkDialog and, in fast mode,
            // description override what was set before.
            this.showOkDialog = showOkDialog;

            if (multi)
            {
                description = LocString.KeyToString("ProgrammProgressDialog.Fast");
            }
        }

        /// <summary>
        /// Обработчик события: Окно появилось - запуск конфигурирования
        /// </summary>
        /// <param name="sender">отправитель</param>
        /// <param name="eventArgs">параметры</param>
        private void ProgrammProgressDialogShown(object sender, EventArgs eventArgs)
        {
            // If creating or starting ConfigLoader throws, a loader that was created is stopped,
            // and the dialog closes through the cancel path.
            try
            {
                log.Info("Так,мы начали программирование");
                // Progress goes to the inherited ChangeProgress and speed reports to OnShowSpeed.
                thread = new ConfigLoader(currDevice, currNodeToProgramming, currAdapter,
                                          ChangeProgress, OnShowSpeed, newKsAddres, newDeviceAddres);
                thread.Start();
            }
            catch (Exception)
            {
                if (thread != null)
                {
                    thread.Stop();
                }

                btCancel_Click(sender, eventArgs);
            }
        }

        /// <summary>
        /// Событие нажатие кнопки "ОК"
        /// </summary>
        /// <param name="sender">отправитель</param>
        /// <param name="e">параметры</param>
        private void ProgrammProgressDialogbtOKClick(object sender, EventArgs e)
        {
            base.btOK_Click(sender, e);   
        }

        /// <summary>
        /// Освобождение занятых ресурсов
        /// </summary>
        /// <param name="disposing">true - освобождать управляемые ресурсы</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Обязательный метод для поддержки конструктора - не изменяйте 
        /// содержимое данного метода при помощи редактора кода.
        /// </summary>
        private void InitComponents()
        {
            var resources = new ComponentResourceManager(typeof(ProgrammProgressDialog));
            SuspendLayout();
            // The handlers are attached only here. Without this call in the constructor, neither
            // OK nor Shown would be handled, and programming would never start.
            btOK.Click += ProgrammProgressDialogbtOKClick;
            Shown += ProgrammProgressDialogShown;
        }
    }
}
