/*
 * Provides a base dialog for settings pages: a fill-docked panel for derived content above a
 * bottom strip with OK and Cancel. When the form is shown, LoadConfig lets a derived form fill its
 * controls. OK calls SaveConfig, writes the shared configuration to file and closes, while Cancel
 * only closes. The closing handler is virtual and is subscribed in InitializeComponent, so an
 * override in a derived form runs on every close.
 */
#region

using System;
using System.ComponentModel;
using System.Windows.Forms;
using Telvanor.Configuration;
using Localization;

#endregion

namespace Telvanor.GUI.Common.Dialogs
{
    /// <summary>
    /// Общая форма настроек.
    /// </summary>
    public class CommonPreferenceForm : Core.Form
    {
        public CommonPreferenceForm()
        {
            // The constructor builds the controls and subscribes the Shown and FormClosing
            // handlers.
            InitializeComponent();
        }

        /// <summary>
        /// Освобождает все ресурсы, занятые <see cref="CommonPreferenceForm"/>.
        /// </summary>
        /// <param name="disposing">Если необходимо удалить управляемые ресурсы, установите значение true, иначе установите значение false.</param>
        protected override void Dispose(bool disposing)
        {
            // The component container is disposed only when disposing is true, before the base
            // form releases itself.
            if (disposing)
            {
                if (piComponents != null)
                    piComponents.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Загрузка конфигурации.
        /// </summary>
        protected virtual void LoadConfig()
        {
        }

        /// <summary>
        /// Сохранение конфигурации.
        /// </summary>
        protected virtual void SaveConfig()
        {
        }

        /// <summary>
        /// Происходит при закрытии формы.
        /// </summary>
        /// <param name="sender">Объект вызвавший событие.</param>
        /// <param name="e">Событие закрытия формы.</param>
        protected virtual void CommonPreferenceForm_FormClosing(object sender, FormClosingEventArgs e)
        {
        }

        /// <summary>
        /// Создание формы.
        /// </summary>
        private void InitializeComponent()
        {
            panel1 = new Panel();
            ok_button = new Button();
            cancel_button = new Button();
            containerPanel = new Panel();
            panel1.SuspendLayout();
            SuspendLayout();
            // 
            // panel1
            // 
            panel1.Controls.Add(ok_button);
            panel1.Controls.Add(cancel_button);
            panel1.Dock = DockStyle.Bottom;
            panel1.Location = new System.Drawing.Point(0, 200);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(356, 32);
            panel1.TabIndex = 0;
            // 
            // ok_button
            // 
            ok_button.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            ok_button.DialogResult = DialogResult.OK;
            ok_button.Location = new System.Drawing.Point(197, 6);
            ok_button.Name = "ok_button";
            ok_button.Size = new System.Drawing.Size(75, 23);
            ok_button.TabIndex = 5;
            ok_button.Text = "&Ok";
            ok_button.UseVisualStyleBackColor = true;
            ok_button.Click += OkButton_Click;
            // 
            // cancel_button
            // 
            cancel_button.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            cancel_button.DialogResult = DialogResult.Cancel;
            cancel_button.Location = new System.Drawing.Point(278, 6);
            cancel_button.Name = "cancel_button";
            cancel_button.Size = new System.Drawing.Size(75, 23);
            cancel_button.TabIndex = 4;
            cancel_button.Text = "&Cancel";
            cancel_button.UseVisualStyleBackColor = true;
            cancel_button.Click += CancelButton_Click;
            // 
            // containerPanel
            // 
            containerPanel.Dock = DockStyle.Fill;
            containerPanel.Location = new System.Drawing.Point(0, 0);
            containerPanel.Name = "containerPanel";
            containerPanel.Size = new System.Drawing.Size(356, 200);
            containerPanel.TabIndex = 1;
            // 
            // CommonPreferenceForm
            // 
            AcceptButton = ok_button;
            AutoScaleMode = AutoScaleMode.None;
            CancelButton = cancel_button;
            ClientSize = new System.Drawing.Size(356, 232);
            Controls.Add(containerPanel);
            Controls.Add(panel1);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            Name = "CommonPreferenceForm";
            StartPosition = FormStartPosition.CenterParent;
            Text = "CommonPreferenceForm";
            Shown += Form_Shown;
            FormClosing += CommonPreferenceForm_FormClosing;
            panel1.ResumeLayout(false);
            ResumeLayout(false);
        }

        /// <summary>
        /// Обновление локализации при создании формы.
        /// </summary>
        protected override void OnCreateControl()
        {
            // The button captions are replaced with localized text once the control exists,
            // overriding the designer's "&Ok" and "&Cancel".
            base.OnCreateControl();
            UpdateStrings();
        }

        /// <summary>
        /// Обновление локализации строк.
        /// </summary>
        private void UpdateStrings()
        {
            ok_button.Text = LocString.KeyToString("Common_OK");
            cancel_button.Text = LocString.KeyToString("Common_Cancel");
        }

        /// <summary>
        /// Событие отображения формы.
        /// </summary>
        /// <param name="sender">Объект вызвавший событие.</param>
        /// <param name="e">Аргументы события.</param>
        private void Form_Shown(object sender, EventArgs e)
        {
            // Loading runs on Shown, after derived controls exist and are created, so overrides
            // can fill them safely.
            LoadConfig();
        }

        /// <summary>
        /// Нажатие кнопки OK.
        /// </summary>
        /// <param name="sender">Объект вызвавший событие.</param>
        /// <param name="e">Аргументы события.</param>
        private void OkButton_Click(object sender, EventArgs e)
        {
            // The order matters. Derived values are written into the shared configuration first,
            // and only then is it saved to file. Saving first would persist the previous values.
            SaveConfig();
            Telvanor.Configuration.Configuration.Instance.SaveToFile();
            Close();
        }

        /// <summary>
        /// Нажатие кнопки отмены.
        /// </summary>
        /// <param name="sender">Объект вызвавший событие.</param>
        /// <param name="e">Аргументы события.</param>
        private void CancelButton_Click(object sender, EventArgs e)
        {
            // Nothing is saved, so any edits made in the controls are discarded.
            Close();
        }

        /// <summary>
        /// Designer container, disposed in Dispose.
        /// </summary>
        private IContainer piComponents;

        private Panel panel1;

        private Button ok_button;

        private Button cancel_button;

        /// <summary>
        /// Protected so derived settings forms can add their controls into the area above the
        /// button strip.
        /// </summary>
        protected Panel containerPanel;
    }
}
