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
        /// device's journal, which shows the one event the stand-in keeps and none of its empty records.
        /// </summary>
        [Fact]
        public void TheJournalShowsTheKeptEventAfterTheClearedPanel()
        {
            using (var stand = new Stand())
            using (var form = new MainForm())
            using (var host = new Form())
            {
                stand.Open(form);
                var panel = new MainEventPanel { Dock = DockStyle.Fill };
                host.Controls.Add(panel);
                host.Show();
                DataGridView grid = Find<DataGridView>(panel);
                stand.Device.Type("alarm 1");
                Assert.True(Stand.Until(() => grid.Rows.Count == 1));

                Button(panel, "toolStripButton2").PerformClick();
                Assert.Equal(0, grid.Rows.Count);

                Button(panel, "toolStripButton1").PerformClick();
                var progress = (ToolStripProgressBar)typeof(EventPanel).GetField("toolStripProgressBar1", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(panel);
                Assert.True(Stand.Until(() => !progress.Available));
                Assert.Equal(1, grid.Rows.Count);
                Assert.False(string.IsNullOrEmpty(grid.Rows[0].Cells[2].FormattedValue as string));
            }
        }

        private static ToolStripButton Button(EventPanel panel, string name)
        {
            return (ToolStripButton)typeof(EventPanel).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(panel);
        }

        private static T Find<T>(Control control) where T : Control
        {
            return control as T ?? control.Controls.Cast<Control>().Select(Find<T>).FirstOrDefault(c => c != null);
        }
    }
}
