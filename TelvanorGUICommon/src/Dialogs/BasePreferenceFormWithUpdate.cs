/*
 * Adds an update check to the settings dialog. CheckUpdate builds a downloader from configured
 * values and tries to load a local update bundle. When the bundle loads, a check window compares
 * it with the downloader and, if an update is reported, asks for confirmation and downloads. When
 * no bundle loads, the check uses the downloader alone and offers to download directly. The loaded
 * bundle and its stream are kept in fields and closed when the form closes.
 */
#region

using System;
using System.Windows.Forms;
using Telvanor.Configuration;
using Engine.Update;
using Engine.Utils.Compression;

#endregion

namespace Telvanor.GUI.Common.Dialogs
{
    /// <summary>
    /// Базовое меню настроек.
    /// </summary>
    public class BasePreferenceFormWithUpdate : CommonPreferenceForm
    {
        /// <summary>
        /// Закрытие формы.
        /// </summary>
        /// <param name="sender">Объект, вызвавший событие.</param>
        /// <param name="e">Событие закрытия формы.</param>
        protected override void CommonPreferenceForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The bundle and stream stay open from CheckUpdate until the form closes, so they are
            // released here before the base closing handler runs.
            if (piBundleUpdate != null)
                piBundleUpdate.Close();
            if (piStream != null)
                piStream.Close();

            base.CommonPreferenceForm_FormClosing(sender, e);
        }

        /// <summary>
        /// Проверка обновлений.
        /// </summary>
        protected void CheckUpdate()
        {
            // The downloader is kept in a field because ConfirmUpdate reuses it after the check
            // window has gone.
            piDownLoader = new Downloader(Telvanor.Configuration.Configuration.Instance.GetParameter("Firmware.url"), Localization.LocString.KeyToString("Firmware.date"));

            string updateFile = Telvanor.Configuration.Configuration.Instance.GetParameter("Telvanor.GUI.exe.config:UpdateFile");
            // Load reports whether the configured update file could be opened. On true, it has
            // also set the bundle and stream fields that the check window receives.
            bool b = FirmwareCreator.Load(updateFile, out piBundleUpdate, out piStream);

            if (b)
            {
                using (var check = new CheckUpdateForm(piDownLoader, piBundleUpdate, piStream))
                {
                    check.ShowDialog();
                    // In this branch the update description from the check window becomes the text
                    // of the confirmation prompt.
                    if (check.UpdateAvalable)
                        ConfirmUpdate(check.Description);
                    else
                        MessageBox.Show(Localization.LocString.KeyToString("Firmware_NoUpdate"),
                                        Localization.LocString.KeyToString("Firmware_CheckUpdateCaption"),
                                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            else
            {
                using (var check = new CheckUpdateForm(piDownLoader))
                {
                    check.ShowDialog();
                    if (check.UpdateAvalable)
                    {
                        if (Core.MessageBox.Show(Localization.LocString.KeyToString("Firmware_DownloadNow"),
                                           Localization.LocString.KeyToString("Firmware_ConfirmUpdateCaption"),
                                           MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        {
                            try
                            {
                                // Any exception from the download is caught here, and no message
                                // follows it.
                                FirmwareCreator.DownloadUpdate(piDownLoader);
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                    else
                        MessageBox.Show("Обновлений нет.", Localization.LocString.KeyToString("Firmware_CheckUpdateCaption"),
                                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
        }

        /// <summary>
        /// Подтверждение обновления.
        /// </summary>
        /// <param name="description">Описание обновлений.</param>
        private void ConfirmUpdate(string description)
        {
            // This may be called from a non-UI thread. In that case it re-invokes itself on the
            // form's thread and returns, so the message box is always shown from the UI thread.
            if (InvokeRequired)
            {
                Invoke(new Action<string>(ConfirmUpdate), new object[] { description });
                return;
            }

            // A null or empty description falls back to the generic localized prompt. Otherwise
            // the description is put into the descriptive template.
            string message = Localization.LocString.KeyToString("Firmware_UpdateDescriptionNull");
            if (!string.IsNullOrEmpty(description))
                message = string.Format(Localization.LocString.KeyToString("Firmware_UpdateDescription"), description);

            if (Core.MessageBox.Show(message, Localization.LocString.KeyToString("Firmware_ConfirmUpdateCaption"),
                               MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                try
                {
                    FirmwareCreator.DownloadUpdate(piDownLoader);

                    // After a successful download the bundle is closed and set to null, so
                    // FormClosing does not close it again. The stream stays open until closing.
                    piBundleUpdate.Close();
                    piBundleUpdate = null;
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Created in CheckUpdate and reused by ConfirmUpdate.
        /// </summary>
        private Downloader piDownLoader;

        /// <summary>
        /// Opened by FirmwareCreator.Load. It is null when no local update file was loaded or after
        /// it was closed following a download.
        /// </summary>
        private ZipStorer piBundleUpdate;

        /// <summary>
        /// Stream returned alongside the bundle, closed in FormClosing.
        /// </summary>
        private System.IO.Stream piStream;
    }
}
