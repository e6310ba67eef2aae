/*
 * A WinForms event grid that turns incoming segment events into data-table rows, colours them,
 * optionally plays a sound for live monitoring events, and keeps the scroll position and selection
 * in step with new rows. Live events are appended at the bottom, while journal events read back
 * during a "read all" run are inserted at the top and counted toward the total that the startup
 * manager reported. That count drives both the progress bar and the automatic stop. Several
 * members share state across handlers: _readingAll, _eventCount and _readedEventCount tie the
 * toolbar toggle to AddRow and SegmentEventToRow. In the viewer application, a context menu and
 * mouse handlers let the user open a row's partition or its parameters by its PARTITION_GUID.
 */
using System;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Telvanor.Configuration;
using Telvanor.GUI.Common.Forms;
using Telvanor.GUI.Common.Forms.FormManager;
using Telvanor.GUI.Common.Properties;
using Telvanor.GUI.Management.MenuBuilders.Actions;
using Core.Common;
using Core.Events;
using Core.Logger;
using System.ComponentModel;
using DataManager.Events;
using Engine;
using Engine.Managment;
using Engine.Media;
using Localization;

namespace Telvanor.GUI.Management.Controls.EventPanel
{
    public partial class MainEventPanel : EventPanel
    {
        #region Variables

        /// <summary>
        /// Holds the ID of the last SegmentEvent passed to NewEvent, not a running count.
        /// </summary>
        private int _loadedEventCount;
        private readonly WaveAudioPlayer _waveAudioPlayer = new WaveAudioPlayer();

        /// <summary>
        /// True between starting and stopping a "read all" run; ClearEvents and NewEvent read it to
        /// decide whether to reset or advance the progress bar.
        /// </summary>
        private bool _readingAll;
        private int _eventCount;
        /// <summary>
        /// Journal events seen in the current "read all" run; compared against _eventCount to end
        /// the run.
        /// </summary>
        private int _readedEventCount;
        /// <summary>
        /// Grid row index to restore in LoadFirstDisplayedIndex; set by SaveFirstDisplayedIndex or
        /// when AddRow scrolls to a new bottom row.
        /// </summary>
        private int _firstIndex;

        private ContextMenuStrip _contextMenuStrip;

        #endregion

        #region Constructors

        public MainEventPanel()
        {
            InitializeComponent();
            toolStripButton1.Click += readAll_onChange;
            toolStripButton2.Click += clearEvents_onChange;

            // Grid click handlers and the context menu exist only in the viewer application; other
            // application types get a plain grid.
            if (ApplicationManager.Instance.ApplicationType == ApplicationType.BtiViewer)
            {
                dataGridViewEvents.CellDoubleClick += dataGridViewEvents_CellDoubleClick;
                dataGridViewEvents.CellMouseClick += dataGridViewEvents_CellMouseClick;
                dataGridViewEvents.MouseDown += dataGridViewEvents_MouseDown;
                // The parameterless overload builds and attaches the context menu; it is not the
                // mouse handler subscribed just above.
                dataGridViewEvents_MouseDown();
            }

            FormManager.Instance.ChangeLayout += OnChangeLayout;

            // Called once directly so that needChangePosition has its value before any event
            // arrives, not only after the first layout change.
            OnChangeLayout(this, null);

            RegisterInHWEventManager(ApplicationManager.Instance.GetHardwareEventManager());
        }

