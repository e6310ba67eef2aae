/*
 * Shows the state of the data-collection segments in a status-strip label as text, colours and an
 * image. Listener-manager events all funnel into UpdateStatuses, which runs on the main form's UI
 * thread and picks one of several display modes from the first segment's state. UpdateState builds
 * the multi-line text, and two thread-pool timers animate the icon or blink the colours. Every
 * change from a timer thread is marshalled back through the main form, and nothing is drawn while
 * that form is null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Telvanor.Configuration;
using Telvanor.GUI.Common.Forms.FormManager;
using Telvanor.GUI.Common.Properties;
using LocKey = Core.LocKey;
using Core.Managment;
using Core.tree;
using Engine;
using Localization;

namespace Telvanor.GUI.Common.Controls.StatusPanel
{
    public class ToolStripSegmentStatusLabel : ToolStripStatusLabel
    {
        #region Fields

        /// <summary>
        /// Index of the next animation frame in _statesImageList; the animation handler wraps it to
        /// zero.
        /// </summary>
        private int _animationCounter;
        private IContainer _components;
        private ImageList _statesImageList;
        /// <summary>
        /// Both timers raise Elapsed on thread-pool threads, so their handlers must marshal any
        /// control change to the UI thread.
        /// </summary>
        private readonly System.Timers.Timer _animationTimer = new System.Timers.Timer { Interval = 400 };
        private readonly System.Timers.Timer _textStateTimer = new System.Timers.Timer { Interval = 500 };
        private readonly Color _textTrueColor = Color.White;
        private readonly Color _textFalseColor = Color.IndianRed;
        private readonly Image _connectedState = Resources.RedRange;
        private readonly Image _disconnectedState = Resources.RedRange;

        private readonly DataController _dataController = ApplicationManager.Instance.GetDataController();

        #endregion

        /// <summary>
        /// InitializeComponent must run before InitializeTimers, because the frame interval depends
        /// on the loaded image list. The first refresh happens before the event subscriptions, so
        /// the label shows a state straight away.
        /// </summary>
        public ToolStripSegmentStatusLabel()
        {
            InitializeComponent();
            InitializeTimers();
            RefreshStatuses();

            ApplicationManager.Instance.GetListenerManager().ChangeSegmentState += OnChangeSegmentState;
            ApplicationManager.Instance.GetListenerManager().ChangeSystemState += OnChangeSystemState;
            ApplicationManager.Instance.GetListenerManager().OnRemoveReadingSegment += OnRemoveReadingSegment;
        }

        /// <summary>
        /// Spreads one animation cycle over three seconds: with 16 frames the interval is 3000 / 16
        /// = 187.5 ms, which replaces the 400 ms default.
        /// </summary>
        private void InitializeTimers()
        {
            if (_statesImageList != null)
            {
                _animationTimer.Interval = 3000d / _statesImageList.Images.Count;
            }

            _animationTimer.Elapsed += OnAnAnimationTimerOnElapsed;
            _textStateTimer.Elapsed += OnUpdateStatusForeColor;
        }

        private void RefreshStatuses()
        {
            UpdateStatuses();
        }

        private void OnRemoveReadingSegment(Guid id)
        {
            UpdateStatuses();
        }

        private void OnChangeSegmentState(Guid segmentId, SegmentState state)
        {
            UpdateStatuses();
        }

        private void OnChangeSystemState()
        {
            UpdateStatuses();
        }

        /// <summary>
        /// Returns an empty string when the status-bar state option is off (the default is on). The
        /// checks run in priority order: a lost service connection beats a segment connection
        /// error, which beats the started and warning flags.
        /// </summary>
        private static string RefreshStateMessage(SegmentState segmentState)
        {
            string result;

            if (!Telvanor.Configuration.Configuration.Instance.GetBoolParameter(LocKey.Key("Общие", "Основное", "Состояние в строке состояния"), true))
                return string.Empty;

            if (!ApplicationManager.Instance.GetListenerManager().GetSystemServerConnection())
            {
                result = LocString.KeyToString(LocKey.Key("Общие", "Состояния", "Нет соединения со службой сбора данных"));
            }
            else if (segmentState.ConnectionError)
            {
                result = LocString.KeyToString(LocKey.Key("Общие", "Состояния", "Ошибка соединения с сегментом сбора данных"));
            }
            else if (segmentState.IsStarted)
            {
                result = segmentState.ConnectionWarning
                    ? LocString.KeyToString(LocKey.Key("Общие", "Состояния", "Проблемы на слабых каналах связи с сегментом"))
                    : LocString.KeyToString(LocKey.Key("Общие", "Состояния", "Нет проблем на каналах связи"));
            }
            else
            {
                result = LocString.KeyToString(LocKey.Key("Общие", "Состояния", "Нет соединения со службой сбора данных"));
            }

            return result;
        }

        /// <summary>
        /// Builds the label text from the status line, then a system-number line, then per-segment
        /// firmware and error lines. It returns early when there is no data controller, no state,
        /// or no service connection.
        /// </summary>
        private void UpdateState(ICollection<Guid> ids, SegmentState state)
        {
            if (_dataController == null)
                return;

            if (state == null)
            {
                ApplicationManager.Instance.GetLogger().Error("Не удалось получить состояние сегмента");
                UpdateStatusText(LocString.KeyToString(LocKey.Key("Сегмент", "Процессы", "Получение информации о сегментах")));
                return;
            }

            var refreshMessage = RefreshStateMessage(state);

            // Without a service connection the text gets an extra hint and skips the system and
            // segment details.
            if (!ApplicationManager.Instance.GetListenerManager().GetSystemServerConnection())
            {
                refreshMessage += LocString.KeyToString(LocKey.Key("Общие", "Основное", "Проверьте выполнение операций"));
                UpdateStatusText(refreshMessage);
                return;
            }

            var systemNode = _dataController.GetSystemTreeNode();
            if (systemNode != null)
            {
                refreshMessage = string.Format(
                    "{0}\nСистема {1}",
                    refreshMessage,
                    string.Format(LocString.KeyToString(LocKey.Key("Общие", "Состояния", "{0} - ЦКИ")), systemNode.Info.Number));
            }

            // A started system with several segments shows only the summary. For example, two
            // running segments give the status line plus the system line, with no firmware lines.
            if (state.IsStarted && ids.Count() > 1)
            {
                UpdateStatusText(refreshMessage);
                return;
            }

            foreach (var id in ids)
            {
                var node = _dataController.GetSegmentControllerNode(this, id);
                if (node != null)
                {
                    refreshMessage = string.Format(
                        "{0}\n{1}",
                        refreshMessage,
                        string.Format(LocString.KeyToString(LocKey.Key("Общие", "Состояния", "{0} - Версия ПО {1}")), node.Text,
                                      node.GetDeviceInfo().FirmwareVersion));

                    // Reads each segment's own state here, because the state passed in belongs
                    // only to the first id.
                    var segmentState = ApplicationManager.Instance.GetListenerManager().GetSegmentState(id);
                    if (segmentState != null && !string.IsNullOrEmpty(segmentState.ErrorMessage))
                        refreshMessage = string.Format("{0}\n{1}", refreshMessage, segmentState.ErrorMessage);
                }
            }

            UpdateStatusText(refreshMessage);
        }

        private void UpdateStatusText(string text)
        {
            Text = text;
        }

        /// <summary>
        /// Delegate type used to re-enter UpdateStateImage on the UI thread.
        /// </summary>
        private delegate void SetStateImageHandler(Image image);
        /// <summary>
        /// Called from the animation timer thread. Invoke blocks that thread until the frame is
        /// set.
        /// </summary>
        private void UpdateStateImage(Image image)
        {
            if (FormManager.Instance.MainForm == null)
                return;

            if (FormManager.Instance.MainForm.InvokeRequired)
            {
                var action = new SetStateImageHandler(UpdateStateImage);
                FormManager.Instance.MainForm.Invoke(action, new object[] { image });
                return;
            }

            // Re-checked on the UI thread so that a frame queued before the animation stopped
            // cannot overwrite the static image set by UpdateStatuses.
            if (!_animationTimer.Enabled)
                return;

            Image = image;
        }

        private void SetStateStyle(Font style, Color foreColor, Color backColor)
        {
            ForeColor = foreColor;
            Font = style;
            BackColor = backColor;
        }

        /// <summary>
        /// Delegate type used to post UpdateStateStyle to the UI thread.
        /// </summary>
        private delegate void SetStateStyleActionHandler(Font style, Color foreColor, Color backColor);
        /// <summary>
        /// The marshalled form of SetStateStyle, used by the blink timer. BeginInvoke queues the
        /// change without waiting.
        /// </summary>
        private void UpdateStateStyle(Font style, Color foreColor, Color backColor)
        {
            if (FormManager.Instance.MainForm == null)
                return;

            if (FormManager.Instance.MainForm.InvokeRequired)
            {
                var action = new SetStateStyleActionHandler(UpdateStateStyle);
                FormManager.Instance.MainForm.BeginInvoke(action, style, foreColor, backColor);
                return;
            }

            SetStateStyle(style, foreColor, backColor);
        }

        /// <summary>
        /// Applies the default control colours directly. It is only called from UpdateStatuses,
        /// which already runs on the UI thread.
        /// </summary>
        private void SetErrorState()
        {
            const FontStyle fontStyle = FontStyle.Regular;
            SetStateStyle(new Font(Font, fontStyle), SystemColors.ControlText, SystemColors.Control);
        }

        /// <summary>
        /// Same style as SetErrorState but marshalled; this is the "off" phase of the blink.
        /// </summary>
        private void SetPassiveState()
        {
            const FontStyle fontStyle = FontStyle.Regular;
            UpdateStateStyle(new Font(Font, fontStyle), SystemColors.ControlText, SystemColors.Control);
        }

        /// <summary>
        /// White text on an IndianRed background, set directly from the UI thread.
        /// </summary>
        private void SetServerDisconnectedState()
        {
            var font = new Font(Font, FontStyle.Regular);

            SetStateStyle(font, _textTrueColor, _textFalseColor);
        }

        /// <summary>
        /// The marshalled twin of SetServerDisconnectedState, used as the "on" phase of the blink.
        /// </summary>
        private void SetServerConnectedState()
        {
            var font = new Font(Font, FontStyle.Regular);

            UpdateStateStyle(font, _textTrueColor, _textFalseColor);
        }

        /// <summary>
        /// Picks the display mode and starts or stops the timers to match it. No segment ids means
        /// a static image, an error text and red styling; a null state leaves the label unchanged.
        /// </summary>
        private void UpdateStatuses()
        {
            if (FormManager.Instance.MainForm == null)
                return;

            // Events can arrive on any thread, so the whole method re-posts itself to the UI
            // thread.
            if (FormManager.Instance.MainForm.InvokeRequired)
            {
                Action method = UpdateStatuses;
                FormManager.Instance.MainForm.BeginInvoke(method);
                return;
            }

            var segmentManager = ApplicationManager.Instance.GetListenerManager();
            var ids = segmentManager.GetSystemConnectionState();
            if (!ids.Any())
            {
                _animationTimer.Stop();
                _textStateTimer.Stop();
                Image = _connectedState;
                UpdateStatusText(LocString.KeyToString(LocKey.Key("Общие", "Состояния", "Ошибка получения состояния сегментов")));
                SetServerDisconnectedState();
                return;
            }
            var state = segmentManager.GetSegmentState(ids.First());
            if (state == null)
                return;

            if (!state.ConnectionError)
            {
                if (state.IsStarted)
                {
                    // With a warning, the animation stops and the text timer keeps whatever state
                    // it had.
                    if (state.ConnectionWarning)
                    {
                        UpdateState(ids, state);
                        _animationTimer.Stop();
                        return;
                    }
                    // A started segment with no warning: blinking stops, the default colours
                    // return and the icon animates.
                    _textStateTimer.Stop();
                    UpdateState(ids, state);
                    SetErrorState();
                    _animationTimer.Start();
                    return;
                }
                // A segment that is not started gets a static image and steady red styling.
                _animationTimer.Stop();
                _textStateTimer.Stop();
                Image = _connectedState;
                UpdateState(ids, state);
                SetServerDisconnectedState();
                return;
            }
            // A connection error shows a static image and starts the colour blink.
            _animationTimer.Stop();
            Image = _disconnectedState;
            _textStateTimer.Start();

            UpdateState(ids, state);
        }

        /// <summary>
        /// Cycles through the image list in index order, one frame per tick.
        /// </summary>
        private void OnAnAnimationTimerOnElapsed(object sender, System.Timers.ElapsedEventArgs elapsedEventArgs)
        {
            if (_statesImageList == null)
                return;

            // Resets before indexing, so with 16 frames the counter goes 15 → 16 and then reads
            // frame 0.
            if (_animationCounter >= _statesImageList.Images.Count)
                _animationCounter = 0;

            if (_statesImageList.Images.Count > 0 && _animationTimer.Enabled)
            {
                UpdateStateImage(_statesImageList.Images[_animationCounter]);
                _animationCounter++;
            }
        }

        /// <summary>
        /// Toggles every 500 ms between white-on-red and the default colours by checking the
        /// current text colour.
        /// </summary>
        private void OnUpdateStatusForeColor(object sender, System.Timers.ElapsedEventArgs elapsedEventArgs)
        {
            if (ForeColor != _textTrueColor)
            {
                SetServerConnectedState();
            }
            else
            {
                SetPassiveState();
            }
        }

        #region Designer

        /// <summary>
        /// The container owns the image list, so disposing it also releases the frames.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && _components != null)
            {
                _components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Loads the animation frames from the embedded resource stream and names them by index, so
        /// the stream must hold at least 16 images. It also sets placeholder text until the first
        /// status update replaces it.
        /// </summary>
        private void InitializeComponent()
        {
            _components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ToolStripSegmentStatusLabel));
            _statesImageList = new ImageList(_components);

            _statesImageList.ImageStream = ((ImageListStreamer)(resources.GetObject("_statesImageList.ImageStream")));
            _statesImageList.TransparentColor = Color.Transparent;
            _statesImageList.Images.SetKeyName(0, "1.png");
            _statesImageList.Images.SetKeyName(1, "12.png");
            _statesImageList.Images.SetKeyName(2, "3.png");
            _statesImageList.Images.SetKeyName(3, "8.png");
            _statesImageList.Images.SetKeyName(4, "10.png");
            _statesImageList.Images.SetKeyName(5, "5.png");
            _statesImageList.Images.SetKeyName(6, "2.png");
            _statesImageList.Images.SetKeyName(7, "4.png");
            _statesImageList.Images.SetKeyName(8, "13.png");
            _statesImageList.Images.SetKeyName(9, "15.png");
            _statesImageList.Images.SetKeyName(10, "11.png");
            _statesImageList.Images.SetKeyName(11, "9.png");
            _statesImageList.Images.SetKeyName(12, "6.png");
            _statesImageList.Images.SetKeyName(13, "7.png");
            _statesImageList.Images.SetKeyName(14, "14.png");
            _statesImageList.Images.SetKeyName(15, "16.png");
            Text = "Состояние";
        }

        #endregion
    }
}
