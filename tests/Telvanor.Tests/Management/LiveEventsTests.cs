using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using Core.Events;
using Engine;
using Engine.Events;
using System.Windows.Forms;
using Telvanor.GUI.Management.Controls.EventPanel;
using Telvanor.GUI.Management.Forms;
using Xunit;

namespace Telvanor.Tests.Management
{
    public class LiveEventsTests
    {
        /// <summary>
        /// Job 21: the opened configuration's state reader polls the stand-in; a trail alarm raised
        /// on it reaches the hardware event manager parsed, with its partition and text, and the event
        /// panel's row shows them, on screen in its event colour at once with event colours on (USE_COLOR).
        /// The configuration is of the type the Configurator's New gives an МШС.
        /// </summary>
        [Fact]
        public void AnAlarmOnTheDeviceArrivesParsed()
        {
            using (var stand = new Stand())
            using (var form = new MainForm())
            using (var host = new Form())
            {
                var events = new List<SegmentEvent>();
                var hw = (HWEventManager4)ApplicationManager.Instance.GetHardwareEventManager();
                // The handler runs on the event manager's thread, so the list is only touched
                // under its lock.
                hw.GotEvent += e => { lock (events) events.AddRange(e.OfType<SegmentEvent>()); };
                stand.Open(form);
                // The parameter is set before the panel is made, so the panel starts with event
                // colours on.
                Telvanor.Configuration.Configuration.Instance.SetParameter("USE_COLOR", true);
                MainEventPanel panel = JournalTests.ShowPanel(host);
                Assert.True(ApplicationManager.Instance.GetEventStartupManager().IsStarted());

                stand.Device.Type("alarm 1");
                Assert.True(Stand.Until(() => { lock (events) return events.Any(); }));
                SegmentEvent alarm = events.First();
                Assert.True(alarm.IsCorrect);
                Assert.Equal(5, alarm.EventType);
                Assert.Contains("Склад", alarm.PartitionDescription);
                Assert.False(string.IsNullOrEmpty(alarm.EventDescriptionKey));
                DataGridView grid = panel.Controls.Find("dataGridViewEvents", true).OfType<DataGridView>().Single();
                Assert.True(Stand.Until(() => grid.Rows.Count == 1 && "Тревога шлейфа".Equals(grid.Rows[0].Cells[2].FormattedValue) && ((string)grid.Rows[0].Cells[3].FormattedValue).Contains("Склад")));
                // what the screen shows inside the row's first cell, past its text
                Rectangle cell = grid.RectangleToScreen(grid.GetCellDisplayRectangle(0, 0, false));
                // This samples 4 px inside the cell's right edge at half its height, past the
                // text, where only the row's colour shows.
                Assert.True(Stand.Until(() => ScreenPixel(cell.Right - 4, cell.Top + cell.Height / 2) == Color.Red.ToArgb()));
                // the panel docked anew (Вид > Восстановить раскладку) makes its grid's window again: Mono makes its columns again
                typeof(Control).GetMethod("RecreateHandle", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grid, null);
                Assert.Equal(new[] { "Событие", "Раздел" }, new[] { grid.Columns[2].HeaderText, grid.Columns[3].HeaderText });
                Assert.False(grid.Columns["EventGuid"].Visible || grid.Columns["EventColor"].Visible);
                Assert.Equal(1, grid.Rows.Count);
                // Colours are turned back off so that later tests start without them.
                Telvanor.Configuration.Configuration.Instance.SetParameter("USE_COLOR", false);
            }
        }

        private static int ScreenPixel(int x, int y)
        {
            // A 1×1 copy of the screen: the host window must be shown and uncovered for the read
            // to see the grid.
            using (var shot = new Bitmap(1, 1))
            using (Graphics graphics = Graphics.FromImage(shot))
            {
                graphics.CopyFromScreen(x, y, 0, 0, new Size(1, 1));
                return shot.GetPixel(0, 0).ToArgb();
            }
        }
    }
}
