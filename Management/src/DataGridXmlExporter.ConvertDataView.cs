using System.Data;
using System.Linq;
using System.Windows.Forms;

/// <summary>
/// Данные таблицы событий для экспорта: то, что видит пользователь — видимые колонки в их
/// порядке и отображаемые (отфильтрованные) строки с их текстом.
/// </summary>
internal static partial class DataGridXmlExporter
{
    /// <summary>
    /// Набор "Events": таблица "Column" (Name, Caption) — колонки в порядке показа, таблица "Event" —
    /// по строке на событие, по элементу на колонку (имя элемента — Name колонки).
    /// </summary>
    private static DataSet ConvertDataView(DataGridView dataGridView)
    {
        // Only the columns the user sees, in their on-screen order (DisplayIndex), not their order
        // in the Columns collection. A hidden column such as EventColor or EventGuid never reaches
        // the export.
        var columns = dataGridView.Columns.Cast<DataGridViewColumn>()
            .Where(c => c.Visible)
            .OrderBy(c => c.DisplayIndex)
            .ToList();

        var result = new DataSet("Events");
        var columnTable = result.Tables.Add("Column");
        columnTable.Columns.Add("Name");
        columnTable.Columns.Add("Caption");
        var eventTable = result.Tables.Add("Event");

        foreach (var column in columns)
        {
            columnTable.Rows.Add(column.Name, column.HeaderText);
            // Event table columns take the grid column names, so each event element has one child
            // per column, named after it.
            eventTable.Columns.Add(column.Name);
        }

        foreach (DataGridViewRow row in dataGridView.Rows)
        {
            // Rows hidden by the column filter are skipped, so the export holds only the rows on
            // screen.
            if (!row.Visible)
                continue;
            // Cells are looked up by collection index, not display order. FormattedValue is the
            // text the cell shows, and null becomes an empty string, so every value written is a
            // string.
            var values = columns.Select(c => (object)(row.Cells[c.Index].FormattedValue ?? string.Empty).ToString()).ToArray();
            eventTable.Rows.Add(values);
        }

        return result;
    }
}
