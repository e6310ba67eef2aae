using System.Drawing;
using System.Windows.Forms;
using Telvanor.GUI.Common.Dialogs;
using Localization;

namespace Telvanor.GUI.Common.Forms.PreferenceForms
{
    /// <summary>
    /// Настройка показа событий: цвет и звук событий, показ внутренних событий в панели событий
    /// </summary>
    public class EventsPreferenceForm : CommonPreferenceForm
    {
        /// <summary>
        /// Parameters, Defaults and checkBoxes are parallel arrays indexed together; keep their
        /// lengths and order equal.
        /// </summary>
        private static readonly string[] Parameters =
        {
            "USE_COLOR", "USE_SOUND", "Panels_event_ShowInternalEvents", "Panels_event_ShowInternalEventsInternalStateEvents"
        };

        private static readonly bool[] Defaults = { true, true, false, false };

        private readonly CheckBox[] checkBoxes = new CheckBox[Parameters.Length];

        public EventsPreferenceForm()
        {
            for (int i = 0; i < Parameters.Length; i++)
            {
                // Boxes are stacked 26 px apart: box i sits at y = 12 + 26*i, so the fourth is at
                // 90.
                checkBoxes[i] = new CheckBox
                {
                    AutoSize = true,
                    Location = new Point(12, 12 + i * 26),
                    Name = Parameters[i],
                    Text = Parameters[i]
                };
                containerPanel.Controls.Add(checkBoxes[i]);
            }
            Name = "EventsPreferenceForm";
            Text = "Events";
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            // Localized texts replace the raw names once the control exists; the key is
            // "EventsPreference." plus the name, e.g. "EventsPreference.USE_COLOR".
            Text = LocString.KeyToString("Main.Args.Edit_app_config");
            for (int i = 0; i < Parameters.Length; i++)
            {
                checkBoxes[i].Text = LocString.KeyToString("EventsPreference." + Parameters[i]);
            }
        }

        protected override void LoadConfig()
        {
            for (int i = 0; i < Parameters.Length; i++)
            {
                // Defaults[i] is the fallback passed along with the parameter name.
                checkBoxes[i].Checked = Telvanor.Configuration.Configuration.Instance.GetBoolParameter(Parameters[i], Defaults[i]);
            }
        }

        protected override void SaveConfig()
        {
            for (int i = 0; i < Parameters.Length; i++)
            {
                Telvanor.Configuration.Configuration.Instance.SetParameter(Parameters[i], checkBoxes[i].Checked);
            }
        }
    }
}
