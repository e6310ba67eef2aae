/*
 * A dialog that runs batch programming of tree nodes on a ConfigLoader2 worker and shows overall
 * and per-node progress, success and failure counts, an error grid and an estimate of the
 * remaining time. The constructor builds the loader and wires three callbacks into it:
 * ChangeProgress for progress, CheckAndGetAdditionalParameters to vet each node Guid, and the
 * CommandCheckResult overload of InitDataTable to record each outcome. SetData must be called
 * before the form is shown, because it supplies the per-node delegate and the node list and sums
 * the time estimate. The Shown handler then starts the loader and sets isRun. While isRun is true
 * the form refuses to close, and completion, an error report or Cancel clears it. Callbacks from
 * the worker are marshalled onto the UI thread before they touch controls, counters or dataTable.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Windows.Forms;
using Core;
using Core.Common;
using Core.Logger;
using Core.Commands.Params;
using Core.tree;
using Crad.Windows.Forms.Actions;
using Engine.Commands;
using Localization;

namespace Engine.Dialogs
{
    /// <summary>
    /// Поток для программирования меню
    /// </summary>
    public class ProgrammMenyItemsProgressDialog : BaseOKCancelDialog
    {
        #region Свойства

        /// <summary>
        /// Логгер
        /// </summary>
        protected Logger log;

        /// <summary>
        /// Выполняется ли процедура
        /// </summary>
        protected bool isRun;

        /// <summary>
        /// Количество успешных программирований
        /// </summary>
        private int countOk;

        /// <summary>
        /// Количество неудачных программирований
        /// </summary>
        private int countFail;

        /// <summary>
        /// Время программирования
        /// </summary>
        private int programmingTime;

        /// <summary>
        /// Делегат для получения полей для паспорта и данных для программирования
        /// </summary>
        private Func<Guid, AdditionalParameters> data;

        /// <summary>
        /// Конфигуратор
        /// </summary>
        private readonly ConfigLoader2 configLoader;

        /// <summary>
        /// Таблица с данными
        /// </summary>
        private readonly DataTable dataTable = new DataTable();

        /// <summary>
        /// Обязательное поле
        /// </summary>
        private IContainer components;

        /// <summary>
        /// Описание процесса
        /// </summary>
        protected string description = string.Empty;

        /// <summary>
        /// Описание объекта для конфигурирования
        /// </summary>
        protected Label labelAll;

        /// <summary>
        /// Описание текущей операции
        /// </summary>
        protected Label labelCurrent;

        /// <summary>
        /// Прогресс текущей операции
        /// </summary>
        private ProgressBar progressBarCurrent;

        /// <summary>
        /// Прогресс общий
        /// </summary>
        private ProgressBar progressBarAll;

        /// <summary>
        /// Грид с информацией
        /// </summary>
        private DataGridView gridView;

        /// <summary>
        /// Число запрограммированных
        /// </summary>
        private Label labelCountOk;

        /// <summary>
        /// Пояснение
        /// </summary>
        private Label label1;

        /// <summary>
        /// Число ошибок
        /// </summary>
        private Label labelCountFail;

        /// <summary>
        /// Пояснение
        /// </summary>
        private Label label3;

        /// <summary>
        /// Пояснение к оставшемуся времени
        /// </summary>
        private Label label5;

        /// <summary>
        /// Оставшееся время программирования
        /// </summary>
        private Label labelTime;

        #endregion Свойства

        #region Конструктор

        /// <summary>
        /// Создание окна
        /// </summary>
        /// <param name="nodesGuid">Список узлов для программирования</param>
        /// <param name="parameters">Параметры</param>
        public ProgrammMenyItemsProgressDialog(ICollection<PairGuids> nodesGuid, BaseParams parameters)
        {
            // The two grid columns are created before any result row can arrive; their names are
            // localization keys used as they stand.
            InitDataTable();
            log = ApplicationManager.Instance.GetLogger();
            // Must run before the lines below, which touch progressBarAll, btOK and btCancel.
            InitializeComponent();

            ShowInTaskbar = false;
            // Holds a localization key that becomes the form caption on Shown and is passed into
            // the completion message.
            description = "ProgrammAllCAD1Dialog.Description";

            progressBarAll.Value = 0;

            // OK stays disabled until ChangeProgress sees either completion or an error.
            btOK.Enabled = false;
            btCancel.Enabled = true;

            // ChangeProgress is the loader's progress callback; SetData later replaces the
            // loader's node list.
            configLoader = new ConfigLoader2(nodesGuid, parameters, ChangeProgress);
            // Every node Guid the loader raises is vetted here; a null return marks a node that
            // failed the check.
            configLoader.SetData += CheckAndGetAdditionalParameters;
            // Each node's outcome is routed to the CommandCheckResult overload, which updates the
            // counters, the grid and the time estimate.
            configLoader.AddInfo = InitDataTable;
        }

        /// <summary>
        /// Инициализация таблицы
        /// </summary>
        private void InitDataTable()
        {
            dataTable.Columns.Add("ProgrammAllCAD1Dialog.DataTable.Node");
            dataTable.Columns.Add("ProgrammProgressDialog.Error");
        }

        /// <summary>
        /// Добавляет сообщение в таблицу при необходимости
        /// </summary>
        /// <param name="result">Результат проверки</param>
        private void InitDataTable(CommandCheckResult result)
        {
            // The loader calls this from its own thread, so the call is re-issued synchronously on
            // the UI thread with Invoke, and counters and dataTable are only changed there.
            if (labelCountOk.InvokeRequired)
            {
                AddInfoToGrid method = InitDataTable;
                Invoke(method, result);
                return;
            }
            if (!result.IsOk)
            {
                // Each message ends with a newline, so errors "A" and "B" fill one cell as "A",
                // newline, "B", newline.
                var errors = new StringBuilder();

                foreach (string error in result.Errors)
                {
                    errors.Append(error + Environment.NewLine);
                }

                // A result without a node, such as the one from the missing-node branch, is still
                // counted and shown with an empty node name.
                string nodeText = result.Node != null ? ((TreeNode) result.Node).Text : string.Empty;
                dataTable.Rows.Add(nodeText, errors.ToString());
                countFail++;
            }
            else
            {
                countOk++;
            }

            labelCountOk.Text = countOk.ToString();
            labelCountFail.Text = countFail.ToString();

            // Remaining time counts down per reported node: if SetData summed 30 + 45 = 75
            // seconds, a result for the 30-second node leaves 45 followed by the localized seconds
            // suffix.
            if (result.Node != null)
            {
                programmingTime -= result.Node.GetDeviceInfo().GetTimeForProgramming();
            }

            labelTime.Text = programmingTime + LocString.KeyToString("ProgrammMenuItemsDialog.Seconds");
            // The grid is rebound after each row so that the new row appears.
            gridView.DataSource = dataTable;
        }

        #endregion Конструктор

        #region Методы

        /// <summary>
        /// Нажатие кнопки Отмена
        /// </summary>
        /// <param name="sender">Отправитель</param>
        /// <param name="e">Параметры события</param>
        public override void btCancel_Click(object sender, EventArgs e)
        {
            // The worker is aborted first. isRun is cleared before the base handler runs, so the
            // FormClosing handler no longer cancels the close.
            configLoader.Abort();
            isRun = false;
            base.btCancel_Click(sender, e);
        }

        /// <summary>
        /// Окно закрылось - конфигурирование окончено
        /// </summary>
        /// <param name="sender">Отправитель</param>
        /// <param name="e">Параметры события</param>
        private void EndConfigProcedure(object sender, EventArgs e)
        {
            // Wired to the OK button's Click in InitializeComponent, and passes straight on to the
            // base OK handling.
            btOK_Click(sender, e);
        }

        /// <summary>
        /// Изменение состояния прогресса
        /// </summary>
        /// <param name="allPosition">Позиция общего прогресса</param>
        /// <param name="allDescription">Описание общего действия</param>
        /// <param name="currentPosition">Позиция текущего прогресса</param>
        /// <param name="currentDescription">Описание текущего действия</param>
        protected void ChangeProgress(int allPosition, string allDescription, int currentPosition,
                                      string currentDescription)
        {
            // Worker-thread reports are marshalled with Invoke only while isRun is true, so
            // reports that come before Shown sets it, or after a run ends or is cancelled, are
            // dropped.
            if (progressBarAll.InvokeRequired)
            {
                var method =
                    new ChangeProgress(ChangeProgress);

                if (isRun)
                {
                    Invoke(method, allPosition, allDescription, currentPosition, currentDescription);
                }
            }
            else
            {
                // An empty description leaves the label unchanged, so a caller can move only the
                // bars.
                if (!string.IsNullOrEmpty(allDescription))
                {
                    labelAll.Text = allDescription;
                }

                if (!string.IsNullOrEmpty(currentDescription))
                {
                    labelCurrent.Text = currentDescription;
                }

                // A position of -1 on either bar signals an error. allDescription then carries the
                // text shown, OK is enabled, and the Cancel path aborts the loader.
                if (allPosition == -1 || currentPosition == -1)
                {
                    isRun = false;
                    btOK.Enabled = true;
                    Core.MessageBox.Show(allDescription, "ProgrammProgressDialog.Error",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    btCancel_Click(this, new EventArgs());

                    return;
                }

                // ProgressBar throws ArgumentOutOfRangeException for values outside
                // Minimum..Maximum, so callers must report positions within that range.
                progressBarAll.Value = allPosition;
                progressBarCurrent.Value = currentPosition;

                // The designer leaves Maximum at its default of 100, so ChangeProgress(100, ...)
                // ends the run: isRun is cleared so the form may close, and Cancel takes OK's
                // caption to serve as the close button.
                if (allPosition >= progressBarAll.Maximum)
                {
                    isRun = false;
                    btOK.Enabled = true;
                    btCancel.Text = btOK.Text;
                    string message = string.Format("ProgrammAllCAD1Dialog.Info.Message",
                        description);
                    Core.MessageBox.Show(message, "ProgrammAllCAD1Dialog.Info", MessageBoxButtons.OK,
                        MessageBoxIcon.Information);
                }
            }
        }

        /// <summary>
        /// Закрыть форму
        /// </summary>
        protected void CloseForm()
        {
            // Unlike the other callbacks, this one marshals with BeginInvoke and so does not wait
            // for the UI thread.
            if (progressBarAll.InvokeRequired)
            {
                CloseForm method = CloseForm;
                BeginInvoke(method);
            }
            else
            {
                btOK_Click(this, new EventArgs());
            }
        }

        /// <summary>
        /// Проверка и получение полей для паспортов для программирования
        /// </summary>
        /// <param name="guid">Идентификатор узла</param>
        /// <returns>Результат проверки и поля для заполнения</returns>
        public AdditionalParameters CheckAndGetAdditionalParameters(Guid guid)
        {
            // data is called without a null check, so SetData must have run first. The returned
            // parameters carry their CommandCheckResult in the result field.
            var result = data(guid);
            CommandCheckResult commandCheckResult = result.result;

            // Both bars are set to the fixed position 10, with the node's text as the current
            // description.
            ChangeProgress(10, "ProgrammAllCAD1Dialog.Check", 10,
                commandCheckResult.Node != null ? ((TreeNode) commandCheckResult.Node).Text : string.Empty);

            // A failed check is recorded here, but the method goes on. Only the two branches below
            // return null, so a failed result that has a node with device info is still returned.
            if (!commandCheckResult.IsOk)
            {
                InitDataTable(commandCheckResult);
            }

            // With no node, a NoKS error is added and recorded, and null tells the loader to skip
            // the node.
            if (commandCheckResult.Node == null)
            {
                commandCheckResult.Errors.Add("ProgrammAllCAD1Dialog.NoKS");
                commandCheckResult.IsOk = false;
                InitDataTable(commandCheckResult);
                return null;
            }
            else
            {
                // The node must be a CustomTreeNode whose Info is a DeviceCustomInfo; anything
                // else is logged, recorded as a failure and rejected with null.
                var info = ((CustomTreeNode) commandCheckResult.Node).Info as DeviceCustomInfo;

                if (info == null)
                {
                    log.Error("ProgrammMenuItemsDialog.NoType", true);
                    commandCheckResult.Errors.Add("ProgrammMenuItemsDialog.NoType");
                    commandCheckResult.IsOk = false;
                    InitDataTable(commandCheckResult);
                    return null;
                }
            }

            return result;
        }

        /// <summary>
        /// Обработчик события отображения окна - запуск конфигурирования
        /// </summary>
        /// <param name="sender">Отправитель</param>
        /// <param name="eventArgs">Параметры</param>
        private void ProgrammMenyItemsProgressDialogShown(object sender, EventArgs eventArgs)
        {
            Text = description;
            log.Info("Так,мы начали программирование");
            gridView.DataSource = dataTable;
            // The loader starts before isRun is set, so progress it reports in between is not
            // shown.
            configLoader.Start();
            // OK is hidden for the run; the completion path turns Cancel into the close button.
            btOK.Visible = false;
            isRun = true;
        }

        /// <summary>
        /// Событие закрытия формы
        /// </summary>
        /// <param name="sender">Отправитель</param>
        /// <param name="e">Параметры</param>
        private void ProgrammMenyItemsProgressDialogFormClosing(object sender, FormClosingEventArgs e)
        {
            // Every close, including the window's close box, is cancelled while a run is active.
            if (isRun)
            {
                e.Cancel = true;
            }

            base.OnClosing(e);
        }

        /// <summary>
        /// Установка данных для программирования
        /// </summary>
        /// <param name="programming">Данные для программирования</param>
        /// <param name="nodes">Список добавленных узлов</param>
        public void SetData(Func<Guid, AdditionalParameters> programming, ICollection<PairGuids> nodes)
        {
            // Guids that resolve to no node, and nodes that are not DeviceTreeNode, add nothing to
            // the estimate. programmingTime is never reset, so a second call adds to the first
            // total.
            foreach (var tuple in nodes)
            {
                CustomTreeNode node = ApplicationManager.Instance.GetDataController().GetNode(null,
                    tuple.NodeGuid);

                if (node == null)
                {
                    continue;
                }

                var deviceNode = node as DeviceTreeNode;

                if (deviceNode != null)
                {
                    programmingTime += deviceNode.GetDeviceInfo().GetTimeForProgramming();
                }
            }

            labelTime.Text = programmingTime + LocString.KeyToString("ProgrammMenuItemsDialog.Seconds");
            // Must happen before Shown starts the loader, since both the Guid check and the
            // loader's node list depend on it.
            data = programming;
            configLoader.PairGuidses = nodes;
        }

        /// <summary>
        /// Освобождение занятых ресурсов
        /// </summary>
        /// <param name="disposing">Освобождать управляемые ресурсы</param>
        protected override void Dispose(bool disposing)
        {
            // components is only disposed when it exists and disposal comes from Dispose() rather
            // than a finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion Методы

        /// <summary>
        /// Обязательный метод для поддержки конструктора - не изменяйте 
        /// содержимое данного метода при помощи редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProgrammMenyItemsProgressDialog));
            this.labelAll = new System.Windows.Forms.Label();
            this.labelCurrent = new System.Windows.Forms.Label();
            this.progressBarCurrent = new System.Windows.Forms.ProgressBar();
            this.progressBarAll = new System.Windows.Forms.ProgressBar();
            this.gridView = new System.Windows.Forms.DataGridView();
            this.labelCountOk = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.labelCountFail = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.labelTime = new System.Windows.Forms.Label();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridView)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Location = new System.Drawing.Point(0, 238);
            this.panel1.Size = new System.Drawing.Size(552, 38);
            // 
            // btCancel
            // 
            this.btCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btCancel.Location = new System.Drawing.Point(468, 8);
            // 
            // btOK
            // 
            this.btOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btOK.Location = new System.Drawing.Point(387, 8);
            this.btOK.Click += new System.EventHandler(this.EndConfigProcedure);
            // 
            // labelAll
            // 
            this.labelAll.AutoSize = true;
            this.labelAll.Location = new System.Drawing.Point(12, 9);
            this.labelAll.Name = "labelAll";
            this.labelAll.Size = new System.Drawing.Size(152, 13);
            this.labelAll.TabIndex = 6;
            this.labelAll.Text = "Выполнение программирования";
            // 
            // labelCurrent
            // 
            this.labelCurrent.AutoSize = true;
            this.labelCurrent.Location = new System.Drawing.Point(12, 60);
            this.labelCurrent.Name = "labelCurrent";
            this.labelCurrent.Size = new System.Drawing.Size(213, 13);
            this.labelCurrent.TabIndex = 8;
            this.labelCurrent.Text = "Выполнение программирования узла";
            // 
            // progressBarCurrent
            // 
            this.progressBarCurrent.Location = new System.Drawing.Point(12, 76);
            this.progressBarCurrent.Name = "progressBarCurrent";
            this.progressBarCurrent.Size = new System.Drawing.Size(528, 23);
            this.progressBarCurrent.TabIndex = 7;
            // 
            // progressBarAll
            // 
            this.progressBarAll.Location = new System.Drawing.Point(12, 25);
            this.progressBarAll.Name = "progressBarAll";
            this.progressBarAll.Size = new System.Drawing.Size(528, 23);
            this.progressBarAll.TabIndex = 5;
            // 
            // gridView
            // 
            this.gridView.AllowUserToAddRows = false;
            this.gridView.AllowUserToDeleteRows = false;
            this.gridView.AllowUserToOrderColumns = true;
            this.gridView.AllowUserToResizeRows = false;
            this.gridView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.gridView.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.EnableAlwaysIncludeHeaderText;
            this.gridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.gridView.Location = new System.Drawing.Point(12, 131);
            this.gridView.Name = "gridView";
            this.gridView.RowHeadersVisible = false;
            this.gridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.gridView.ShowCellErrors = false;
            this.gridView.ShowCellToolTips = false;
            this.gridView.ShowEditingIcon = false;
            this.gridView.ShowRowErrors = false;
            this.gridView.Size = new System.Drawing.Size(528, 99);
            this.gridView.TabIndex = 9;
            // 
            // labelCountOk
            // 
            this.labelCountOk.AutoSize = true;
            this.labelCountOk.Location = new System.Drawing.Point(236, 115);
            this.labelCountOk.Name = "labelCountOk";
            this.labelCountOk.Size = new System.Drawing.Size(13, 13);
            this.labelCountOk.TabIndex = 11;
            this.labelCountOk.Text = "0";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 115);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(218, 13);
            this.label1.TabIndex = 10;
            this.label1.Text = "Число успешно запрограммированных:";
            // 
            // labelCountFail
            // 
            this.labelCountFail.AutoSize = true;
            this.labelCountFail.Location = new System.Drawing.Point(478, 115);
            this.labelCountFail.Name = "labelCountFail";
            this.labelCountFail.Size = new System.Drawing.Size(13, 13);
            this.labelCountFail.TabIndex = 13;
            this.labelCountFail.Text = "0";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(299, 115);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(173, 13);
            this.label3.TabIndex = 12;
            this.label3.Text = "Число не запрограммированных:";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(200, 9);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(59, 13);
            this.label5.TabIndex = 10;
            this.label5.Text = "Ожидание";
            // 
            // labelTime
            // 
            this.labelTime.AutoSize = true;
            this.labelTime.Location = new System.Drawing.Point(265, 9);
            this.labelTime.Name = "labelTime";
            this.labelTime.Size = new System.Drawing.Size(13, 13);
            this.labelTime.TabIndex = 11;
            this.labelTime.Text = "0";
            // 
            // ProgrammMenyItemsProgressDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(552, 276);
            this.Controls.Add(this.labelCountFail);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.labelTime);
            this.Controls.Add(this.labelCountOk);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.gridView);
            this.Controls.Add(this.labelAll);
            this.Controls.Add(this.labelCurrent);
            this.Controls.Add(this.progressBarCurrent);
            this.Controls.Add(this.progressBarAll);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "ProgrammMenyItemsProgressDialog";
            this.Text = "";
            this.Shown += new System.EventHandler(this.ProgrammMenyItemsProgressDialogShown);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ProgrammMenyItemsProgressDialogFormClosing);
            this.Controls.SetChildIndex(this.panel1, 0);
            this.Controls.SetChildIndex(this.progressBarAll, 0);
            this.Controls.SetChildIndex(this.progressBarCurrent, 0);
            this.Controls.SetChildIndex(this.labelCurrent, 0);
            this.Controls.SetChildIndex(this.labelAll, 0);
            this.Controls.SetChildIndex(this.gridView, 0);
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.label5, 0);
            this.Controls.SetChildIndex(this.labelCountOk, 0);
            this.Controls.SetChildIndex(this.labelTime, 0);
            this.Controls.SetChildIndex(this.label3, 0);
            this.Controls.SetChildIndex(this.labelCountFail, 0);
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridView)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
