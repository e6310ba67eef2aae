using System;
using Core;
using Core.tree;
using Engine.Dialogs;
using Localization;

namespace Engine
{
    /// <summary>
    /// Диалог построения сегмента по конфигурации, считанной из его устройств: запускает поток
    /// SegmentConfigReader и показывает его ход. Result - сегмент считан.
    /// </summary>
    public class BuildSegmentProgressDialog : BaseProgressDialog
    {
        /// <summary>
        /// Сегмент
        /// </summary>
        private readonly CustomTreeNode segmentNode;

        /// <summary>
        /// Адаптер
        /// </summary>
        private readonly IAdapter adapter;

        /// <summary>
        /// Узел сетевого интерфейса сегмента (null - нет)
        /// </summary>
        private readonly CustomTreeNode adapterNode;

        /// <summary>
        /// Конфигурация считывается с устройств, адрес которых отличается от адреса сегмента (импорт)
        /// </summary>
        private readonly bool isImport;

        /// <summary>
        /// Построение сегмента через его сетевой интерфейс
        /// </summary>
        /// <param name="segmentNode">сегмент</param>
        /// <param name="adapter">адаптер</param>
        public BuildSegmentProgressDialog(CustomTreeNode segmentNode, IAdapter adapter)
            : this(segmentNode, adapter, ApplicationManager.Instance.GetAdapterNode(segmentNode.Guid), false)
        {
        }

        /// <summary>
        /// Построение сегмента
        /// </summary>
        /// <param name="segmentNode">сегмент</param>
        /// <param name="adapter">адаптер</param>
        /// <param name="adapterNode">узел сетевого интерфейса</param>
        /// <param name="isImport">устройства отвечают по другому адресу</param>
        public BuildSegmentProgressDialog(CustomTreeNode segmentNode, IAdapter adapter, CustomTreeNode adapterNode, bool isImport)
            : base(string.Format(LocString.KeyToString("BuildSegmentProgressDialog.Description"), segmentNode.Text))
        {
            log.Info("Создано окно построения сегмента: {0}", segmentNode.Text);
            this.segmentNode = segmentNode;
            this.adapter = adapter;
            this.adapterNode = adapterNode;
            this.isImport = isImport;
            // OK starts disabled while Cancel stays available during reading.
            btOK.Enabled = false;
            btCancel.Enabled = true;
            btOK.Click += BuildSegmentProgressDialogBtOKClick;
            // Reading starts on Shown rather than in the constructor, so the window is on screen
            // before progress arrives.
            Shown += BuildSegmentProgressDialogShown;
        }

        /// <summary>
        /// Окно появилось - запуск чтения сегмента
        /// </summary>
        private void BuildSegmentProgressDialogShown(object sender, EventArgs e)
        {
            try
            {
                // The reader gets ChangeProgress as its callback and is stored in thread before
                // Start, so the catch block can stop it if Start throws.
                thread = new SegmentConfigReader(segmentNode, adapter, adapterNode, ChangeProgress, isImport);
                thread.Start();
            }
            catch (Exception)
            {
                // thread is still null here when the SegmentConfigReader constructor threw, so
                // there is nothing to stop.
                if (thread != null)
                {
                    thread.Stop();
                }

                // Any failure to start reading goes through the cancel path instead of leaving the
                // dialog open.
                btCancel_Click(sender, e);
            }
        }

        /// <summary>
        /// Нажатие кнопки "ОК"
        /// </summary>
        private void BuildSegmentProgressDialogBtOKClick(object sender, EventArgs e)
        {
            // Forwards to the base OK handler.
            base.btOK_Click(sender, e);
        }
    }
}
