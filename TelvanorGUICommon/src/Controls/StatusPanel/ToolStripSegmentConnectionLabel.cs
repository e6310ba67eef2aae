/*
 * Shows a device segment's connection state in a status-strip label, with localized text, an icon
 * and colours. Hardware events arrive from the manager's GotEvent through NewEventsAsync, which
 * only queues them. A one-second WinForms timer drains that queue on the UI thread into
 * ProcessEvent, which NewEvent and NewEvents also call directly. ProcessEvent stops both
 * thread-pool timers, resets the colours and then, by event type, starts the animation timer
 * (DrawFlow) or the colour-blink timer. Every visual change goes through helpers that post to the
 * main form with BeginInvoke when called off its thread.
 */
using System;
using System.Linq;
using Localization;
using Telvanor.Configuration;
using Core.Events;
using Core.tree;
using Telvanor.GUI.Common.Forms.FormManager;
using System.Threading;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using Telvanor.GUI.Common.Properties;
using Core;
using System.Timers;
using Engine;

namespace Telvanor.GUI.Common.Controls.StatusPanel
{
	public class ToolStripSegmentConnectionLabel : ToolStripLabel, IHWEventSweeperInterface, ISynchronizeInvoke
	{
		/// <summary>
		/// Animation timer; SetDefaultImage replaces this 400 ms interval and wires DrawFlow to its
		/// Elapsed event, which runs on a thread-pool thread.
		/// </summary>
		readonly System.Timers.Timer _ConnectionTimer = new System.Timers.Timer(400);
		/// <summary>
		/// Fires every 500 ms until ProcessEvent stops it, toggling between red and default colours
		/// after a CONNECT_DEVICE event.
		/// </summary>
		readonly System.Timers.Timer _RestoreColorsTimer = new System.Timers.Timer(500);

		/// <summary>
		/// Index of the next animation frame, advanced and wrapped by DrawFlow.
		/// </summary>
		int _countFrames;
		readonly Color _oldColor = Color.White;
		readonly Color _errorColor = Color.IndianRed;

		readonly Image _disconnectImage = Properties.Resources.RedRange;
		readonly Image _errorImage = Properties.Resources.RedRange;
		InternalEventType _segmentState = InternalEventType.DISCONNECT_DEVICE;
		private IBaseHWEventManager _hwEventManager;
		private bool _toCheckEvents;

		readonly DataController _dataController =
			ApplicationManager.Instance.GetDataController();

		/// <summary>
		/// Shared between NewEventsAsync (producer) and ShowAvailableEvent (consumer); both lock on
		/// the queue itself.
		/// </summary>
		Queue<InternalEvent> _lastEvents = new Queue<InternalEvent>();
		readonly System.Windows.Forms.Timer _activityTimer = new System.Windows.Forms.Timer();

		public ToolStripSegmentConnectionLabel()
		{
			// InitializeComponent must run first, because SetDefaultImage reads the image list it
			// creates.
			InitializeComponent();
			SetDefaultImage();
			InitializeNewImages();
			_activityTimer.Tick += new EventHandler(ShowAvailableEvent);
			_activityTimer.Interval = 1000;
			_activityTimer.Start();
		}

		public ToolStripSegmentConnectionLabel(IContainer container)
		{
			// Same setup as the parameterless constructor, after registering the label with the
			// container.
			container.Add(this);
			InitializeComponent();
			SetDefaultImage();
			InitializeNewImages();
			_activityTimer.Tick += new EventHandler(ShowAvailableEvent);
			_activityTimer.Interval = 1000;
			_activityTimer.Start();
		}

		void SetDefaultImage()
		{
			if (_imageList != null)
			{
				// Spreads one full animation cycle over 3 seconds; with the 16 frames named in
				// InitializeComponent each frame lasts 3000 / 16 = 187.5 ms.
				_ConnectionTimer.Interval = 3000d / _imageList.Images.Count;
			}
			_ConnectionTimer.Elapsed += DrawFlow;
			_RestoreColorsTimer.Elapsed += SetWhiteBackColorToChannel;
		}

		void InitializeNewImages()
		{
			Guid segment = Guid.Empty;
			// Processes a synthetic DISCONNECT_DEVICE event, so the label starts with the
			// disconnect image and red colours; the empty segment makes SetVersionFPGA leave the
			// text unchanged.
			InternalEvent rootEvent = new InternalEvent(segment, _segmentState, DateTime.Now);
			ProcessEvent(rootEvent);
		}