        /// <summary>
        /// Replaces the grid's context menu with a new one; outside the viewer the menu stays
        /// empty.
        /// </summary>
        private void dataGridViewEvents_MouseDown()
        {
            _contextMenuStrip = new ContextMenuStrip();

            if (ApplicationManager.Instance.ApplicationType == ApplicationType.BtiViewer)
            {
                var miToOpeInTree = _contextMenuStrip.Items.Add(LocString.KeyToString(propOpenInTree), ImageResources.FileDwg);
                miToOpeInTree.Click += miToOpeInTree_Click;
                // The bold item is the one the double-click also performs, since both resolve the
                // row's partition GUID and open it in the tree.
                miToOpeInTree.Font = new Font(miToOpeInTree.Font, FontStyle.Bold);
                var miToViewParameters = _contextMenuStrip.Items.Add(LocString.KeyToString(propViewParameters));
                miToViewParameters.Click += miToViewParameters_Click;
            }

            dataGridViewEvents.ContextMenuStrip = _contextMenuStrip;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Ends a "read all" run: stops the reader, restores the start icon and tooltip, and hides
        /// the progress controls. Clearing _readingAll last means later NewEvent calls no longer
        /// advance the bar.
        /// </summary>
        private void StopReadingAll()
        {
            ApplicationManager.Instance.GetEventStartupManager().ReadAllEventsStop();
            toolStripButton1.Image = Resources.EventsReadAll;
            toolStripButton1.ToolTipText = LocString.KeyToString(propReadAllEvents);
            toolStripProgressBar1.Visible = false;
            itemCount.Visible = false;
            BindingCompleteEventHandler(this, null); // the toolbar fits the shown items again
            _readingAll = false;
        }

        /// <summary>
        /// Returns null to drop an event, otherwise the cell values in column order; the
        /// second-to-last slot is left null for AddRow to fill with the row colour, and the last
        /// holds the partition GUID.
        /// </summary>
        protected override object[] SegmentEventToRow(SegmentEvent newEvent)
        {
            // Incorrect events or events of type 255 enter here; only type 255 is dropped, so an
            // incorrect event of another type still becomes a row.
            if (!(newEvent.IsCorrect && newEvent.GetEventType() != 255))
            {
                if (newEvent.EventMode == EventMode.Journal)
                {
                    // A journal event still counts toward the "read all" total even when it is
                    // dropped, so a run can reach its end on skipped events.
                    _readedEventCount++;
                    if (_readedEventCount >= _eventCount - 1)
                    {
                        StopReadingAll();
                    }
                }

                if (newEvent.GetEventType() == 255)
                {
                    return null;
                }
            }
            var s = String.IsNullOrEmpty(newEvent.EventDescriptionKey) ? String.Empty : LocString.KeyToString(newEvent.EventDescriptionKey);
            // In multi-segment mode the row carries an extra segment description column, giving 9
            // values instead of 8; the colour slot stays second to last either way.
            if (multiSegment)
            {
                return new object[]
					{
						newEvent.GetID(),
						newEvent.GetEventTime(),
						s,
						newEvent.SegmentDescription,
						newEvent.GetPartitionDescription(),
						newEvent.DeviceDescription,
						newEvent.PathDescription,
						null,
						newEvent.PartitionGuid,
					};
            }
            return new object[]
					{
						newEvent.GetID(),
						newEvent.GetEventTime(),
						s,
                        newEvent.GetPartitionDescription(),
						newEvent.DeviceDescription,
						newEvent.PathDescription,
						null,
						newEvent.PartitionGuid,
                    };
        }

        /// <summary>
        /// Converts an event to a row and places it in the grid: journal rows go to the top,
        /// everything else to the bottom. It returns false only when the event produces no row; any
        /// exception is logged and the method still returns true.
        /// </summary>
        protected override bool AddRow(CustomEventDescriptor desc)
        {
            Logger logger = ApplicationManager.Instance.GetLogger();
            SegmentEvent eventDesc;
            try
            {
                eventDesc = desc as SegmentEvent;

                if (eventDesc != null)
                {
                    logger.Debug(String.Format(StringTable.propEventsReceivedFromKsu, eventDesc.GetSegment(), eventDesc.GetEventType(),
                                               eventDesc.GetEventTime(), eventDesc.GetHex(), eventDesc.GetID()));
                }

                var row = EventToRow(desc);
                if (row == null)
                {
                    return false;
                }
                if (eventDesc != null)
                {
                    logger.Debug(String.Format(StringTable.propEventsImportedFromDb, eventDesc.GetSegment(), eventDesc.GetEventType(),
                                               eventDesc.GetEventTime(), eventDesc.GetHex(), eventDesc.GetID()));
                }

                // Stays 0 for journal rows, which are inserted at index 0, so the selection step
                // below selects the new top row.
                var newPosition = 0;
                var addColor = Color.White;

                // With colouring off every row is white; with it on the colour depends on the
                // event type and whether the event is a restoration.
                if (Telvanor.Configuration.Configuration.Instance.GetBoolParameter(propColouredEvents, false))
                {
                    addColor = EventPresentation.GetColorByEvent(desc.GetEventType(), desc.IsEventRestored());
                }

                var eDesc = desc as SegmentEvent;
                if (eDesc != null && eDesc.EventMode == EventMode.Journal)
                {
                    var dataRowView = eventDataTable.NewRow();
                    // Fills the colour only when the row builder left that slot empty, so a colour
                    // already in the row wins.
                    if (row[row.Length - 2] == null)
                        row[row.Length - 2] = addColor;
                    dataRowView.ItemArray = row;
                    eventDataTable.Rows.InsertAt(dataRowView, 0);

                    // When the user has scrolled down, inserting at the top would push the visible
                    // rows down by one; moving the first displayed row by one keeps the same rows
                    // in view. Scrolling errors are ignored.
                    if (dataGridViewEvents.VerticalScrollingOffset > 0)
                    {
                        try
                        {
                            if (needChangePosition)
                                dataGridViewEvents.FirstDisplayedScrollingRowIndex = dataGridViewEvents.FirstDisplayedScrollingRowIndex + 1;
                        }
                        catch (Exception) { }
                    }

                }
                else
                {
                    // Caps the table near 32768 rows by dropping the oldest, the top row, before
                    // appending. The check uses the grid's row count before the add.
                    if (dataGridViewEvents.Rows.Count >= 32768)
                    {
                        eventDataTable.Rows.RemoveAt(0);
                    }

                    var dataRowView = eventDataTable.NewRow();
                    int index2B = (row.Length - 2);
                    if (row[index2B] == null)
                        row[index2B] = addColor;
                    dataRowView.ItemArray = row;

                    eventDataTable.Rows.Add(dataRowView);
                    // Index of the appended row, for example 10 when the grid now has 11 rows; it
                    // becomes the scroll target and the selected row.
                    newPosition = dataGridViewEvents.Rows.Count - 1;
                    try
                    {
                        if (needChangePosition)
                        {
                            // Remembered so LoadFirstDisplayedIndex can return to the newest row
                            // later.
                            _firstIndex = newPosition;
                            dataGridViewEvents.FirstDisplayedCell = dataGridViewEvents[0, newPosition];
                        }
                    }
                    catch (Exception) { }
                }

                if (dataGridViewEvents.Rows.Count > 0)
                    dataGridViewEvents.Rows[newPosition].Selected = true;

                if (eDesc != null && eDesc.EventMode == EventMode.Journal)
                {
                    // Example: with _eventCount 100 the run stops once 99 journal rows have been
                    // counted, because the test is against _eventCount - 1.
                    _readedEventCount++;
                    if (_readedEventCount >= _eventCount - 1)
                    {
                        StopReadingAll();
                    }
                }

                // Enabled after any row is added; ClearEvents disables it again.
                toolStripButton4.Enabled = true;
                if (eventDesc != null)
                {
                    logger.Debug(String.Format(StringTable.propEventsImportedToGrid, eventDesc.GetSegment(), eventDesc.GetEventType(),
                                               eventDesc.GetEventTime(), eventDesc.GetHex(), eventDesc.GetID()));
                }

                var playSound = Telvanor.Configuration.Configuration.Instance.GetBoolParameter(propPlaySoundWhenEvent, false);
                // Sound plays only for live monitoring events, so a "read all" run over the
                // journal stays silent even when sound is enabled.
                if (playSound && eDesc != null && eDesc.EventMode == EventMode.Monitoring)
                {
                    string sound = EventPresentation.GetSoundByEvent(desc.GetEventType(), desc.IsEventRestored());
                    if (!String.IsNullOrEmpty(sound))
                        _waveAudioPlayer.Play(sound);
                }

                if (eventDesc != null)
                {
                    logger.Debug(String.Format(StringTable.propEventsAddedToBuffer, eventDesc.GetSegment(), eventDesc.GetEventType(),
                                               eventDesc.GetEventTime(), eventDesc.GetHex(), eventDesc.GetID()));
                }
            }
            catch (Exception ex)
            {
                ApplicationManager.Instance.GetLogger().Error(ex.Message, ex);
            }
            return true;
        }

        /// <summary>
        /// Entry point for each incoming event: records its ID, adds it, and advances the "read
        /// all" progress display.
        /// </summary>
        public override void NewEvent(CustomEventDescriptor desc)
        {
            var eventDesc = desc as SegmentEvent;
            if (eventDesc != null)
            {
                _loadedEventCount = eventDesc.GetID();
            }

            AddRow(desc);

            // The Value < Maximum test keeps the bar from being pushed past its maximum when more
            // events arrive than the startup manager reported.
            if (_readingAll && toolStripProgressBar1.Value < toolStripProgressBar1.Maximum)
            {
                toolStripProgressBar1.Value += 1;
                // Percentage with two decimals; for example Value 25 of Maximum 200 gives 12.50,
                // shown with the counts 25 and 200.
                var itemPercent = Math.Round((decimal) toolStripProgressBar1.Value*100/toolStripProgressBar1.Maximum, 2);
                itemCount.Text = String.Format(LocString.KeyToString(propReading),
                                               itemPercent,
                                               toolStripProgressBar1.Value,
                                               toolStripProgressBar1.Maximum);
            }
        }

        /// <summary>
        /// Empties the grid through the base class and resets the idle progress display; during a
        /// "read all" run the progress settings are left alone.
        /// </summary>
        protected override void ClearEvents()
        {
            base.ClearEvents();
            toolStripButton4.Enabled = false;
            if (!_readingAll)
            {
                toolStripProgressBar1.Value = 0;
                // Maximum is set to 1 rather than 0, so the reset bar keeps a valid range.
                toolStripProgressBar1.Maximum = 1;
                itemCount.Text = String.Format(LocString.KeyToString(propWaitEvents));
            }
            // Forces a collection after the table is emptied, since it may have held tens of
            // thousands of rows.
            GC.Collect();
        }

        /// <summary>
        /// New data clears the grid only in the control application; other application types keep
        /// their rows.
        /// </summary>
        protected override void DataNew(object sender, DataEvent e)
        {
            base.DataNew(this, e);
            if (ApplicationManager.Instance.ApplicationType != ApplicationType.Control)
                return;
            ClearEvents();
        }

        /// <summary>
        /// Rows auto-scroll into view only when the base setting allows it and the current layout
        /// is Display or All; AddRow reads needChangePosition.
        /// </summary>
        private void OnChangeLayout(object sender, EventArgs eargs)
        {
            needChangePosition = GetNeedChangePosition() && (FormManager.Instance.CurrentLayout == FormLayout.Display || FormManager.Instance.CurrentLayout == FormLayout.All);
        }

        /// <summary>
        /// Stores the first visible row only when the grid is scrolled, so an unscrolled grid keeps
        /// the earlier saved index.
        /// </summary>
        internal void SaveFirstDisplayedIndex()
        {
            if (dataGridViewEvents.VerticalScrollingOffset > 0)
            {
                _firstIndex = dataGridViewEvents.FirstDisplayedScrollingRowIndex;
            }
        }

        /// <summary>
        /// Restores the saved first row; an index that no longer exists after rows were removed
        /// throws, and that is ignored.
        /// </summary>
        internal void LoadFirstDisplayedIndex()
        {
            try
            {
                if (dataGridViewEvents.Rows.Count == 0)
                    return;

                dataGridViewEvents.FirstDisplayedScrollingRowIndex = _firstIndex;
            }
            catch (Exception) { }
        }
        
        #endregion

        #region Local event handlers

        /// <summary>
        /// Toolbar toggle: starts a "read all" run when none is active, otherwise stops it. It does
        /// nothing without a startup manager and shows an error when the reader is not started.
        /// </summary>
        private void readAll_onChange(object sender, EventArgs e)
        {
            if (ApplicationManager.Instance.GetEventStartupManager() == null)
                return;
            if (!ApplicationManager.Instance.GetEventStartupManager().IsStarted())
            {
                MessageBox.Show(LocString.KeyToString(propKsuIsNotConnected), LocString.KeyToString(propError),
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            if (!_readingAll)
            {
                toolStripButton1.Image = Resources.EventsReadAllStop;
                toolStripButton1.ToolTipText = LocString.KeyToString(propReadAllEventsStop);
                // Cleared before _readingAll becomes true, so ClearEvents also resets the progress
                // bar for the new run.
                ClearEvents();
                // The count returned here sets the progress maximum and the stop threshold used in
                // AddRow and SegmentEventToRow.
                _eventCount = ApplicationManager.Instance.GetEventStartupManager().ReadAllEventsStart();
                toolStripProgressBar1.Visible = true;
                itemCount.Visible = true;
                BindingCompleteEventHandler(this, null); // the toolbar fits the shown items again
                toolStripProgressBar1.Minimum = 0;
                toolStripProgressBar1.Maximum = _eventCount;
                _readingAll = true;
                _readedEventCount = 0;
            }
            else
            {
                StopReadingAll();
            }
        }

        private void clearEvents_onChange(object sender, EventArgs e)
        {
            ClearEvents();
        }

        
        /// <summary>
        /// Reads PARTITION_GUID from the data row behind the given grid row. It returns Guid.Empty
        /// for an index out of range, an unbound row, or a missing or empty GUID, and callers treat
        /// Guid.Empty as "nothing to open".
        /// </summary>
        private Guid GetPartitionGuid(int clickedIndex)
        {
            if (clickedIndex < 0)
                return Guid.Empty;
            if (dataGridViewEvents.Rows.Count <= clickedIndex)
                return Guid.Empty;
            DataGridViewRow row = (dataGridViewEvents.Rows[clickedIndex]);

            var data = row.DataBoundItem as DataRowView;
            if (data == null)
                return Guid.Empty;

            var guid = data.Row["PARTITION_GUID"] as Guid?;
            if (guid == null || guid == Guid.Empty)
                return Guid.Empty;

            return guid.Value;
        }

        private void dataGridViewEvents_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            var guid = GetPartitionGuid(e.RowIndex);
            if (guid == Guid.Empty)
                return;

            // The same call as the bold "open in tree" menu item.
            ItemSelector.Instance.OnViewerSchemasModelClick(this, guid, true);
        }

        private void dataGridViewEvents_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // A right-click selects the clicked row so the context menu acts on it; other buttons
            // are ignored.
            if (e.Button != MouseButtons.Right)
                return;
            if (dataGridViewEvents.Rows.Count < e.RowIndex || e.RowIndex < 0)
                return;

            dataGridViewEvents.Rows[e.RowIndex].Selected = true;
        }

        /// <summary>
        /// HitTest gives row index -1 for headers and empty space, and those clicks leave the
        /// selection alone. Otherwise only the pressed row stays selected before the context menu
        /// opens.
        /// </summary>
        private void dataGridViewEvents_MouseDown(object sender, MouseEventArgs e)
        {
            DataGridView.HitTestInfo hit = dataGridViewEvents.HitTest(e.X, e.Y);
            if (dataGridViewEvents.Rows.Count < hit.RowIndex || hit.RowIndex < 0)
                return;

            dataGridViewEvents.ClearSelection();
            dataGridViewEvents.Rows[hit.RowIndex].Selected = true;
        }

        /// <summary>
        /// Both menu items act on the first selected row, which the mouse handlers set before the
        /// menu appears.
        /// </summary>
        private void miToOpeInTree_Click(object sender, EventArgs e)
        {
            if (dataGridViewEvents.SelectedRows.Count < 1)
                return;

            var guid = GetPartitionGuid(dataGridViewEvents.SelectedRows[0].Index);
            if (guid == Guid.Empty)
                return;

            ItemSelector.Instance.OnViewerSchemasModelClick(this, guid, true);
        }

        private void miToViewParameters_Click(object sender, EventArgs e)
        {
            if (dataGridViewEvents.SelectedRows.Count < 1)
                return;

            var guid = GetPartitionGuid(dataGridViewEvents.SelectedRows[0].Index);
            if (guid == Guid.Empty)
                return;

            // Opens a parameters card for the selected row's partition, passed as a single GUID
            // pair.
            var itemCard = new SnowManagmentItemCard();
            ApplicationManager.Instance.GetProgrammer().Run(itemCard, new PairGuids[] {new PairGuids(guid)}, itemCard.GetParametrs());
        }

        /// <summary>
        /// Builds a multi-line text block with one labelled line per column of the bound row.
        /// Columns that are missing or not strings format as empty values, and an invalid or
        /// unbound row gives an empty string.
        /// </summary>
        private string GetStringRow(int clickedIndex)
        {
            if (clickedIndex < 0)
                return String.Empty;
            if (dataGridViewEvents.Rows.Count <= clickedIndex)
                return String.Empty;
            DataGridViewRow row = (dataGridViewEvents.Rows[clickedIndex]);

            var data = row.DataBoundItem as DataRowView;
            if (data == null)
                return String.Empty;

            var evDesc = data.Row["DESCRIPTION"] as string;
            var evPath = data.Row["PATH"] as string;
            var evDetailedPath = data.Row["DETAILED_PATH"] as string;
            var etType = data.Row["EVENT_TYPE_DESCRIPTION"] as string;

            // The GUID column is read as a nullable Guid and printed only when present; otherwise
            // its line stays empty.
            var segGuid = data.Row["PARTITION_GUID"] as Guid?;
            var segGuidString = String.Empty;
            if (segGuid != null)
                segGuidString = segGuid.ToString();

            var time = data.Row["EVENT_TIME_STRING"] as string;
            var newtime = data.Row["EVENT_REGISTER_TIME_STRING"] as string;
            var dbID = data.Row["EVENT_DATA_ID"] as string;

            StringBuilder str = new StringBuilder();
            str.AppendLine(String.Format("Описание: {0}", evDesc));
            str.AppendLine(String.Format("Описание типа: {0}", etType));
            str.AppendLine(String.Format("Объект: {0}", evPath));
            str.AppendLine(String.Format("Устройство: {0}", evDetailedPath));
            str.AppendLine(String.Format("GUID: {0}", segGuidString));
            str.AppendLine(String.Format("Время: {0}", time));
            str.AppendLine(String.Format("Серверное время: {0}", newtime));
            str.AppendLine(String.Format("ID в БД: {0}", dbID));

            return str.ToString();
        }

        private void copyStringToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (dataGridViewEvents.SelectedRows.Count < 1)
                return;

            string str = GetStringRow(dataGridViewEvents.SelectedRows[0].Index);
            Clipboard.SetText(str);
        }

        /// <summary>
        /// Despite the name, returns the DESCRIPTION column text of the row, or an empty string for
        /// an invalid or unbound row.
        /// </summary>
        private string GetStringGuidRow(int clickedIndex)
        {
            if (clickedIndex < 0)
                return String.Empty;
            if (dataGridViewEvents.Rows.Count <= clickedIndex)
                return String.Empty;
            DataGridViewRow row = (dataGridViewEvents.Rows[clickedIndex]);

            var data = row.DataBoundItem as DataRowView;
            if (data == null)
                return String.Empty;

            return data.Row["DESCRIPTION"] as string;
        }

        /// <summary>
        /// Copies the text from GetStringGuidRow for the first selected row to the clipboard.
        /// </summary>
        private void copyGuidToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (dataGridViewEvents.SelectedRows.Count < 1)
                return;

            string str = GetStringGuidRow(dataGridViewEvents.SelectedRows[0].Index);
            Clipboard.SetText(str);
        }
        #endregion
        #region Component Designer generated code
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Frees the designer's component container before the base control disposes itself.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
        #endregion
    }
}
