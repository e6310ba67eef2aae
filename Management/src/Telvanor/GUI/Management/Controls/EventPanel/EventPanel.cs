/*
 * Shows hardware and internal events in a grid whose rows come from a DataTable bound through a
 * BindingSource, with toolbar buttons to export, reload history, toggle sound and colour, and open
 * the legend. Live events reach NewEventsAsync through the manager's GotEvent, wait in a locked
 * queue, and a one-second UI timer drains them into the overridable NewEvent. History is read from
 * the events loader in pages of eventPacketSize. Each descriptor becomes a row through
 * PrepareNewRow, EventToRow and one of the two converters, whose value order must match the
 * table's columns. The table's columns and the columnWidths list are built together and must stay
 * in step, because FormatColumns pairs them by index. When the data model reports a change in
 * whether the system is multi-segment, the System column is added or removed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Telvanor.Configuration;
using Telvanor.GUI.Common;
using Telvanor.GUI.Common.Forms.FormManager;
using Telvanor.GUI.Common.Utils.DataGridViewAutoFilter;
using Telvanor.GUI.Management.Forms;
using Core;
using Core.Common;
using Core.DeviceTypes;
using Core.Events;
using Core.Exceptions;
using Core.tree;
using Crad.Windows.Forms.Actions;
using DataManager;
using DataManager.Events;
using Engine;
using Engine.Controls.Common;
using Engine.Events;
using Engine.Utils.TextGenerators;
using Localization;
using Action = Crad.Windows.Forms.Actions.Action;
using Timer = System.Windows.Forms.Timer;

namespace Telvanor.GUI.Management.Controls.EventPanel
{
    /// <summary>
    /// Also implements the hardware event sweeper interface; most of its members here are empty,
    /// and only queueing, clearing and registration do work.
    /// </summary>
    public class EventPanel : CommonContainerControl, IHWEventSweeperInterface
    {
        /// <summary>
        /// Cleared together with the table in ClearEvents; nothing else in this class reads or
        /// writes it.
        /// </summary>
        protected readonly Dictionary<string, Color> cellsColor = new Dictionary<string, Color>();

        /// <summary>
        /// Row store for the grid; its column order is the one every converter's object array must
        /// follow.
        /// </summary>
        protected readonly DataTable eventDataTable = new DataTable("eventDataTable");
        protected readonly BindingSource binding = new BindingSource();

        /// <summary>
        /// Mirrors the autoscroll button's checked state, updated by its CheckedChanged handler and
        /// by GetNeedChangePosition.
        /// </summary>
        protected bool needChangePosition = true;
		/// <summary>
		/// Set by LoadEventsByGuid so that later paging in LoadEvents reads only that device's
		/// events; nothing in this class sets it back to false.
		/// </summary>
		private bool loadLocalBuffer;
		private Guid deviceGuid = Guid.Empty;
		/// <summary>
		/// Next history page to request, counted from 1; each loader call takes the current value
		/// and advances it.
		/// </summary>
		private int pageIndex = 1;
		/// <summary>
		/// Events per history page and also the number of accepted rows a load stops at; the app
		/// setting eventPacketSize overrides the default of 30.
		/// </summary>
		private readonly int eventPacketSize = 30;
		/// <summary>
		/// The limit below which scrolling near the top loads older events; the app setting
		/// maxElementsCountInGrid overrides the default of 10.
		/// </summary>
		private readonly int maxElementsCountInGrid = 10;
        /// <summary>
        /// True while the table has the System column, which moves every later column one place to
        /// the right.
        /// </summary>
        protected bool multiSegment;
        /// <summary>
        /// Relative width weights, one per table column in the same order; FormatColumns uses its
        /// count to tell whether the grid's columns match the table.
        /// </summary>
        private List<int> columnWidths;
		/// <summary>
		/// Also serves as the lock object that NewEventsAsync and OnTimerTick share.
		/// </summary>
		private readonly Queue<CustomEventDescriptor> eventsStorage = new Queue<CustomEventDescriptor>();
		private readonly Timer timer = new Timer();

		private IBaseHWEventManager hwEventManager;
	    /// <summary>
	    /// Set during history loads so the selection handler does not start another load while rows
	    /// are being added.
	    /// </summary>
	    private bool loadingHistory;

        #region Controls

        protected DataGridView dataGridViewEvents;
        private ToolStrip healthStatusPanel;
        protected ToolStripButton toolStripButton1;
        protected ToolStripButton tsAutoscroll;
	    protected ToolStripButton toolStripButton2;
	    private ToolStripSeparator toolStripSeparator5;
        protected ToolStripProgressBar toolStripProgressBar1;
	    protected ToolStripLabel itemCount;
	    private ToolStripLabel lblFilterStatus;
	    private ToolStripLabel lblFilterIndicator;
	    private ToolStripSeparator toolStripSeparator3;
	    private ToolStripButton filtrationOutToolStripButton;
	    /// <summary>
	    /// The export button; it starts disabled, and AddRow or InsertRow enables it once a row is
	    /// added.
	    /// </summary>
	    protected ToolStripButton toolStripButton4;
	    private ToolStripSeparator toolStripSeparator6;
	    private ToolStrip showSoundConfig;
	    private ToolStripButton btnSound;
	    private ToolStripButton btnColor;
	    private ToolStripButton btnBlink;
	    private ToolStripTextBox tbxIds;
        protected ToolStripButton eventsFromFileToolStripButton;
	    private ActionList actionList;
	    private Action action1;
	    private Action action2;
	    private ToolStripButton btnColorFilter;
	    private Action action3;

        #endregion

        public EventPanel() 
        {
			InitializeComponent();

            // The table is still attached through the BindingSource; setting virtual mode here
            // leaves that data source in place.
            dataGridViewEvents.VirtualMode = true;
            // RowPostPaint gives a row its event colour after painting it; .NET repaints a cell whose style changed, Mono's grid does not
            dataGridViewEvents.CellStyleChanged += (s, e) => dataGridViewEvents.InvalidateCell(e.ColumnIndex, e.RowIndex);

            // The two toolbars are placed into the container's top panel here rather than in
            // InitializeComponent.
            toolStripContainer.TopToolStripPanel.Controls.Add(healthStatusPanel);
            toolStripContainer.TopToolStripPanel.Controls.Add(showSoundConfig);

            ApplicationManager.Instance.GetDataModel().DataNew += DataNew;

            // Builds the columns and binds the grid; it must follow InitializeComponent because it
            // uses the grid and the controls that InitializeComponent creates.
            InitEventsTable();
            // Mono makes the grid's columns again when its window is made again (the form docked anew after a layout's reset)
            dataGridViewEvents.DataBindingComplete += (s, e) => FormatColumns();
            RefreshActionsStatus();

            healthStatusPanel.BeginDrag += toolStrip_BeginDrag;
            healthStatusPanel.EndDrag += toolStrip_EndDrag;
            healthStatusPanel.LocationChanged += toolStrip_LocationChanged;

            showSoundConfig.BeginDrag += toolStrip_BeginDrag;
            showSoundConfig.EndDrag += toolStrip_EndDrag;
            showSoundConfig.LocationChanged += toolStrip_LocationChanged;

            Configuration.Configuration.Instance.ParametersChanged += Configuration_ParametersChanged;
            // LocalizeControls later hides filtrationOutToolStripButton and
            // eventsFromFileToolStripButton, and it runs when the control is created, after this
            // constructor.
            if (ApplicationManager.Instance.ApplicationType != ApplicationType.StandaloneVersion)
            {
                tbxIds.Visible = false;
                toolStripButton1.Visible = false;
            }
            else
            {
                filtrationOutToolStripButton.Visible = false;
                tbxIds.Visible = false;
            }
            toolStripButton1.Visible = true;
            filtrationOutToolStripButton.Visible = true;
            int newEventPacketSize;
            // A missing or non-numeric setting makes TryParse fail, and the default is kept; the
            // same variable is reused for the second setting.
            var result = int.TryParse(ConfigurationManager.AppSettings["eventPacketSize"], out newEventPacketSize);
            if (result)
            {
                eventPacketSize = newEventPacketSize;
            }
            result = int.TryParse(ConfigurationManager.AppSettings["maxElementsCountInGrid"], out newEventPacketSize);
			if (result)
			{
				maxElementsCountInGrid = newEventPacketSize;
			}

            // A Windows Forms timer ticks on the UI thread, so queued events are turned into rows
            // on the thread that owns the grid; disposing the panel stops it.
            timer.Tick += OnTimerTick;
            timer.Interval = 1000;
            timer.Start();
            Disposed += (s, e) => timer.Dispose();
        }

        /// <summary>
        /// Reads the autoscroll button and stores its state in needChangePosition before returning
        /// it, so callers get the current toggle even if no CheckedChanged has fired.
        /// </summary>
        protected virtual bool GetNeedChangePosition()
        {
            needChangePosition = tsAutoscroll.Checked;
            return needChangePosition;
        }

        /// <summary>
        /// Runs from OnCreateControl, so the localized captions replace the designer texts once the
        /// control exists.
        /// </summary>
        private void LocalizeControls()
        {
            itemCount.Text = LocString.KeyToString("Panels_event_ItemCount");
            toolStripButton1.Text = LocString.KeyToString("Panels_event_BtnGetHistoryText");
            btnColor.Text = LocString.KeyToString("Panels_event_BlinkClearText");
            action2.Text = LocString.KeyToString("Panels_event_BlinkClearText");
            btnColorFilter.Text = LocString.KeyToString("Panels_event_ShowColors");
            action3.Text = LocString.KeyToString("Panels_event_ShowColors");
            lblFilterIndicator.Text = LocString.KeyToString("Panels_event_HideColors");
            toolStripButton2.Text = LocString.KeyToString("Panels_event_ClearText");
            tsAutoscroll.Text = LocString.KeyToString("Panels_event_AutoscrollText");
            tsAutoscroll.ToolTipText = LocString.KeyToString("Panels_event_AutoscrollText");
            filtrationOutToolStripButton.Text = LocString.KeyToString("Panels_event_CalendarClear");
            filtrationOutToolStripButton.ToolTipText = LocString.KeyToString("Panels_event_CalendarClear");
            filtrationOutToolStripButton.Visible = false;
            eventsFromFileToolStripButton.Visible = false;
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();

            LocalizeControls();
        }

        /// <summary>
        /// Removes the two subscriptions the constructor made; the GotEvent subscription made in
        /// RegisterInHWEventManager is left as it is.
        /// </summary>
        public void UnsubscribeEvents()
        {
            var dataModel = ApplicationManager.Instance.GetDataModel();
            dataModel.DataNew -= DataNew;

            Configuration.Configuration.Instance.ParametersChanged -= Configuration_ParametersChanged;
        }

        /// <summary>
        /// Only the sound and colour flags change the toolbar; other parameter changes are ignored.
        /// </summary>
        private void Configuration_ParametersChanged(object o, ParametersChangeEventArgs eventArgs)
        {
            if (eventArgs.Parameters.Contains("USE_SOUND") ||
                eventArgs.Parameters.Contains("USE_COLOR"))
            {
                RefreshActionsStatus();
            }
        }

        /// <summary>
        /// Shows the legend form when it is hidden and hides it when it is shown; if the form
        /// manager has no descriptor for it, nothing happens.
        /// </summary>
        private void LegendAction_Execute(object o, EventArgs eventArgs)
        {
            var formDescriptor = FormManager.Instance.GetFormDescriptor(LegendForm.ID);
            if (formDescriptor == null)
            {
                return;
            }
            if (!formDescriptor.Visible)
            {
                FormManager.Instance.ShowForm(LegendForm.ID);
            }
            else
            {
                FormManager.Instance.HideForm(LegendForm.ID);
            }
        }

        /// <summary>
        /// An unset USE_SOUND reads as true here, so the first toggle stores false; the action's
        /// text and image then follow the new value.
        /// </summary>
        private void CommonSoundAction_Execute(object o, EventArgs eventArgs)
        {
            var useSound = !Configuration.Configuration.Instance.GetBoolParameter("USE_SOUND", true);
            Configuration.Configuration.Instance.SetParameter("USE_SOUND", useSound);
            StateCommonSoundAction(useSound);
        }

        private void CommonColorAction_Execute(object o, EventArgs eventArgs)
        {
            var useColor = !Configuration.Configuration.Instance.GetBoolParameter("USE_COLOR", true);
            Configuration.Configuration.Instance.SetParameter("USE_COLOR", useColor);
            StateCommonColorAction(useColor);
        }

        /// <summary>
        /// Runs on every data model notification, but the table changes only when the multi-segment
        /// state flips; for example, going from false to true rebuilds all columns with System.
        /// </summary>
        protected virtual void DataNew(object sender, DataEvent e)
        {
            var newState = IsMultiSegment();

            if (multiSegment == newState)
            {
                return;
            }

            multiSegment = newState;
            InitializeTableAndGrid(multiSegment);
        }

	    /// <summary>
	    /// Drops every column filter on the grid; it is wired to the filter indicator link's Click.
	    /// </summary>
	    private void ClearColumnFilters(object sender, EventArgs e)
	    {
			DataGridViewAutoFilterColumnHeaderCell.RemoveFilter(dataGridViewEvents);
	    }

        /// <summary>
        /// Wired to the grid's DataBindingComplete; it shows the filter status labels only while a
        /// filter is active, and shows the separator only when the item count or progress bar is
        /// visible as well.
        /// </summary>
        protected void BindingCompleteEventHandler(object sender, DataGridViewBindingCompleteEventArgs dataGridViewBindingCompleteEventArgs)
        {
            var filterStatus = DataGridViewAutoFilterColumnHeaderCell.GetFilterStatus(dataGridViewEvents);

            if (!DataGridViewAutoFilterColumnHeaderCell.IsFiltered(dataGridViewEvents))
            {
                lblFilterIndicator.Visible = false;
                lblFilterStatus.Visible = false;
                toolStripSeparator3.Visible = false;
            }
            else
            {
                if (itemCount.Visible || toolStripProgressBar1.Visible)
                {
                    toolStripSeparator3.Visible = true;
                }
                lblFilterIndicator.Visible = true;
                lblFilterStatus.Visible = true;
                lblFilterStatus.Text = filterStatus;
            }
            // Mono's toolbar keeps its width when its items are shown or hidden, so the export button went to
            // the overflow, and back from it kept the overflow's place until the toolbar's next layout
            healthStatusPanel.Width = healthStatusPanel.GetPreferredSize(Size.Empty).Width;
            healthStatusPanel.PerformLayout();
        }

		/// <summary>
		/// Wired to the export button's Click; it turns the grid's current view into an XML stream
		/// and shows it in a modal Output dialog, and does nothing if no stream is produced.
		/// </summary>
		private void toolStripButton1_Click(object sender, EventArgs e)
		{
			Stream xmlStream = DataGridXmlExporter.GenerateXmlByDataView(dataGridViewEvents);
			if (xmlStream == null)
				return;
			Output output = new Output(xmlStream);
			output.ShowDialog();			
		}

        /// <summary>
        /// Reads the flag from the system tree node; no node, or a node whose Info is not a System,
        /// counts as a single-segment system.
        /// </summary>
        private bool IsMultiSegment()
        {
            var sysNode = ApplicationManager.Instance.GetDataController().GetSystemTreeNode();
            if (sysNode == null)
            {
                return false;
            }

            var system = sysNode.Info as Core.DeviceTypes.System;
            return system != null && system.IsMultiSegmentSystem;
        }

        private DataColumn GetSystemColumn()
		{
			DataColumn systemColumn = new DataColumn
			{
				ColumnName = "System",
				Caption = LocString.KeyToString("Panels_event_System")
			};
		    return systemColumn;
		}

        /// <summary>
        /// Builds the columns in a fixed order, each with its weight: Id 1, Time 2,
        /// EventDescription 3, then System 2 only when multi-segment, Segment 2, Device 2, Path 4,
        /// EventColor 3 and EventGuid 3. It recomputes multiSegment and replaces columnWidths each
        /// time it runs.
        /// </summary>
        private void InitEventsTable()
        {
            multiSegment = IsMultiSegment();

            columnWidths = new List<int>();

            DataColumn dataColumn = new DataColumn
            {
                ColumnName = "Id",
                Caption = LocString.KeyToString("Panels_event_Id")
            };
            eventDataTable.Columns.Add(dataColumn);
            columnWidths.Add(1);

            dataColumn = new DataColumn
            {
                ColumnName = "Time",
                Caption = LocString.KeyToString("Panels_event_Time")
			};
            eventDataTable.Columns.Add(dataColumn);
            columnWidths.Add(2);

            dataColumn = new DataColumn
            {
                ColumnName = "EventDescription",
                Caption = LocString.KeyToString("Panels_event_UEvent")
			};
            eventDataTable.Columns.Add(dataColumn);
            columnWidths.Add(3);

            if (multiSegment)
            {
                eventDataTable.Columns.Add(GetSystemColumn());
                columnWidths.Add(2);
            }

            dataColumn = new DataColumn
            {
                ColumnName = "Segment",
                Caption = LocString.KeyToString("Panels_event_Segment")
			};
            eventDataTable.Columns.Add(dataColumn);
            columnWidths.Add(2);

            dataColumn = new DataColumn
            {
                ColumnName = "Device",
                Caption = LocString.KeyToString("Panels_event_Device")
			};
            eventDataTable.Columns.Add(dataColumn);
            columnWidths.Add(2);

            dataColumn = new DataColumn
            {
                ColumnName = "Path",
                Caption = LocString.KeyToString("Panels_event_Path")
			};
            eventDataTable.Columns.Add(dataColumn);
            columnWidths.Add(4);

            dataColumn = new DataColumn
            {
                ColumnName = "EventColor",
                Caption = LocString.KeyToString("Panels_event_EventColor"),
                DataType = typeof(Color)
            };
            eventDataTable.Columns.Add(dataColumn);
            columnWidths.Add(3);

            dataColumn = new DataColumn
            {
                ColumnName = "EventGuid",
                Caption = "EventGuid",
                DataType = typeof(Guid)
            };
            eventDataTable.Columns.Add(dataColumn);
            columnWidths.Add(3);

            binding.DataSource = eventDataTable;
            // Mono binds a grid anew (its columns made again) when the grid's window is made: make it first
            IntPtr gridHandle = dataGridViewEvents.Handle;
            dataGridViewEvents.DataSource = binding;
            FormatColumns();
        }

        /// <summary>Подписи, ширины, фильтры и скрытые столбцы таблицы событий, пока её столбцы не оформлены.</summary>
        private void FormatColumns()
        {
            // Returns unless the grid has exactly as many columns as there are weights and the
            // last column is still visible, which means the grid has been rebuilt and not yet
            // formatted. Hiding EventGuid at the end is what makes later calls return early.
            if (dataGridViewEvents.Columns.Count != columnWidths.Count || !dataGridViewEvents.Columns[dataGridViewEvents.Columns.Count - 1].Visible)
                return;

            int totalCount = 0;
            foreach (var columnWidth in columnWidths)
            {
                totalCount = totalCount + columnWidth;
            }

            // Integer percentage per weight unit: without System the weights sum to 20, so width
            // is 5 and Path gets a fill weight of 20; with System they sum to 22, width is 4 and
            // Path gets 16.
            var width = 100 / totalCount;

            dataGridViewEvents.Columns["Id"].HeaderText = LocString.KeyToString("Panels_event_Id");
            dataGridViewEvents.Columns["Time"].HeaderText = LocString.KeyToString("Panels_event_Time");
            dataGridViewEvents.Columns["EventDescription"].HeaderText = LocString.KeyToString("Panels_event_UEvent");
            if (multiSegment)
            {
                dataGridViewEvents.Columns["System"].HeaderText = LocString.KeyToString("Panels_event_System");
            }
            dataGridViewEvents.Columns["Segment"].HeaderText = LocString.KeyToString("Panels_event_Segment");
            dataGridViewEvents.Columns["Device"].HeaderText = LocString.KeyToString("Panels_event_Device");
            dataGridViewEvents.Columns["Path"].HeaderText = LocString.KeyToString("Panels_event_Path");

            // Fill weights act as proportions because the grid's columns are set to fill; sorting
            // is switched off for every column, and only the filter header cells give the user a
            // way to narrow the rows.
            for (int i = 0; i < dataGridViewEvents.Columns.Count; i++)
            {
                dataGridViewEvents.Columns[i].FillWeight = columnWidths[i] * width;

                dataGridViewEvents.Columns[i].SortMode = DataGridViewColumnSortMode.NotSortable;
            }
            // Filter header cells go on the columns at indexes 2 to 6 by position; in the
            // multi-segment layout these are EventDescription, System, Segment, Device and Path.
            dataGridViewEvents.Columns[2].HeaderCell = new DataGridViewAutoFilterColumnHeaderCell(dataGridViewEvents.Columns[2].HeaderCell);
            dataGridViewEvents.Columns[3].HeaderCell = new DataGridViewAutoFilterColumnHeaderCell(dataGridViewEvents.Columns[3].HeaderCell);
            dataGridViewEvents.Columns[4].HeaderCell = new DataGridViewAutoFilterColumnHeaderCell(dataGridViewEvents.Columns[4].HeaderCell);
            dataGridViewEvents.Columns[5].HeaderCell = new DataGridViewAutoFilterColumnHeaderCell(dataGridViewEvents.Columns[5].HeaderCell);
            dataGridViewEvents.Columns[6].HeaderCell = new DataGridViewAutoFilterColumnHeaderCell(dataGridViewEvents.Columns[6].HeaderCell);
            // The last two columns hold the row colour and the event Guid; they stay in the table
            // so that RowPostPaint can read the colour, but they are not shown.
            dataGridViewEvents.Columns[dataGridViewEvents.Columns.Count - 1].Visible = false; // EventGuid
            dataGridViewEvents.Columns[dataGridViewEvents.Columns.Count - 2].Visible = false; // EventColor;
            dataGridViewEvents.PerformLayout();
        }

        /// <summary>
        /// Switching to multi-segment rebuilds every column, because System has to sit before
        /// Segment; switching back only removes System, and does nothing if it is not there.
        /// </summary>
        private void InitializeTableAndGrid(bool isMultiSegment)
        {
            if (isMultiSegment)
            {
                //Обновим таблицу с событиями
                eventDataTable.Columns.Clear();
                InitEventsTable();
            }
            else
            {
                DataColumn systemColumn = eventDataTable.Columns["System"];
                if (systemColumn == null)
                {
                    return;
                }
                eventDataTable.Columns.Remove(systemColumn);
            }
        }

		private void tsAutoscroll_CheckedChanged(object sender, EventArgs e)
		{
            needChangePosition = tsAutoscroll.Checked;
        }

		/// <summary>
		/// An event of type 255 gives no row. Otherwise the multi-segment array has nine values,
		/// with the segment text under System, while the single-segment array has eight values and
		/// ends with the partition Guid under EventGuid. In both cases the colour slot is left null
		/// for PrepareNewRow.
		/// </summary>
		protected virtual object[] SegmentEventToRow(SegmentEvent newEvent)
		{
			if (!newEvent.IsCorrect || newEvent.GetEventType() == 255)
				if (newEvent.GetEventType() == 255)
					return null;

		    // An empty description key gives an empty cell rather than a localization lookup.
		    var description = String.IsNullOrEmpty(newEvent.EventDescriptionKey)
		        ? String.Empty
                : LocString.KeyToString(newEvent.EventDescriptionKey);
            if (multiSegment)
            {
                return new object[]
				                {
									newEvent.GetID(),
									newEvent.GetEventTime(),
									description,
									newEvent.SegmentDescription,
									newEvent.GetPartitionDescription(),
									newEvent.DeviceDescription,
									newEvent.PathDescription,
									null,
									null
				                };
            }
            return new object[]
                            {
								newEvent.GetID(),
								newEvent.GetEventTime(),
								description,
								newEvent.GetPartitionDescription(),
								newEvent.DeviceDescription,
								newEvent.PathDescription,
								null,
								newEvent.PartitionGuid
                            };
		}

        /// <summary>
        /// The segment text is filled in only when the event's segment resolves to a tree node that
        /// is not the system node itself; otherwise it stays empty.
        /// </summary>
        private object[] UInternalEventToRow(InternalEvent intEvent)
        {
            string segmentStr = string.Empty;
            var dataController = ApplicationManager.Instance.GetDataController();
            var segmentGuid = intEvent.GetSegment();
            CustomTreeNode node = dataController.GetNode(this, segmentGuid);
            if (node != null)
            {
                if (node.SystemGuid != segmentGuid)
                {
                    segmentStr = TextDecorator.Run(
                        node
                        );
                }
            }

		    var description = String.IsNullOrEmpty(intEvent.EventDescriptionKey)
		        ? String.Empty
                : LocString.KeyToString(intEvent.EventDescriptionKey);
            // In the multi-segment layout the segment text goes under System, the fourth column;
            // Id, Device and Path stay empty because internal events have none shown.
            if (multiSegment)
            {
                return new object[]
                            {
                                string.Empty,
                                intEvent.GetEventTime(),
                                description,
                                segmentStr,
                                string.Empty,
                                string.Empty,
                                string.Empty,
                                null
                            };
            }

            return new object[]
                            {
                                string.Empty,
                                intEvent.GetEventTime(),
                                description,
                                string.Empty,
                                string.Empty,
                                string.Empty,
                                null,
                                null
                            };
        }
        
		/// <summary>
		/// Sends segment events to their converter and filters internal events. State changes,
		/// unfinished events and those counted by more than one event manager are always dropped;
		/// the rest appear only if Panels_event_ShowInternalEvents is on, and invisible ones also
		/// need Panels_event_ShowInternalEventsInternalStateEvents. Any other descriptor type gives
		/// null.
		/// </summary>
		protected object[] EventToRow(CustomEventDescriptor desc)
		{
			SegmentEvent segEvent = desc as SegmentEvent;
			if (segEvent != null)
			{
				return SegmentEventToRow(segEvent);
			}

            var intEvent = desc as InternalEvent;
            if (intEvent != null)
            {
                if (intEvent.EventType == InternalEventType.StateChange ||
                    !intEvent.Done ||
                    intEvent.EventManagerCounter > 1)
                {
                    return null;
                }

                if (!Configuration.Configuration.Instance.GetBoolParameter("Panels_event_ShowInternalEvents", false))
                {
                    return null;
                }

                if (!intEvent.Visible && !Configuration.Configuration.Instance.GetBoolParameter("Panels_event_ShowInternalEventsInternalStateEvents", false))
                {
                    return null;
                }

                return UInternalEventToRow(intEvent);
            }

            return null;
		}

        /// <summary>
        /// A null result means the event makes no row; callers count only the rows that were
        /// actually added.
        /// </summary>
        protected virtual object[] PrepareNewRow(CustomEventDescriptor desc)
		{
            var currentRow = EventToRow(desc);

            if (currentRow == null)
            {
                return null;
            }

            // The colour slot is the second-to-last value, for example index 6 in an eight-value
            // single-segment row, and it is filled from the event type and restored flag only when
            // USE_COLOR is on and no colour is set already.
            var useColor = Configuration.Configuration.Instance.GetBoolParameter("USE_COLOR", false);
            if (useColor) {
                var color = EventPresentation
                                .GetColorByEvent(desc.GetEventType(), desc.IsEventRestored());
			    //Если цвет не установлен - установим по умолчанию
			    if (currentRow[currentRow.Length - 2] == null)
			    {
				    currentRow[currentRow.Length - 2] = color;
			    }
            }

            return currentRow;
		}

        /// <summary>
        /// Inserts at pos so that history pages can be placed above the rows already shown; the
        /// row's values must match the table's column count and order.
        /// </summary>
        protected virtual bool InsertRow(CustomEventDescriptor desc, int pos)
        {
            var newRow = PrepareNewRow(desc);

            if (newRow == null)
            {
                return false;
            }


			DataRow row = eventDataTable.NewRow();
			toolStripButton4.Enabled = true;
			row.ItemArray = newRow;
			eventDataTable.Rows.InsertAt(row, pos);
            return true;
        }

		/// <summary>
		/// Appends the row at the end of the table and enables export once any row exists.
		/// </summary>
		protected virtual bool AddRow(CustomEventDescriptor desc)
		{
            var newRow = PrepareNewRow(desc);

            if (newRow == null)
            {
                return false;
            }

			DataRow row = eventDataTable.NewRow();
			toolStripButton4.Enabled = true;
			row.ItemArray = newRow;
			eventDataTable.Rows.Add(row);
            return true;
		}

	    /// <summary>
	    /// The action shows the opposite choice: while sound is on it offers to hide it, with the
	    /// sound-on image.
	    /// </summary>
	    private void StateCommonSoundAction(bool value)
	    {
	        if (value)
	        {
	            action1.Text = LocString.KeyToString("Panels_event_HideSound");
	            action1.ToolTipText = LocString.KeyToString("Panels_event_HideSound");
	            action1.Image = Common.Properties.Resources.SoundOn;
	        }
	        else
	        {
	            action1.Text = LocString.KeyToString("Panels_event_ShowSound");
	            action1.ToolTipText = LocString.KeyToString("Panels_event_ShowSound");
	            action1.Image = Common.Properties.Resources.SoundOff;
	        }
	    }

        private void StateCommonColorAction(bool value)
        {
            if (value)
            {
                action2.Text = LocString.KeyToString("Panels_event_HideColors");
                action2.ToolTipText = LocString.KeyToString("Panels_event_HideColors");
                action2.Image = Common.Properties.Resources.ColorOn;
            }
            else
            {
                action2.Text = LocString.KeyToString("Panels_event_ShowColors");
                action2.ToolTipText = LocString.KeyToString("Panels_event_ShowColors");
                action2.Image = Common.Properties.Resources.ColorOff;
            }
        }

        /// <summary>
        /// Reads both flags with a default of false and sets the two actions to match; it is called
        /// at start-up and whenever either parameter changes.
        /// </summary>
        public void RefreshActionsStatus()
        {
            StateCommonSoundAction(Configuration.Configuration.Instance.GetBoolParameter("USE_SOUND", false));
            StateCommonColorAction(Configuration.Configuration.Instance.GetBoolParameter("USE_COLOR", false));
        }

        /// <summary>
        /// When the main form is minimized, no column data is written: the result is an empty node
        /// when currentConfig is null, and otherwise the base class's node. When it is not
        /// minimized, each column's Order and Width go under ColumnConfigurationNode, followed by
        /// the base class's node.
        /// </summary>
        public override XmlNode SaveConfiguration(XmlDocument mainXmlDocument)
        {
            XmlNode configurationNode = mainXmlDocument.CreateNode(XmlNodeType.Element, "EventPanel", string.Empty);

            if (((System.Windows.Forms.Form)FormManager.Instance.MainForm).WindowState == FormWindowState.Minimized) 
            {
                if (currentConfig == null) 
                {
                    return configurationNode;
                }
                return base.SaveConfiguration(mainXmlDocument);
            }

            //Сохраняем порядок и размер колонок
            XmlNode columnConfigurationNode = mainXmlDocument.CreateNode(XmlNodeType.Element, "ColumnConfigurationNode", string.Empty);

            foreach (DataGridViewColumn col in dataGridViewEvents.Columns) 
            {
                XmlNode colNode = mainXmlDocument.CreateNode(XmlNodeType.Element, "Column", string.Empty);
                XmlNode colIndex = mainXmlDocument.CreateNode(XmlNodeType.Element, "Order", string.Empty);
                XmlNode colWidth = mainXmlDocument.CreateNode(XmlNodeType.Element, "Width", string.Empty);

                colIndex.InnerText = col.Index.ToString();
                colWidth.InnerText = col.Width.ToString();
                colNode.AppendChild(colIndex);
                colNode.AppendChild(colWidth);
                columnConfigurationNode.AppendChild(colNode);
            }

            configurationNode.AppendChild(columnConfigurationNode);
            configurationNode.AppendChild(base.SaveConfiguration(mainXmlDocument));

            return configurationNode;
        }

        /// <summary>
        /// Applies the base configuration first, then continues only when the element has exactly
        /// one child node. It reads column widths from the first ColumnConfigurationNode and skips
        /// any entry that does not have exactly two child nodes or whose numbers do not parse.
        /// </summary>
        public override void LoadConfiguration(XmlNode xmlConfiguration) 
        {
            if (xmlConfiguration == null) 
            {
                return;
            }

            var eventPanelNode = xmlConfiguration as XmlElement;

            if (eventPanelNode != null) 
            {
                base.LoadConfiguration(xmlConfiguration);
                var control = eventPanelNode.ChildNodes;
                if (control.Count != 1)
                {
                    return;
                }

                var columnConfigurationNodes = eventPanelNode.GetElementsByTagName("ColumnConfigurationNode");

                if (columnConfigurationNodes.Count > 0) 
                {
                    int index;
                    int width;

                    foreach (XmlNode columnConfigurationNode in columnConfigurationNodes[0].ChildNodes)
                    {
                        if (columnConfigurationNode.ChildNodes.Count != 2)
                            continue;
                        bool resultOrder = int.TryParse(columnConfigurationNode.ChildNodes[0].InnerText, out index);
                        bool resultWidth = int.TryParse(columnConfigurationNode.ChildNodes[1].InnerText, out width);
                        if (resultOrder && resultWidth)
                        {
                            // A failure on one column is swallowed so that the remaining entries
                            // are still applied.
                            try
                            {
                                if (index <= dataGridViewEvents.Columns.Count)
                                {
                                 dataGridViewEvents.Columns[index].Width = width;
                                }
                                
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }
            }
        }

		/// <summary>
		/// A selected row is repainted with its background and content and then framed by a 2-pixel
		/// highlight line one pixel inside its bounds. Every row then takes its back colour from
		/// the hidden EventColor cell when that cell holds a Color; each style change fires
		/// CellStyleChanged, which the constructor hooks to invalidate the cell.
		/// </summary>
		private void dataGridViewEvents_RowPostPaint(object sender, DataGridViewRowPostPaintEventArgs e)
		{
			Pen selectedPen = new Pen(SystemColors.Highlight, 2);
			DataGridViewRow row = dataGridViewEvents.Rows[e.RowIndex];
			if (dataGridViewEvents.SelectedRows.Contains(row))
			{
                e.PaintCellsBackground(e.RowBounds, false);
				e.PaintCellsContent(e.RowBounds);
				e.Graphics.DrawLines(selectedPen, new[] {
                                                  new Point(e.RowBounds.X         + 1, e.RowBounds.Y     + 1),
                                                  new Point(e.RowBounds.Right     - 1, e.RowBounds.Y     + 1),
                                                  new Point(e.RowBounds.Right     - 1, e.RowBounds.Bottom- 1),
                                                  new Point(e.RowBounds.X         + 1, e.RowBounds.Bottom- 1),
                                                  new Point(e.RowBounds.X         + 1, e.RowBounds.Y     + 1)
                                      });
			}

			// Draw cells using row color
			DataGridViewCell colorCell = row.Cells["EventColor"];
			if (colorCell.Value != null && colorCell.Value is Color)
			{
				Color rowColor = (Color)colorCell.Value;
				foreach (DataGridViewCell cell in row.Cells)
				{
				    cell.Style.BackColor = rowColor;
				}
			}


		}

	    /// <summary>
	    /// Wired to filtrationOutToolStripButton's Click; it clears the table and reloads from page
	    /// 1. Each page is appended in reverse of the order the loader returns it, and loading goes
	    /// on while pages come back full and fewer than eventPacketSize rows have been accepted.
	    /// For example, with a size of 30, a full page that yields only 12 rows leads to page 2
	    /// being read.
	    /// </summary>
	    private void toolStripButton2_Click(object sender, EventArgs e)
	    {
			loadingHistory = true;
			try
			{
				eventDataTable.Clear();
				var eventLoader = ApplicationManager.Instance.GetEventsLoader();
				if (eventLoader == null)
					return;

				pageIndex = 1;
				int count = 0;
				IList<CustomEventDescriptor> events;
				do
				{
					events = eventLoader.GetEvents(eventPacketSize, pageIndex++);
					for (int i = events.Count - 1; i >= 0; i--)
					{
                        if (AddRow(events[i])) 
                        {
                            count++;
                        }
					}
				} while (events.Count() == eventPacketSize && count < eventPacketSize);
				ScrollToLastRow();
			}
			finally
			{
				loadingHistory = false;
			}
		}

		/// <summary>
		/// Wired to eventsFromFileToolStripButton's Click; any exception while reading or parsing
		/// the file is shown in a message box instead of being thrown.
		/// </summary>
		private void toolStripButton3_Click(object sender, EventArgs e)
		{
			OpenFileDialog loadFromFileDialog = new OpenFileDialog
			{
				RestoreDirectory = true,
				Title = "Panels_event_LoadFromFile",
				Multiselect = false
			};
			var fileDialog = loadFromFileDialog;
			if (fileDialog.ShowDialog() != DialogResult.OK)
			{
				return;
			}

			var fileName = fileDialog.FileName;

			try
			{
				LoadEventsFromFile(fileName);
			}
			catch (Exception ex)
			{
				Core.MessageBox.Show(
					string.Format("Panels_event_LoadFromFileException", fileName, ex.Message));
			}
		}

		/// <summary>
		/// Each line is turned into a byte array and parsed as an event of the first segment, then
		/// handed to the hardware event manager. If there are no segments, First throws, and the
		/// calling click handler reports the error.
		/// </summary>
		private void LoadEventsFromFile(string fileName)
		{
			CustomTreeNode segment = ApplicationManager.Instance.GetDataController().GetSegments(this, Guid.Empty).First();
			string[] lines = File.ReadAllLines(fileName);

			foreach (var line in lines)
			{
				var desc = CreateParser().GetEvent(segment.Guid, 0, Engine.Utils.Arrays.StringToArray(line));
				ApplicationManager.Instance.GetHardwareEventManager().NewEvent(desc);
			}
		}

		/// <summary>
		/// Looks up the first segment again and returns the event parser of its state reader;
		/// LoadEventsFromFile calls it once per line.
		/// </summary>
		private IHWEventParser CreateParser()
		{
			CustomTreeNode segment = ApplicationManager.Instance.GetDataController().GetSegments(this, Guid.Empty).First();
			return ApplicationManager.Instance.GetEventStartupManager().GetStateReader(segment.Guid).GetHWEventParser();
		}

        /// <summary>
        /// Resetting pageIndex makes the next history load start again from the newest page.
        /// </summary>
        protected virtual void ClearEvents()
        {
            eventDataTable.Clear();
            cellsColor.Clear();
	        pageIndex = 1;
        }

		/// <summary>
		/// Switches paging to this device and reloads the table from page 1 in the same way as the
		/// reload button; any exception is swallowed, so a failed load leaves whatever rows were
		/// added before it.
		/// </summary>
		public void LoadEventsByGuid(Guid guid)
		{
			loadLocalBuffer = true;
			deviceGuid = guid;
			pageIndex = 1;

			try
			{
				var eventLoader = ApplicationManager.Instance.GetEventsLoader();
				if (eventLoader == null)
					return;
                ClearEvents();
				pageIndex = 1;
				int count = 0;
				IList<CustomEventDescriptor> events;
				do
				{
					events = eventLoader.GetEvents(guid, eventPacketSize, pageIndex++);
					for (int i = events.Count - 1; i >= 0; i--)
					{
                        if (AddRow(events[i])) 
                        {
                            count++;
                        }
					}
				} while (events.Count() == eventPacketSize && count < eventPacketSize);
				ScrollToLastRow();
			}
			catch (Exception)
			{
			}
		}

        /// <summary>
        /// Reads the next older pages and inserts each page at the top, resetting the position to 0
        /// for every page, so a later page ends up above an earlier one. It stops on an empty page,
        /// and when loadLocalBuffer is set without a device Guid.
        /// </summary>
        private void LoadEvents()
        {
            loadingHistory = true;
            try
            {
                var eventLoader = ApplicationManager.Instance.GetEventsLoader();
                if (eventLoader == null)
                {
                    return;
                }
                int count = 0;
                int index;
                IList<CustomEventDescriptor> events;
                do
                {
                    if (loadLocalBuffer)
                    {
                        if (deviceGuid == Guid.Empty)
                        {
                            return;
                        }
                        events = eventLoader.GetEvents(deviceGuid, eventPacketSize, pageIndex++);
                    } else 
                    {
                        events = eventLoader.GetEvents(eventPacketSize, pageIndex++);
                    }
                    if (!events.Any())
                    {
                        return;
                    }

                    // Captured before each page is inserted, so after the loop it holds the top
                    // row as it was before the last page was added.
                    index = dataGridViewEvents.FirstDisplayedScrollingRowIndex;

                    int j = 0;
                    for (int i = events.Count -1; i >= 0; i--)
                    {
                        if (InsertRow(events[i], j++))
                        {
                            count++;
                        }
                    }
                } while (events.Count() == eventPacketSize && count < eventPacketSize);
				
                // Keeps the same rows in view: with the old top index 3 and a last page of 30
                // events, scrolling moves to 33. Only the last page is counted, and this is done
                // only while a row is selected.
                if (dataGridViewEvents.SelectedRows.Count > 0)
                {
                    dataGridViewEvents.FirstDisplayedScrollingRowIndex = events.Count + index;
                }
            }
            finally
            {
                loadingHistory = false;
            }
        }

		/// <summary>
		/// Loads older events when the view nears the top: the client build only, the first shown
		/// row no further than maxElementsCountInGrid, more rows than that limit, and no load
		/// already running. For example, with a limit of 10, a first shown row of 4 and 50 rows, a
		/// load starts.
		/// </summary>
		void OnEventsGridSelectionChanged(object sender, EventArgs e)
		{
            if (ApplicationManager.Instance.ApplicationType == ApplicationType.StandaloneVersion)
            {
                return;
            }
            if (dataGridViewEvents.FirstDisplayedScrollingRowIndex > maxElementsCountInGrid)
            {
                return;
            }
            if (dataGridViewEvents.Rows.Count <= maxElementsCountInGrid)
            {
                return;
            }
            if (loadingHistory)
            {
                return;
            }

            LoadEvents();
		}

        /// <summary>
        /// GetLastRow gives -1 for an empty grid; an index of 0 is skipped as well, so a grid with
        /// a single row is not scrolled.
        /// </summary>
        public void ScrollToLastRow() {
            var lastRow = dataGridViewEvents.Rows.GetLastRow(DataGridViewElementStates.None);
            if (lastRow <= 0) {
                return;
            }

            // The handler is detached while the last row is selected, so that scrolling to the
            // bottom cannot start a history load; finally reattaches it even if the scroll throws.
            dataGridViewEvents.SelectionChanged -= OnEventsGridSelectionChanged;
            try
            {
                dataGridViewEvents.FirstDisplayedScrollingRowIndex = lastRow;
                dataGridViewEvents.Rows[lastRow].Selected = true;
            }
            finally
            {
                dataGridViewEvents.SelectionChanged += OnEventsGridSelectionChanged;
            }
        }

        public void BeforeProcess()
        {
        }

        public void AfterProcess()
        {
        }

        public void ObsoleteEvents(IEnumerable<CustomEventDescriptor> hwEvents)
        {
        }

	    /// <summary>
	    /// Empty here; OnTimerTick calls it once for each queued descriptor, so an override decides
	    /// what a live event does.
	    /// </summary>
	    public virtual void NewEvent(CustomEventDescriptor desc)
	    {
        }

        public void NewEvents(IEnumerable<CustomEventDescriptor> events)
        {
        }

	    /// <summary>
	    /// Runs on the UI thread, and the queue lock is held for the whole drain, so NewEventsAsync
	    /// blocks until it ends. An exception from one event is logged and the loop goes on with
	    /// the next; it ends when the queue is empty.
	    /// </summary>
	    private void OnTimerTick(object sender, EventArgs e)
	    {
            CustomEventDescriptor desc = null;
            Exception lastException = null;

            var lockObj = eventsStorage;
            Monitor.Enter(lockObj);
            try
            {
                if (eventsStorage.Count == 0)
                {
                    return;
                }

                do
                {
                    var packageDesc = eventsStorage.Dequeue();
                    desc = packageDesc;
                    try
                    {
                        NewEvent(desc);
                    }
                    catch (Exception exc)
                    {
                        lastException = exc;
                        ApplicationManager.Instance.GetLogger().Error(String.Format("Ошибка во время вывода событий в {0}", GetType().Name), lastException);
                    }

                } while (eventsStorage.Count > 0);

            }
            finally
            {
                Monitor.Exit(lockObj);
            }
        }

        /// <summary>
        /// Called by the manager's GotEvent and may run on another thread; it only queues
        /// SegmentEvent and InternalEvent descriptors, under the same lock the timer uses.
        /// </summary>
        public void NewEventsAsync(IEnumerable<CustomEventDescriptor> events)
        {
            CustomEventDescriptor desc;
            var lockObj = eventsStorage;
            Monitor.Enter(lockObj);
            try
            {
                foreach (var packageDesc in events)
                {
                    desc = packageDesc;
                    if (desc is SegmentEvent || desc is InternalEvent)
                    {
                        eventsStorage.Enqueue(desc);
                    }
                }
            }
            finally
            {
                Monitor.Exit(lockObj);
            }
        }

        public void InitialState(Guid segmentGuid, byte[][] states, InitialStateEventType type)
        {
        }

        public void InitialBreakState(Guid segmentGuid, byte[][] states, InitialStateEventType type) 
        {
        }

        public void InitialStateAsync(Guid segmentGuid, byte[][] states, InitialStateEventType type) {
        }

        public void InitialBreakStateAsync(Guid segmentGuid, byte[][] states, InitialStateEventType type) {            
        }

	    public void BeforeInitStateEvent()
	    {
	    }

	    public void AfterInitStateEvent()
	    {
	    }

		/// <summary>
		/// Explicit interface member that forwards to the virtual ClearEvents, so an override runs
		/// for interface callers too.
		/// </summary>
		void IHWEventSweeperInterface.ClearEvents()
		{
			ClearEvents();
		}

	    /// <summary>
	    /// The panel itself is returned as the control that event work is synchronized to.
	    /// </summary>
	    public Control SynchronizeObject()
	    {
		    return this;
	    }

	    public void StopListenEvents(Guid segmentGuid)
	    {
	    }

	    /// <summary>
	    /// A null manager throws before anything is stored. Each call adds one more GotEvent
	    /// subscription, so registering the same manager twice queues every event twice.
	    /// </summary>
	    public void RegisterInHWEventManager(IBaseHWEventManager hWEventManager)
	    {
			if (hWEventManager == null)
			{
				throw new ArgumentNullException("hWEventManager - это обязательный аргумент при вызове RegisterInHWEventManager.");
			}
            this.hwEventManager = hWEventManager; 
			hWEventManager.GotEvent += NewEventsAsync;
	    }

        /// <summary>
        /// Creates the grid, both toolbars, the buttons and the three actions, and wires the grid's
        /// paint and binding events, the button clicks and the action handlers. The sound and
        /// colour buttons take their text and image from action1 to action3. Control names and
        /// texts come from StringLookup.
        /// </summary>
        private void InitializeComponent()
        {
            DataGridViewCellStyle cellStyle = new DataGridViewCellStyle();
            dataGridViewEvents = new DataGridView();
            showSoundConfig = new ToolStrip();
            btnSound = new ToolStripButton();
            btnColor = new ToolStripButton();
            btnColorFilter = new ToolStripButton();
            filtrationOutToolStripButton = new ToolStripButton();
            eventsFromFileToolStripButton = new ToolStripButton();
            tbxIds = new ToolStripTextBox();
            healthStatusPanel = new ToolStrip();
            toolStripButton1 = new ToolStripButton();
            tsAutoscroll = new ToolStripButton();
            toolStripButton2 = new ToolStripButton();
            toolStripSeparator6 = new ToolStripSeparator();
            toolStripButton4 = new ToolStripButton();
            toolStripSeparator5 = new ToolStripSeparator();
            toolStripProgressBar1 = new ToolStripProgressBar();
            itemCount = new ToolStripLabel();
            lblFilterStatus = new ToolStripLabel();
            toolStripSeparator3 = new ToolStripSeparator();
            lblFilterIndicator = new ToolStripLabel();
            btnBlink = new ToolStripButton();
            actionList = new ActionList();
            action1 = new Action();
            action2 = new Action();
            action3 = new Action();
            toolStripContainer.ContentPanel.SuspendLayout();
            toolStripContainer.SuspendLayout();
            ((ISupportInitialize)dataGridViewEvents).BeginInit();
            showSoundConfig.SuspendLayout();
            healthStatusPanel.SuspendLayout();
            ((ISupportInitialize)actionList).BeginInit();
            SuspendLayout();
            // 
            // toolStripContainer
            // 
            toolStripContainer.ContentPanel.Controls.Add(dataGridViewEvents);
            toolStripContainer.ContentPanel.Size = new Size(658, 187);
            toolStripContainer.Size = new Size(658, 212);
            // 
            // dataGridViewEvents
            // 
            dataGridViewEvents.AllowUserToAddRows = false;
            dataGridViewEvents.AllowUserToDeleteRows = false;
            dataGridViewEvents.AllowUserToResizeRows = false;
            dataGridViewEvents.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            dataGridViewEvents.BackgroundColor = SystemColors.Window;
            dataGridViewEvents.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            cellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            cellStyle.BackColor = SystemColors.Window;
            cellStyle.Font = new Font(StringLookup.Get(1286856046), 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            cellStyle.ForeColor = SystemColors.ControlText;
            cellStyle.SelectionBackColor = SystemColors.Window;
            cellStyle.SelectionForeColor = SystemColors.ControlText;
            cellStyle.WrapMode = DataGridViewTriState.False;
            dataGridViewEvents.DefaultCellStyle = cellStyle;
            dataGridViewEvents.Dock = DockStyle.Fill;
            dataGridViewEvents.Location = new Point(0, 0);
            dataGridViewEvents.MultiSelect = false;
            dataGridViewEvents.Name = StringLookup.Get(1286856049);
            dataGridViewEvents.ReadOnly = true;
            dataGridViewEvents.RowHeadersVisible = false;
            dataGridViewEvents.ScrollBars = ScrollBars.Vertical;
            dataGridViewEvents.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dataGridViewEvents.Size = new Size(658, 187);
            dataGridViewEvents.TabIndex = 3;
            dataGridViewEvents.RowPostPaint += dataGridViewEvents_RowPostPaint;
            dataGridViewEvents.DataBindingComplete += BindingCompleteEventHandler;
            // 
            // showSoundConfig
            // 
            showSoundConfig.Dock = DockStyle.None;
            showSoundConfig.Items.AddRange(new ToolStripItem[] {
                btnSound,
                btnColor,
                btnColorFilter});
            showSoundConfig.Location = new Point(3, 0);
            showSoundConfig.Name = StringLookup.Get(1286856026);
            showSoundConfig.Size = new Size(89, 25);
            showSoundConfig.TabIndex = 6;
            showSoundConfig.Text = StringLookup.Get(1286856026);
            showSoundConfig.Visible = false;
            // 
            // btnSound
            // 
            actionList.SetAction(btnSound, action1);
            btnSound.DisplayStyle = ToolStripItemDisplayStyle.Image;
            btnSound.Image = ImageResources.SoundOn;
            btnSound.ImageTransparentColor = Color.Magenta;
            btnSound.Name = StringLookup.Get(1286855851);
            btnSound.Size = new Size(23, 22);
            // 
            // btnColor
            // 
            actionList.SetAction(btnColor, action2);
            btnColor.DisplayStyle = ToolStripItemDisplayStyle.Image;
            btnColor.Image = ImageResources.ColorOn;
            btnColor.ImageTransparentColor = Color.Magenta;
            btnColor.Name = StringLookup.Get(1286855822);
            btnColor.Size = new Size(23, 22);
            btnColor.Text = StringLookup.Get(1286855825);
            // 
            // btnColorFilter
            // 
            actionList.SetAction(btnColorFilter, action3);
            btnColorFilter.DisplayStyle = ToolStripItemDisplayStyle.Image;
            btnColorFilter.Image = ImageResources.ColorOn;
            btnColorFilter.ImageTransparentColor = Color.Magenta;
            btnColorFilter.Name = StringLookup.Get(1286855928);
            btnColorFilter.Size = new Size(23, 22);
            btnColorFilter.Text = StringLookup.Get(1286855900);
            // 
            // filtrationOutToolStripButton
            // 
            filtrationOutToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            filtrationOutToolStripButton.Image = ImageResources.EventsReadAll;
            filtrationOutToolStripButton.ImageTransparentColor = Color.Magenta;
            filtrationOutToolStripButton.Name = StringLookup.Get(1286855721);
            filtrationOutToolStripButton.Size = new Size(23, 22);
            filtrationOutToolStripButton.Text = StringLookup.Get(1286855689);
            filtrationOutToolStripButton.Click += toolStripButton2_Click;
            // 
            // eventsFromFileToolStripButton
            // 
            eventsFromFileToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            eventsFromFileToolStripButton.Image = ImageResources.EventsFromFile;
            eventsFromFileToolStripButton.ImageTransparentColor = Color.Magenta;
            eventsFromFileToolStripButton.Name = StringLookup.Get(1286855798);
            eventsFromFileToolStripButton.Size = new Size(23, 22);
            eventsFromFileToolStripButton.Text = StringLookup.Get(1286855762);
            eventsFromFileToolStripButton.Visible = false;
            eventsFromFileToolStripButton.Click += toolStripButton3_Click;
            // 
            // tbxIds
            // 
            filtrationOutToolStripButton.Name = StringLookup.Get(1286856597);
            tbxIds.Size = new Size(60, 22);
            tbxIds.Text = StringLookup.Get(1286856695);
            // 
            // healthStatusPanel
            // 
            healthStatusPanel.Dock = DockStyle.None;
            healthStatusPanel.Items.AddRange(new ToolStripItem[] {
                toolStripButton1,
                tsAutoscroll,
                toolStripButton2,
                toolStripSeparator6,
                toolStripButton4,
                toolStripSeparator5,
                toolStripProgressBar1,
                itemCount,
                lblFilterStatus,
                toolStripSeparator3,
                lblFilterIndicator,
                filtrationOutToolStripButton,
                tbxIds,
                eventsFromFileToolStripButton});
            healthStatusPanel.Location = new Point(92, 0);
            healthStatusPanel.Name = StringLookup.Get(1286856649);
            healthStatusPanel.Size = new Size(93, 25);
            healthStatusPanel.TabIndex = 5;
            healthStatusPanel.Text = StringLookup.Get(1286856649);
            // 
            // toolStripButton1
            // 
            toolStripButton1.DisplayStyle = ToolStripItemDisplayStyle.Image;
            toolStripButton1.Enabled = true;
            toolStripButton1.Image = ImageResources.EventsReadAll;
            toolStripButton1.ImageTransparentColor = Color.Magenta;
            toolStripButton1.Name = StringLookup.Get(1286856666);
            toolStripButton1.Size = new Size(23, 22);
            toolStripButton1.Text = StringLookup.Get(1286856481);
            toolStripButton1.ToolTipText = StringLookup.Get(1286856481);
            // 
            // tsAutoscroll
            // 
            tsAutoscroll.DisplayStyle = ToolStripItemDisplayStyle.Image;
            tsAutoscroll.Enabled = true;
            tsAutoscroll.CheckOnClick = true;
            tsAutoscroll.Checked = true;
            tsAutoscroll.Image = ImageResources.ScrollList;
            tsAutoscroll.ImageTransparentColor = Color.Magenta;
            tsAutoscroll.Name = StringLookup.Get(1286856466);
            tsAutoscroll.Size = new Size(23, 22);
            tsAutoscroll.Text = StringLookup.Get(1286856573);
            tsAutoscroll.ToolTipText = StringLookup.Get(1286856573);
            tsAutoscroll.CheckedChanged += tsAutoscroll_CheckedChanged;
            // 
            // toolStripButton2
            // 
            toolStripButton2.DisplayStyle = ToolStripItemDisplayStyle.Image;
            toolStripButton2.Image = ImageResources.EventsClear;
            toolStripButton2.ImageTransparentColor = Color.Magenta;
            toolStripButton2.Name = StringLookup.Get(1286856356);
            toolStripButton2.Size = new Size(23, 22);
            toolStripButton2.Text = StringLookup.Get(1286856371);
            // 
            // toolStripSeparator6
            // 
            toolStripSeparator6.Name = StringLookup.Get(1286856424);
            toolStripSeparator6.Size = new Size(6, 25);
            // 
            // toolStripButton4
            // 
            toolStripButton4.DisplayStyle = ToolStripItemDisplayStyle.Image;
            toolStripButton4.Enabled = false;
            toolStripButton4.Image = ImageResources.Export;
            toolStripButton4.ImageTransparentColor = Color.Magenta;
            toolStripButton4.Name = StringLookup.Get(1286856434);
            toolStripButton4.Size = new Size(23, 22);
            toolStripButton4.Text = StringLookup.Get(1286856434);
            toolStripButton4.ToolTipText = StringLookup.Get(1286856409);
            toolStripButton4.Click += toolStripButton1_Click;
            // 
            // toolStripSeparator5
            // 
            toolStripSeparator5.Name = StringLookup.Get(1286856244);
            toolStripSeparator5.Size = new Size(6, 25);
            toolStripSeparator5.Visible = false;
            // 
            // toolStripProgressBar1
            // 
            toolStripProgressBar1.Name = StringLookup.Get(1286856222);
            toolStripProgressBar1.Size = new Size(200, 22);
            toolStripProgressBar1.Visible = false;
            // 
            // itemCount
            // 
            itemCount.Name = StringLookup.Get(1286856290);
            itemCount.Size = new Size(186, 15);
            itemCount.Text = StringLookup.Get(1286856306);
            itemCount.Visible = false;
            // 
            // lblFilterStatus
            // 
            lblFilterStatus.Name = StringLookup.Get(1286853043);
            lblFilterStatus.Size = new Size(0, 22);
            // 
            // toolStripSeparator3
            // 
            toolStripSeparator3.Name = StringLookup.Get(1286853019);
            toolStripSeparator3.Size = new Size(6, 25);
            toolStripSeparator3.Visible = false;
            // 
            // lblFilterIndicator
            // 
            lblFilterIndicator.IsLink = true;
            lblFilterIndicator.LinkBehavior = LinkBehavior.HoverUnderline;
            lblFilterIndicator.Name = StringLookup.Get(1286853117);
            lblFilterIndicator.Size = new Size(78, 15);
            lblFilterIndicator.Text = StringLookup.Get(1286853064);
            lblFilterIndicator.Visible = false;
            lblFilterIndicator.Click += ClearColumnFilters;
            // 
            // btnBlink
            // 
            btnBlink.Name = StringLookup.Get(1286852911);
            btnBlink.Size = new Size(23, 23);
            // 
            // actionList
            // 
            actionList.Actions.Add(action1);
            actionList.Actions.Add(action2);
            actionList.Actions.Add(action3);
            actionList.ContainerControl = this;
            // 
            // action1
            // 
            action1.Image = ImageResources.SoundOn;
            action1.Execute += CommonSoundAction_Execute;
            // 
            // action2
            // 
            action2.Image = ImageResources.ColorOn;
            action2.Text = StringLookup.Get(1286855825);
            action2.ToolTipText = StringLookup.Get(1286855825);
            action2.Visible = false;
            action2.Execute += CommonColorAction_Execute;
            // 
            // action3
            // 
            action3.Image = ImageResources.ColorOn;
            action3.Text = StringLookup.Get(1286855900);
            action3.ToolTipText = StringLookup.Get(1286855900);
            action3.Execute += LegendAction_Execute;
            // 
            // EventPanel
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Font = new Font(StringLookup.Get(1286856046), 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            Name = "EventPanel";
            Size = new Size(658, 212);
            toolStripContainer.ContentPanel.ResumeLayout(false);
            toolStripContainer.ResumeLayout(false);
            toolStripContainer.PerformLayout();
            ((ISupportInitialize)dataGridViewEvents).EndInit();
            showSoundConfig.ResumeLayout(false);
            showSoundConfig.PerformLayout();
            healthStatusPanel.ResumeLayout(false);
            healthStatusPanel.PerformLayout();
            ((ISupportInitialize)actionList).EndInit();
            ResumeLayout(false);
        }
    }
}