		/// <summary>
		/// Регестрирует обработчик новых событий менеджера
		/// </summary>
		/// <param name="hWEventManager">Менеджер</param>
		public void RegisterInHWEventManager(IBaseHWEventManager hWEventManager)
		{
			if (hWEventManager == null)
			{
				throw new ArgumentNullException("hWEventManager");
			}

			_hwEventManager = hWEventManager;
			// Events from the manager are only queued; they reach the display on the next tick of
			// the one-second activity timer.
			hWEventManager.GotEvent += NewEventsAsync;
		}

		/// <summary>
		/// Это метод обработки нового события.
		/// </summary>
		/// <param name="hwEvent">Новое событие</param>
		public void NewEvent(CustomEventDescriptor hwEvent)
		{
			if (hwEvent is InternalEvent)
			{
				ProcessEvent(hwEvent as InternalEvent);
			}
		}

		/// <summary>
		/// Новые события
		/// </summary>
		/// <param name="events">Перечень новых событий</param>
		public void NewEvents(IEnumerable<CustomEventDescriptor> events)
		{
			if (events == null)
			{
				return;
			}
			try
			{
				// Non-InternalEvent descriptors are dropped before processing; any exception stops
				// the loop and is logged rather than rethrown.
				InternalEvent[] internalEvents =
					events.Where(e => e is InternalEvent).Cast<InternalEvent>().ToArray();
				foreach (InternalEvent hwEvent in internalEvents)
				{
					ProcessEvent(hwEvent);
				}
			}
			catch (Exception ex)
			{
				ApplicationManager.Instance.GetLogger().Error(
					String.Format(" Ошибка in {0}.newEvents", GetType().Name), ex);
			}
		}

		/// <summary>
		/// Runs on the UI thread every second and empties the queue; a failing event is logged and
		/// skipped, so the rest still get processed. Producers block on the lock until draining
		/// finishes.
		/// </summary>
		void ShowAvailableEvent(object sender, EventArgs e)
		{
			lock (_lastEvents)
			{
				while (_lastEvents.Count > 0)
				{
					try
					{
						ProcessEvent(_lastEvents.Dequeue());
					}
					catch (Exception ex)
					{
						Exception exception = ex;

						ApplicationManager.Instance.GetLogger().Error(
							String.Format(" Ошибка in {0}.newEvents", GetType().Name), exception);
						continue;
					}
				}
			}
		}

		/// <summary>
		/// Это метод обработки нового события в новом потоке.
		/// </summary>
		/// <param name="events">Новые события</param>
		public void NewEventsAsync(IEnumerable<CustomEventDescriptor> events)
		{
			// Only InternalEvent instances are queued; other descriptor types are ignored.
			lock (_lastEvents)
			{
				CustomEventDescriptor tempEvent;
				foreach (CustomEventDescriptor previewEvent in events)
				{
					if (!(previewEvent is InternalEvent))
					{
						continue;
					}
					tempEvent = previewEvent;
					_lastEvents.Enqueue(tempEvent as InternalEvent);
				}
			}
		}

		///<summary>
		///The sweeper is entering ProcessAllEvents. Usually this method is used to do events initialization.
		///</summary>
		///<remarks> To avoid problems do not use base.ProcessEvents() in programmer defined sweeper class</remarks>
		public void BeforeProcess()
		{
		}

		///<summary>
		///The sweeper is exiting ProcessAllEvents. Usually this method is used to do events shutdown.
		///</summary>
		///<remarks> To avoid problems do not use base.ProcessEvents() in programmer defined sweeper class</remarks>
		public void AfterProcess()
		{
		}

		/// <summary>
		/// Устаревшие события
		/// </summary>
		/// <param name="hwEvents">Перечень устаревших событий</param>
		public void ObsoleteEvents(IEnumerable<CustomEventDescriptor> hwEvents)
		{
		}

		/// <summary>
		/// Состояние кадра обратной связи при запуске
		/// </summary>
		/// <param name="segmentGuid"></param>
		/// <param name="states"></param>
		/// <param name="type"></param>
		public void InitialState(Guid segmentGuid, byte[][] states, InitialStateEventType type)
		{
			// None of the initial-state entry points are supported by this label; calling them
			// throws.
			throw new NotSupportedException();
		}

		public void InitialBreakState(Guid segmentGuid, byte[][] states, InitialStateEventType type)
		{
			throw new NotSupportedException();
		}

		public void InitialStateAsync(Guid segmentGuid, byte[][] states, InitialStateEventType type)
		{
			throw new NotSupportedException();
		}

		public void InitialBreakStateAsync(Guid segmentGuid, byte[][] states, InitialStateEventType type)
		{
			throw new NotSupportedException();
		}

		public void BeforeInitStateEvent()
		{	
		}

		public void AfterInitStateEvent()
		{	
		}

		public void ClearEvents()
		{			
		}

		public Control SynchronizeObject()
		{
			return null;
		}

