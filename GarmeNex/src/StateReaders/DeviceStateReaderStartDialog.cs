using System.Windows.Forms;
using Localization;

namespace GarmeNex.StateReaders
{
    /// <summary>
    /// Окно «идет запуск опроса прибора», пока читатель состояния получает начальное состояние
    /// </summary>
    public class DeviceStateReaderStartDialog : Form
    {
        public DeviceStateReaderStartDialog()
        {
            Text = LocString.KeyToString("@+Мониторинг");
            ClientSize = new System.Drawing.Size(300, 60);
            // The window has a fixed, non-resizable dialog border.
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            Controls.Add(new Label
            {
                Dock = DockStyle.Fill,
                TextAlign = System.Drawing.ContentAlignment.MiddleCenter,
                Text = LocString.KeyToString("@+Запуск опроса прибора...")
            });
        }

        /// <summary>
        /// Пользователь может закрыть окно
        /// </summary>
        public bool IsAllowed
        {
            // IsAllowed maps straight onto ControlBox. False hides the title-bar buttons,
            // including close.
            get { return ControlBox; }
            set { ControlBox = value; }
        }
    }
}
