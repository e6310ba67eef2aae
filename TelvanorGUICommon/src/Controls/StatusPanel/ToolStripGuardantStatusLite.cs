/*
 * Shows the Guardant key state in a status strip label without a countdown: a localized text for a
 * missing key, an expired license or an error, and an empty label once a key is found.
 * UpdateKeyState reads the state from the listener manager. It runs from the container
 * constructor, from every ChangeGuardantKeyState event and from the public Update method. SetText
 * marshals the write onto the main form's thread and drops the text while no main form exists.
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
    public class ToolStripGuardantStatusLite : ToolStripStatusLabel
    {
        private IContainer components;
        private GuardantKeyState _keyState = GuardantKeyState.KeyNotFound;

        /// <summary>
        /// Only subscribes, so the label stays empty until the first state change or Update call.
        /// </summary>
        public ToolStripGuardantStatusLite()
        {
            InitializeComponent();
            SubscribeKeyState();
        }

        /// <summary>
        /// Shows the current state at once, then follows later changes.
        /// </summary>
        public ToolStripGuardantStatusLite(IContainer container)
        {
            container.Add(this);
            InitializeComponent();
            UpdateKeyState();
            SubscribeKeyState();
        }

        private void SubscribeKeyState()
        {
            ApplicationManager.Instance.GetListenerManager().ChangeGuardantKeyState += UpdateKeyState;
        }

        /// <summary>
        /// Lets callers refresh the text outside the event. This matters because SetText discards
        /// text while no main form exists.
        /// </summary>
        public void Update()
        {
            UpdateKeyState();
        }

        /// <summary>
        /// A state outside the four listed leaves both _keyState and the text as they were.
        /// </summary>
        private void UpdateKeyState()
        {
            switch (ApplicationManager.Instance.GetListenerManager().GetGuardantKeyState())
            {
                case GuardantKeyState.KeyFound:
                    _keyState = GuardantKeyState.KeyFound;
                    SetText(string.Empty);
                    return;
                case GuardantKeyState.KeyNotFound:
                    _keyState = GuardantKeyState.KeyNotFound;
                    SetText(GetStateText(_keyState));
                    return;
                case GuardantKeyState.OutOfLicense:
                    _keyState = GuardantKeyState.OutOfLicense;
                    SetText(GetStateText(_keyState));
                    return;
                case GuardantKeyState.Error:
                    _keyState = GuardantKeyState.Error;
                    SetText(GetStateText(_keyState));
                    return;
                default:
                    return;
            }
        }

        /// <summary>
        /// Invoke blocks the calling thread until the text has been set on the form's thread.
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

        /// <summary>
        /// KeyFound and unknown states map to empty text.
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
