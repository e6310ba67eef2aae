using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Telvanor.GUI.Common.Utils.DataGridViewAutoFilter;
using Telvanor.GUI.Management.Controls.EventPanel;
using Telvanor.GUI.Management.Forms;
using Xunit;

namespace Telvanor.Tests.Management
{
    public class EventExportTests
    {
        /// <summary>
        /// Job 23: the event grid goes to XML and through the shipped XSLT (at the setting the
        /// exporter reads) to HTML with the columns' headers and the rows' text.
        /// </summary>
        [Fact]
        public void TheShownEventsBecomeAnHtmlTableThroughTheShippedXslt()
        {
            // The exporter is found by name in the Management assembly; passing true makes a
            // missing type throw. Its method is then called through reflection.
            Type exporter = Type.GetType("DataGridXmlExporter, Management", true);
            // The XSLT is taken from beside Management's assembly and stored under the setting the
            // exporter reads.
            string xslt = Path.Combine(Path.GetDirectoryName(exporter.Assembly.Location), "Xslt", "Events.xslt");
            Telvanor.Configuration.Configuration.Instance.SetParameter("EventsExportXsltPath", xslt);

            using (var grid = new DataGridView())
            using (var form = new Form())
            {
                form.Controls.Add(grid);
                grid.Columns.Add("Time", "Время");
                grid.Columns.Add("EventDescription", "Событие");
                grid.Columns.Add("EventGuid", "EventGuid");
                // A hidden column must not reach the HTML; the last assertion checks this.
                grid.Columns["EventGuid"].Visible = false;
                // The angle brackets check that the text comes out escaped as &lt; and &gt;.
                grid.Rows.Add("12:00:01", "Тревога <шлейф 1>", Guid.NewGuid());
                form.Show();

                var stream = (Stream)exporter.GetMethod("GenerateXmlByDataView", BindingFlags.Public | BindingFlags.Static)
                    .Invoke(null, new object[] { grid });
                // Rewound so the read starts at the beginning, wherever the exporter left the
                // stream.
                stream.Position = 0;
                string html = new StreamReader(stream).ReadToEnd();

                Assert.Contains("<th>Событие</th>", html);
                Assert.Contains("<td>Тревога &lt;шлейф 1&gt;</td>", html);
                Assert.DoesNotContain("EventGuid", html);
            }
        }

        /// <summary>
        /// Job 23 with a column filter on: the toolbar that the panel's row sizes to its buttons (as a
        /// resize of the window does) makes room for the filter's labels, and the export button stays
        /// where a click reaches it, with the filter on, after a journal read and after "Показать все".
        /// </summary>
        [Fact]
        public void TheExportButtonStaysOnTheToolbarThroughAColumnFilter()
        {
            using (var stand = new Stand())
            using (var form = new MainForm())
            using (var host = new Form())
            {
                stand.Open(form);
                MainEventPanel panel = JournalTests.ShowPanel(host);
                DataGridView grid = JournalTests.Find<DataGridView>(panel);
                stand.Device.Type("alarm 1");
                stand.Device.Type("restore 1");
                stand.Device.Type("restore 1");
                // Alarm, restore, restore: three events. The wait ends once the grid shows all of
                // them.
                Assert.True(Stand.Until(() => grid.Rows.Count == 3));
                // Widening the host lays the toolbar out again, as a resize of the window does.
                host.Width += 60;
                var toolbar = JournalTests.Field<ToolStrip>(panel, "healthStatusPanel");
                var export = JournalTests.Field<ToolStripItem>(panel, "toolStripButton4");
                var status = JournalTests.Field<ToolStripItem>(panel, "lblFilterStatus");
                // The centre of the export button before any filter. Later checks require the same
                // button to still be at this point.
                Point place = new Point(export.Bounds.X + export.Width / 2, export.Bounds.Y + export.Height / 2);

                DataGridViewCell header = grid.Columns[2].HeaderCell;
                // Filters column 2 to the first row's value through the header cell's non-public
                // Select, without opening its drop-down.
                header.GetType().GetMethod("Select", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(header, new object[] { true, grid.Rows[0].Cells[2].Value });
                Assert.True(status.Visible);
                Assert.Same(export, toolbar.GetItemAt(place));

                // a journal read shows and hides its progress bar with the filter on (which hides the newest two
                // events): the filter's label comes back beside the buttons, not at its place in the overflow over them
                JournalTests.Field<ToolStripItem>(panel, "toolStripButton1").PerformClick();
                Assert.True(Stand.Until(() => !JournalTests.Field<ToolStripItem>(panel, "toolStripProgressBar1").Available));
                Assert.Same(export, toolbar.GetItemAt(place));
                // The filter's label must sit to the right of the export button, not over it.
                Assert.True(status.Bounds.Left >= export.Bounds.Right);

                // Clicking the indicator clears the filter.
                JournalTests.Field<ToolStripItem>(panel, "lblFilterIndicator").PerformClick();
                Assert.False(DataGridViewAutoFilterColumnHeaderCell.IsFiltered(grid));
                Assert.Same(export, toolbar.GetItemAt(place));
            }
        }
    }
}
