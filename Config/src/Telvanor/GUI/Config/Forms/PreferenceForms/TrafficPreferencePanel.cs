using System;
using System.Drawing;
using System.Windows.Forms;
using Localization;

namespace Telvanor.GUI.Config.Forms.PreferenceForms
{
    /// <summary>
    /// Панель выбора интервала (в секундах) ползунком: слева подпись с текущим значением
    /// </summary>
    public class TrafficPreferencePanel : UserControl
    {
        private const int MinSeconds = 1;
        private const int MaxSeconds = 60;

        public TrackBar trafficTrackBar;
        public Panel leftPanel;
        private Label secondsLabel;

        public TrafficPreferencePanel()
        {
            InitializeComponent();
            trafficTrackBar.ValueChanged += TrafficTrackBar_ValueChanged;
            // The initial value is set before the handler is attached, so the label is filled
            // here.
            UpdateLabel();
        }

        public int GetSeconds()
        {
            return trafficTrackBar.Value;
        }

        public void SetSeconds(int seconds)
        {
            // TrackBar.Value throws outside Minimum..Maximum, so input is clamped first: 0 becomes
            // 1, and 90 becomes 60.
            trafficTrackBar.Value = Math.Max(MinSeconds, Math.Min(MaxSeconds, seconds));
            // ValueChanged is not raised when the value is unchanged, so the label is updated
            // directly.
            UpdateLabel();
        }

        private void TrafficTrackBar_ValueChanged(object sender, EventArgs e)
        {
            UpdateLabel();
        }

        private void UpdateLabel()
        {
            secondsLabel.Text = string.Format("{0} {1}", trafficTrackBar.Value, LocString.KeyToString("SECONDS_SHORT"));
        }

        private void InitializeComponent()
        {
            trafficTrackBar = new TrackBar();
            leftPanel = new Panel();
            secondsLabel = new Label();
            leftPanel.SuspendLayout();
            SuspendLayout();
            secondsLabel.Dock = DockStyle.Fill;
            secondsLabel.TextAlign = ContentAlignment.MiddleCenter;
            secondsLabel.Name = "secondsLabel";
            leftPanel.Controls.Add(secondsLabel);
            leftPanel.Dock = DockStyle.Left;
            leftPanel.Name = "leftPanel";
            leftPanel.Size = new Size(80, 64);
            trafficTrackBar.Dock = DockStyle.Fill;
            trafficTrackBar.Minimum = MinSeconds;
            trafficTrackBar.Maximum = MaxSeconds;
            trafficTrackBar.Value = MinSeconds;
            trafficTrackBar.TickFrequency = 5;
            trafficTrackBar.Name = "trafficTrackBar";
            Controls.Add(trafficTrackBar);
            Controls.Add(leftPanel);
            Name = "TrafficPreferencePanel";
            Size = new Size(464, 64);
            leftPanel.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
