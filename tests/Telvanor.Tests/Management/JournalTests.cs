using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Telvanor.GUI.Management.Controls.EventPanel;
using Telvanor.GUI.Management.Forms;
using Xunit;

namespace Telvanor.Tests.Management
{
    public class JournalTests
    {
        /// <summary>
        /// Job 22: the event panel's clear button empties it; its read-journal button reads the
        /// device's journal, which shows the two events the stand-in keeps, each once (the read wraps
        /// below index 0 at the 15-bit index), and none of its empty records.
        /// </summary>
        [Fact]
        public void TheJournalShowsTheKeptEventsAfterTheClearedPanel()
        {
            using (var stand = new Stand())
            using (var form = new MainForm())
            using (var host = new Form())
            {
                stand.Open(form);
                MainEventPanel panel = ShowPanel(host);
                DataGridView grid = Find<DataGridView>(panel);
                stand.Device.Type("alarm 1");
                stand.Device.Type("alarm 2");
                // Two live events must be in the grid first, so that the clear below has something
                // to empty.
                Assert.True(Stand.Until(() => grid.Rows.Count == 2));

                // Fields are found by name through reflection, so renaming them in EventPanel
                // breaks this test. Button 2 clears the panel and button 1 reads the journal.
                Field<ToolStripButton>(panel, "toolStripButton2").PerformClick();
                Assert.Equal(0, grid.Rows.Count);

                Field<ToolStripButton>(panel, "toolStripButton1").PerformClick();
                var progress = Field<ToolStripProgressBar>(panel, "toolStripProgressBar1");
                // The progress item stops being available when the journal read ends; only then is
                // the row count final.
                Assert.True(Stand.Until(() => !progress.Available));
                // Exactly two rows: each kept event once, and no row for an empty record.
                Assert.Equal(2, grid.Rows.Count);
                Assert.False(string.IsNullOrEmpty(grid.Rows[0].Cells[2].FormattedValue as string));
            }
        }

        /// <summary>
        /// Job 22: events replayed from a file (a line of hex bytes a record, as the journal holds
        /// them) reach the panel parsed, with the time the record carries.
        /// </summary>
        [Fact]
        public void AReplayedRecordShowsInThePanelWithItsTime()
        {
            using (var stand = new Stand())
            using (var form = new MainForm())
            using (var host = new Form())
            {
                stand.Open(form);
                MainEventPanel panel = ShowPanel(host);
                DataGridView grid = Find<DataGridView>(panel);
                // a trail 1 alarm in partition 1 of node 1, dated now as the device packs it (one digit of the year)
                System.DateTime now = System.DateTime.Now;
                // The time bits are packed as follows. Byte 0 holds month-1 low and the year's
                // last digit high: month 3 with year digit 5 gives 0x52. Byte 1 holds hour>>2 in
                // bits 0-2 and day-1 from bit 3. Byte 2 holds the minute with the hour's low two
                // bits on top: 13:20 gives 3 in byte 1 and 20 | 1<<6 = 0x54 in byte 2. The event
                // type is 5, as the live alarm test reads it.
                var record = new[] { now.Month - 1 | now.Year % 10 << 4, now.Hour >> 2 | (now.Day - 1) << 3, now.Minute | (now.Hour & 3) << 6, now.Second | 0x80, 5, 0, 128, 2, 0, 0x96, 0, 0, 0, 0, 0, 0 };
                string file = System.IO.Path.GetTempFileName();
                // This writes one line of two-digit uppercase hex values separated by spaces.
                System.IO.File.WriteAllText(file, string.Join(" ", record.Select(b => b.ToString("X2"))));
                // The loader is private and is reached by name; a rename breaks the test.
                typeof(EventPanel).GetMethod("LoadEventsFromFile", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(panel, new object[] { file });
                System.IO.File.Delete(file);

                Assert.True(Stand.Until(() => grid.Rows.Count == 1));
                Assert.Contains("Склад", grid.Rows[0].Cells[3].FormattedValue as string);
                // The time is compared to the second, in the current culture's short date and long
                // time formats.
                Assert.Equal(now.ToString("d") + " " + now.ToString("T"), grid.Rows[0].Cells[1].FormattedValue as string);
            }
        }

        /// <summary>The event panel as Management docks it, shown in a window of its own.</summary>
        internal static MainEventPanel ShowPanel(Form host)
        {
            var panel = new MainEventPanel { Dock = DockStyle.Fill };
            host.Controls.Add(panel);
            host.Show();
            return panel;
        }

        /// <summary>A control or toolbar item of the event panel, by its field's name.</summary>
        internal static T Field<T>(EventPanel panel, string name)
        {
            return (T)typeof(EventPanel).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(panel);
        }

        /// <summary>The first control of a type in a control and those it holds.</summary>
        internal static T Find<T>(Control control) where T : Control
        {
            // The search is depth first and returns the first match, the control itself included,
            // or null.
            return control as T ?? control.Controls.Cast<Control>().Select(Find<T>).FirstOrDefault(c => c != null);
        }
    }
}
