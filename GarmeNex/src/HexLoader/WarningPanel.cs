using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Localization;

namespace GarmeNex.HexLoader
{
    /// <summary>
    /// Шаг мастера загрузки программы: предупреждение (конфигурация прибора будет стерта),
    /// выбор файла Intel-HEX и запись его в прибор потоком Loader с отображением хода записи
    /// </summary>
    public class WarningPanel : UserControl, IState
    {
        private readonly Guid guid = Guid.NewGuid();
        private readonly IWidget widget;
        private readonly UserControl previous;
        private readonly Label text = new Label { Dock = DockStyle.Fill };
        private readonly ProgressBar progress = new ProgressBar { Dock = DockStyle.Bottom, Visible = false };
        private Loader loader;
        private System.Windows.Forms.Timer watch;

        public WarningPanel(IWidget widget, UserControl previous)
        {
            this.widget = widget;
            this.previous = previous;
            text.Text = LocString.KeyToString("@+Загрузка программы сотрет конфигурацию прибора. Продолжить?");
            Controls.Add(text);
            Controls.Add(progress);
        }

        public event StateHandler NextState;

        public event ActionsEnabler EnableActions;

        public Guid GetGuid()
        {
            return guid;
        }

        public void Next()
        {
            byte[] hex;
            // Cancelling the file dialog leaves the panel unchanged and starts nothing.
            using (var open = new OpenFileDialog { Filter = "Intel HEX (*.hex)|*.hex|*.*|*.*" })
            {
                if (open.ShowDialog(this) != DialogResult.OK)
                    return;
                hex = File.ReadAllBytes(open.FileName);
            }
            progress.Visible = true;
            // All wizard actions are disabled while the loader thread runs.
            RaiseActions(new List<Actions>());
            loader = new Loader(widget, OnProgress, hex);
            loader.Start();
            // Polls the thread state every 200 ms on the UI thread; once it is stopped or aborted,
            // the result goes to the widget and only Exit is enabled.
            watch = new System.Windows.Forms.Timer { Interval = 200 };
            watch.Tick += (s, e) =>
            {
                if (loader.ThreadState != ThreadState.Stopped && loader.ThreadState != ThreadState.Aborted)
                    return;
                watch.Stop();
                widget.SetResult(loader.Result);
                RaiseActions(new List<Actions> { Actions.Exit });
            };
            watch.Start();
        }

        public void Back()
        {
            // Does nothing on the first panel or when no handler is attached.
            if (previous != null && NextState != null)
                NextState(previous);
        }

        public List<Actions> GetActions()
        {
            var actions = new List<Actions> { Actions.Next, Actions.Exit };
            if (previous != null)
                actions.Add(Actions.Back);
            return actions;
        }

        public void AfterAventSet()
        {
            RaiseActions(GetActions());
        }

        /// <summary>
        /// Called from the loader thread, so updates are marshalled with BeginInvoke. The value is
        /// clamped to 0..100 because ProgressBar rejects values outside its default range.
        /// </summary>
        private void OnProgress(int allPosition, string allDescription, int currentPosition, string currentDescription)
        {
            if (IsDisposed)
                return;
            BeginInvoke((MethodInvoker)delegate
            {
                progress.Value = Math.Max(0, Math.Min(100, allPosition));
                if (!string.IsNullOrEmpty(allDescription))
                    text.Text = allDescription;
            });
        }

        private void RaiseActions(List<Actions> actions)
        {
            if (EnableActions != null)
                EnableActions(actions);
        }
    }
}