		public void StopListenEvents(Guid segmentGuid)
		{	
		}

		static string TranslateParameterToString(InternalEvent e)
		{
			// The parameter defaults to true when absent; when false, the state suffix is left off
			// the label text.
			var isDebugMode = Telvanor.Configuration.Configuration.Instance.GetBoolParameter("ConnectionIsDebugMode", true);
			if (!isDebugMode)
			{
				return string.Empty;
			}
			switch (e.EventType)
			{
				case InternalEventType.SEGMENT_ON:
					return LocString.KeyToString("Controls_ConnectionLabel_type_state_on");
				case InternalEventType.SEGMENT_ERROR:
					return LocString.KeyToString("Controls_ConnectionLabel_type_state_error");
				case InternalEventType.DISCONNECT_DEVICE:
					return LocString.KeyToString("Controls_ConnectionLabel_type_state_device_off");
				case InternalEventType.CONNECT_DEVICE:
					return LocString.KeyToString("Controls_ConnectionLabel_type_state_device_on");
			}
			// Event types other than the four connection states add no suffix.
			return string.Empty;
		}

		private void SetVersionFPGA(InternalEvent e)
		{
			// Without a segment, a data controller or a matching tree node, the label text stays
			// as it was.
			if (e.GetSegment() == Guid.Empty)
			{
				return;
			}
			if (_dataController == null)
			{
				return;
			}
			SegmentControlTreeNode segmentControllerNode = _dataController.GetSegmentControllerNode(this, e.GetSegment());
			if (segmentControllerNode == null)
			{
				return;
			}
			// Fills the localized template with the node's display text, its firmware version and
			// the optional state suffix.
			_setText(String.Format(LocString.KeyToString("Controls_ConnectionLabel_panel_read_version_segment"), segmentControllerNode.Text, segmentControllerNode.GetDeviceInfo().FirmwareVersion, TranslateParameterToString(e))
			);
		}

		private void _setText(string text)
		{
			// Called from timer threads as well as the UI thread, so the update is posted to the
			// main form when needed; the call then re-enters this method on the UI thread.
			if (FormManager.Instance.MainForm.InvokeRequired)
			{
				_safeSetTextCallback stc = new _safeSetTextCallback(_setText);
				FormManager.Instance.MainForm.BeginInvoke(stc, new object[] { text });
			}
			else
			{
				this.Text = text;
			}
		}

		private delegate void _safeSetTextCallback(string text);

		private void _setImage(Image image)
		{
			if (FormManager.Instance.MainForm.InvokeRequired)
			{
				_safeSetImageCallback stc = new _safeSetImageCallback(_setImage);
				FormManager.Instance.MainForm.BeginInvoke(stc, new object[] { image });
			}
			else
			{
				this.Image = image;
			}
		}

		/// <summary>
		/// Only the disconnect and connection-error kinds change the icon; any other value leaves
		/// it as is.
		/// </summary>
		private void _setImage(ImageType type)
		{
			switch (type)
			{
				case ImageType.Disconnect:
					this._setImage(_disconnectImage);
					break;
				case ImageType.ConnectionError:
					this._setImage(_errorImage);
					break;
				default:
					return;
			}
		}

		private delegate void _safeSetImageCallback(Image image);


		private void SetFormatByState(Font font, Color checkColor, Color backColor)
		{
			// Same marshalling pattern as _setText; font and both colours are applied together in
			// one UI-thread call.
			if (FormManager.Instance.MainForm.InvokeRequired)
			{
				_safeSetColorCallback stc = new _safeSetColorCallback(SetFormatByState);
				FormManager.Instance.MainForm.BeginInvoke(stc, new object[] { font, checkColor, backColor });
			}
			else
			{
				this.ForeColor = checkColor;
				this.Font = font;
				this.BackColor = backColor;
			}
		}

		private delegate void _safeSetColorCallback(Font font, Color checkColor, Color backColor);

		/// <summary>
		/// Regular font with the system control colours, the label's normal look.
		/// </summary>
		private void SetWhiteBackColorToChannel()
		{
			this.SetFormatByState(new Font(this.Font, FontStyle.Regular), SystemColors.ControlText, SystemColors.Control);
		}

		/// <summary>
		/// White text on the error colour.
		/// </summary>
		private void SetRedBackColorToChannel()
		{
			this.SetFormatByState(new Font(this.Font, FontStyle.Regular), _oldColor, _errorColor);
		}

