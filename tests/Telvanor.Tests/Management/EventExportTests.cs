using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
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
            Type exporter = Type.GetType("DataGridXmlExporter, Management", true);
            string xslt = Path.Combine(Path.GetDirectoryName(exporter.Assembly.Location), "Xslt", "Events.xslt");
            Telvanor.Configuration.Configuration.Instance.SetParameter("EventsExportXsltPath", xslt);

            using (var grid = new DataGridView())
            using (var form = new Form())
            {
                form.Controls.Add(grid);
                grid.Columns.Add("Time", "Время");
                grid.Columns.Add("EventDescription", "Событие");
                grid.Columns.Add("EventGuid", "EventGuid");
                grid.Columns["EventGuid"].Visible = false;
                grid.Rows.Add("12:00:01", "Тревога <шлейф 1>", Guid.NewGuid());
                form.Show();

                var stream = (Stream)exporter.GetMethod("GenerateXmlByDataView", BindingFlags.Public | BindingFlags.Static)
                    .Invoke(null, new object[] { grid });
                stream.Position = 0;
                string html = new StreamReader(stream).ReadToEnd();

                Assert.Contains("<th>Событие</th>", html);
                Assert.Contains("<td>Тревога &lt;шлейф 1&gt;</td>", html);
                Assert.DoesNotContain("EventGuid", html);
            }
        }
    }
}
