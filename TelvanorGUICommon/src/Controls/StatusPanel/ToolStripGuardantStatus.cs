/*
 * Shows a countdown in a status strip label while the Guardant key is missing, out of license or
 * in error, and clears the label once a key is found. A one-second System.Timers.Timer decrements
 * _secondsLeft and writes the state text followed by minutes and seconds; at zero it shows a fixed
 * localized message instead. UpdateKeyState stores the key state reported by the listener manager
 * and either stops the timer or restarts it with a fresh time. UpdateKeyState runs from the
 * container constructor and on every ChangeGuardantKeyState event. SetText marshals writes onto
 * the main form's thread.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Telvanor.GUI.Common.Forms.FormManager;
using Engine;
using Engine.Guardant;
using Localization;

namespace Telvanor.GUI.Common.Controls.StatusPanel
{
    public class ToolStripGuardantStatus : ToolStripStatusLabel
    {
        /// <summary>
        /// Ticks every 1000 ms. When SynchronizingObject is set, Elapsed runs on the main form's
        /// thread; otherwise it runs on a thread-pool thread.
        /// </summary>
        private System.Timers.Timer _timer;
        private IContainer components;
        /// <summary>
        /// Countdown in seconds. The 600 default is used only when the listener manager is not an
        /// ILicenseTimer.
        /// </summary>
        private int _secondsLeft = 600;
        /// <summary>
        /// Starts as KeyNotFound, so the label counts down until a found key is reported.
        /// </summary>
        private GuardantKeyState _keyState = GuardantKeyState.KeyNotFound;

        /// <summary>
        /// Subscribes but does not query the current state, so the timer stays stopped until the
        /// first ChangeGuardantKeyState event.
        /// </summary>
        public ToolStripGuardantStatus()
        {
            InitializeComponent();
            CreateTimer();
            SubscribeKeyState();
        }

        /// <summary>
        /// Queries the state before subscribing, which starts the timer at once unless a key is
        /// already found. It must come after CreateTimer because UpdateKeyState uses _timer.
        /// </summary>
        public ToolStripGuardantStatus(IContainer container)
        {
            container.Add(this);
            InitializeComponent();
            CreateTimer();
            UpdateKeyState();
            SubscribeKeyState();
        }

        private void ReadTimeLeft()
        {
            ILicenseTimer licenseTimer = ApplicationManager.Instance.GetListenerManager() as ILicenseTimer;
            if (licenseTimer != null)
            {
                // Takes five seconds off the reported time: 300 gives a countdown from 295.
                // Without an ILicenseTimer the previous value is kept.
                _secondsLeft = licenseTimer.GetTimerLieft() - 5;
            }
        }

        private void CreateTimer()
        {
            System.Timers.Timer timer = new System.Timers.Timer(1000d);
            // MainForm may still be null here; OnTimerElapsed attaches it later.
            timer.SynchronizingObject = FormManager.Instance.MainForm;
            _timer = timer;
            ReadTimeLeft();
            _timer.Elapsed += OnTimerElapsed;
        }

        private void OnTimerElapsed(object sender, EventArgs e)
        {
            // With no form to marshal to, the tick is skipped and the count is not decremented.
            if (_timer.SynchronizingObject == null && FormManager.Instance.MainForm == null)
            {
                return;
            }
            // Attaches the form once it exists, so later ticks run on the UI thread.
            if (FormManager.Instance.MainForm != null && _timer.SynchronizingObject == null)
            {
                _timer.SynchronizingObject = FormManager.Instance.MainForm;
            }
            if (_keyState == GuardantKeyState.KeyFound)
            {
                Text = string.Empty;
                return;
            }
            // Decrements before formatting: 125 becomes 124, which shows as 2 minutes and 4
            // seconds after the state text.
            if (_secondsLeft > 0 && _keyState != GuardantKeyState.KeyFound)
            {
                _secondsLeft--;
                int minutes = _secondsLeft / 60;
                int seconds = _secondsLeft % 60;
                SetText(GetStateText(_keyState) + string.Format(b.A(-1912662060), minutes.ToString(b.A(-1912662044)), seconds.ToString(b.A(-1912662044))));
                return;
            }
            // Reached when the count is zero. The timer keeps running and rewrites this text every
            // second.
            SetText(LocString.KeyToString(b.A(-1912662033)));
        }

        /// <summary>
        /// Re-reads the remaining time, so each non-found state change resets the countdown.
        /// </summary>
        private void RestartTimer()
        {
            ReadTimeLeft();
            _timer.Start();
        }

        private void SubscribeKeyState()
        {
            ApplicationManager.Instance.GetListenerManager().ChangeGuardantKeyState += UpdateKeyState;
        }

        private void UpdateKeyState()
        {
            // A state outside the four listed leaves _keyState, the timer and the text unchanged.
            switch (ApplicationManager.Instance.GetListenerManager().GetGuardantKeyState())
            {
                case GuardantKeyState.KeyFound:
                    _keyState = GuardantKeyState.KeyFound;
                    _timer.Stop();
                    SetText(string.Empty);
                    return;
                // Every failing state restarts the countdown from a freshly read time.
                case GuardantKeyState.KeyNotFound:
                    _keyState = GuardantKeyState.KeyNotFound;
                    RestartTimer();
                    return;
                case GuardantKeyState.OutOfLicense:
                    _keyState = GuardantKeyState.OutOfLicense;
                    RestartTimer();
                    return;
                case GuardantKeyState.Error:
                    _keyState = GuardantKeyState.Error;
                    RestartTimer();
                    return;
                default:
                    return;
            }
        }

        /// <summary>
        /// Maps a state to the localized prefix shown before the countdown. KeyFound and unknown
        /// states give an empty prefix.
        /// </summary>
        private static string GetStateText(GuardantKeyState state)
        {
            switch (state)
            {
                case GuardantKeyState.KeyFound:
                    return string.Empty;
                case GuardantKeyState.KeyNotFound:
                    return LocString.KeyToString(b.A(-1912662137));
                case GuardantKeyState.OutOfLicense:
                    return LocString.KeyToString(b.A(-1912662117));
                case GuardantKeyState.Error:
                    return LocString.KeyToString(b.A(-1912662082));
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns silently while no main form exists. From another thread it re-enters itself
        /// through a blocking Invoke on the form's thread.
        /// </summary>
        private void SetText(string text)
        {
            if (FormManager.Instance.MainForm == null)
            {
                return;
            }
            Control mainForm = FormManager.Instance.MainForm;
            if (mainForm.InvokeRequired)
            {
                mainForm.Invoke(new Action<string>(SetText), new object[] { text });
                return;
            }
            Text = text;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            AutoSize = true;
        }
    }
}