		protected void ProcessEvent(InternalEvent internalEvent)
		{
			// Stopping both timers first means that only the animation or blink started below for
			// the new state stays running.
			_ConnectionTimer.Stop();
			_RestoreColorsTimer.Stop();
			this.SetWhiteBackColorToChannel();

			switch (internalEvent.EventType)
			{
				case InternalEventType.SEGMENT_ON:
					this.SetVersionFPGA(internalEvent);
					// Starts the frame animation, which keeps running until the next event.
					this._ConnectionTimer.Start();
					break;
				case InternalEventType.SEGMENT_ERROR:
					this.SetVersionFPGA(internalEvent);
					// Animation stays stopped, so the icon keeps whichever frame DrawFlow set
					// last.
					this._ConnectionTimer.Stop();
					break;
				case InternalEventType.DISCONNECT_DEVICE:
					this._setImage(ImageType.Disconnect);
					this.SetVersionFPGA(internalEvent);
					this.SetRedBackColorToChannel();
					break;
				case InternalEventType.CONNECT_DEVICE:
					this._setImage(ImageType.ConnectionError);
					// Starts the blink: first tick sees non-white text and turns red, next tick
					// sees white and restores defaults, and so on every 500 ms.
					this._RestoreColorsTimer.Start();
					this.SetVersionFPGA(internalEvent);
					break;
			}
			// Records the latest state.
			_segmentState = internalEvent.EventType;
		}

		/// <summary>
		/// Runs on the animation timer's thread-pool thread; the counter wraps to 0 once it reaches
		/// the frame count, so frames go 0..15 then repeat.
		/// </summary>
		private void DrawFlow(object sender, System.Timers.ElapsedEventArgs e)
		{
			if (_imageList == null)
			{
				return;
			}

			if (_countFrames >= _imageList.Images.Count)
			{
				_countFrames = 0;
			}
			_setImage(_imageList.Images[_countFrames]);
			_countFrames++;
		}

		/// <summary>
		/// Toggle handler for the blink timer; the current foreground colour decides which of the
		/// two looks comes next.
		/// </summary>
		private void SetWhiteBackColorToChannel(object sender, System.Timers.ElapsedEventArgs e)
		{
			if (this.ForeColor != _oldColor)
			{
				this.SetRedBackColorToChannel();
				return;
			}
			this.SetWhiteBackColorToChannel();
		}

		#region Реализация ISynchronizeInvoke

		/// <summary>
		/// The ISynchronizeInvoke members forward to the owning ToolStrip and throw when the label
		/// has no owner yet.
		/// </summary>
		public IAsyncResult BeginInvoke(Delegate method, object[] args)
		{
			if (Owner == null)
			{
				throw new ArgumentNullException();
			}
			return Owner.BeginInvoke(method, args);
		}

		public object EndInvoke(IAsyncResult result)
		{
			if (Owner == null)
			{
				throw new ArgumentNullException();
			}
			return Owner.EndInvoke(result);
		}

		public object Invoke(Delegate method, object[] args)
		{
			if (Owner == null)
			{
				throw new ArgumentNullException();
			}
			return Owner.Invoke(method, args);
		}

		public bool InvokeRequired
		{
			get
			{
				// An unowned label reports that no marshalling is needed.
				if (Owner != null)
				{
					return Owner.InvokeRequired;
				}
				return false;
			}
		}

		#endregion

		#region Component Designer generated code

		IContainer _container;


		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			_container = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(ToolStripSegmentConnectionLabel));
			_imageList = new ImageList(this._container);
			// 
			// _imageList
			// 
			_imageList.ImageStream = ((ImageListStreamer)(resources.GetObject("_imageList.ImageStream")));
			_imageList.TransparentColor = Color.Transparent;
			_imageList.Images.SetKeyName(0, "wave-025.png");
			_imageList.Images.SetKeyName(1, "wave-010.png");
			_imageList.Images.SetKeyName(2, "wave-024.png");
			_imageList.Images.SetKeyName(3, "wave-009.png");
			_imageList.Images.SetKeyName(4, "wave-016.png");
			_imageList.Images.SetKeyName(5, "wave-001.png");
			_imageList.Images.SetKeyName(6, "wave-015.png");
			_imageList.Images.SetKeyName(7, "wave-000.png");
			_imageList.Images.SetKeyName(8, "wave-014.png");
			_imageList.Images.SetKeyName(9, "wave-023.png");
			_imageList.Images.SetKeyName(10, "wave-013.png");
			_imageList.Images.SetKeyName(11, "wave-022.png");
			_imageList.Images.SetKeyName(12, "wave-012.png");
			_imageList.Images.SetKeyName(13, "wave-021.png");
			_imageList.Images.SetKeyName(14, "wave-011.png");
			_imageList.Images.SetKeyName(15, "wave-020.png");
		}
		#endregion

		/// <summary>
		/// Animation frames loaded from the component's resources in InitializeComponent.
		/// </summary>
		private ImageList _imageList;
	}
}
