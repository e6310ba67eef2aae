using System.Drawing;
using System.Windows.Forms;
using Telvanor.GUI.Common.Dialogs;
using Telvanor.GUI.Common.Forms.FormManager;
using Localization;

namespace Telvanor.GUI.Config.Forms.PreferenceForms
{
    /// <summary>
    /// Настройка панелей инструментов: единая панель (кнопки с выпадающими списками в одну строку)
    /// </summary>
    public class ToolStripsPreferenceForm : CommonPreferenceForm
    {
        private CheckBox unifiedToolStripCheckBox;

        public ToolStripsPreferenceForm()
        {
            unifiedToolStripCheckBox = new CheckBox();
            unifiedToolStripCheckBox.AutoSize = true;
            unifiedToolStripCheckBox.Location = new Point(12, 12);
            unifiedToolStripCheckBox.Name = "unifiedToolStripCheckBox";
            unifiedToolStripCheckBox.Text = "Unified toolstrip";
            containerPanel.Controls.Add(unifiedToolStripCheckBox);
            Name = "ToolStripsPreferenceForm";
            Text = "Toolstrips";
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            // Constructor texts are placeholders. Localized strings replace them here, once the
            // control is created.
            Text = LocString.KeyToString("Main.Args.Toolstrips");
            unifiedToolStripCheckBox.Text = LocString.KeyToString("Main.Args.UnifiedToolstrip");
        }

        protected override void LoadConfig()
        {
            // A missing parameter reads as false, so the unified toolstrip is off by default.
            unifiedToolStripCheckBox.Checked = Telvanor.Configuration.Configuration.Instance.GetBoolParameter("UnifiedToolstrip", false);
        }

        protected override void SaveConfig()
        {
            Telvanor.Configuration.Configuration.Instance.SetUserParameter("UnifiedToolstrip", unifiedToolStripCheckBox.Checked);
            // MainForm can be null when no main form exists. Otherwise its button images are
            // refreshed so the new setting shows at once.
            if (FormManager.Instance.MainForm != null)
            {
                FormManager.Instance.MainForm.RefreshButtonsImages();
            }
        }
    }
}
