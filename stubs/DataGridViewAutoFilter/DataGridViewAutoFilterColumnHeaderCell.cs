// Stand-in for DataGridViewAutoFilter (DataGridViewAutoFilterColumnHeaderCell), written for Telvanor
// from its callers (Management's EventPanel, which keeps it in Telvanor.GUI.Common.Utils.DataGridViewAutoFilter):
// a column header cell with a drop-down button that lists the column's distinct values; picking one
// filters the grid's data source (a BindingSource or another IBindingListView, e.g. a DataView)
// through its Filter, all filtered columns together.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace Telvanor.GUI.Common.Utils.DataGridViewAutoFilter
{
    public class DataGridViewAutoFilterColumnHeaderCell : DataGridViewColumnHeaderCell
    {
        private const int ButtonWidth = 16;
        private const string AllText = "(Все)";
        private const string BlanksText = "(Пустые)";

        // The filter a grid's source had before any header cell filtered it, per source.
        private static readonly ConditionalWeakTable<IBindingListView, StrongBox<string>> baseFilters = new ConditionalWeakTable<IBindingListView, StrongBox<string>>();

        private DataGridView watchedGrid;
        private bool hasValue;
        private object selectedValue;

        public DataGridViewAutoFilterColumnHeaderCell()
        {
        }

        /// <summary>Takes over the text, style, menu and tool tip of the header cell it replaces.</summary>
        public DataGridViewAutoFilterColumnHeaderCell(DataGridViewColumnHeaderCell oldHeaderCell)
        {
            if (oldHeaderCell == null) return;
            Value = oldHeaderCell.Value;
            if (oldHeaderCell.HasStyle) Style = oldHeaderCell.Style;
            ContextMenuStrip = oldHeaderCell.ContextMenuStrip;
            ToolTipText = oldHeaderCell.ToolTipText;
            Tag = oldHeaderCell.Tag;
        }

        /// <summary>This column's filter is set.</summary>
        public bool IsColumnFiltered { get { return hasValue; } }

        public override object Clone()
        {
            var clone = (DataGridViewAutoFilterColumnHeaderCell)base.Clone();
            clone.hasValue = hasValue;
            clone.selectedValue = selectedValue;
            return clone;
        }

        /// <summary>Drops the filters of all columns of <paramref name="dataGridView"/>.</summary>
        public static void RemoveFilter(DataGridView dataGridView)
        {
            if (dataGridView == null) throw new ArgumentNullException(nameof(dataGridView));
            foreach (DataGridViewAutoFilterColumnHeaderCell cell in Cells(dataGridView))
            {
                cell.hasValue = false;
                cell.selectedValue = null;
            }
            ApplyFilter(dataGridView);
            dataGridView.Invalidate();
        }

        /// <summary>True when a column of <paramref name="dataGridView"/> is filtered.</summary>
        public static bool IsFiltered(DataGridView dataGridView)
        {
            if (dataGridView == null) throw new ArgumentNullException(nameof(dataGridView));
            return Cells(dataGridView).Any(c => c.hasValue);
        }

        /// <summary>"Фильтр: shown of all" while a column is filtered, else an empty string.</summary>
        public static string GetFilterStatus(DataGridView dataGridView)
        {
            if (dataGridView == null) throw new ArgumentNullException(nameof(dataGridView));
            IBindingListView source = Source(dataGridView);
            if (source == null || !IsFiltered(dataGridView)) return string.Empty;
            int all = dataGridView.RowCount;
            DataView dataView = UnderlyingView(source);
            if (dataView != null && dataView.Table != null)
                all = new DataView(dataView.Table, BaseFilter(source), null, DataViewRowState.CurrentRows).Count;
            return string.Format("Фильтр: {0} из {1}", source.Count, all);
        }

        protected override void OnDataGridViewChanged()
        {
            base.OnDataGridViewChanged();
            if (watchedGrid != null) watchedGrid.MouseDown -= OnGridMouseDown;
            watchedGrid = DataGridView;
            if (DataGridView == null) return;
            DataGridView.MouseDown += OnGridMouseDown;
            Padding padding = Style.Padding;
            if (padding.Right < ButtonWidth)
                Style.Padding = new Padding(padding.Left, padding.Top, ButtonWidth + 2, padding.Bottom);
        }

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex,
            DataGridViewElementStates dataGridViewElementState, object value, object formattedValue, string errorText,
            DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, dataGridViewElementState, value, formattedValue,
                errorText, cellStyle, advancedBorderStyle, paintParts);
            if ((paintParts & DataGridViewPaintParts.ContentBackground) == 0) return;
            Rectangle button = ButtonBounds(cellBounds);
            ControlPaint.DrawComboButton(graphics, button, ButtonState.Normal);
            if (hasValue)
                using (var pen = new Pen(SystemColors.Highlight, 2))
                    graphics.DrawRectangle(pen, button.X + 1, button.Y + 1, button.Width - 2, button.Height - 2);
        }

        // The grid's own MouseDown is watched: Mono's DataGridView does not pass header clicks to the cell.
        private void OnGridMouseDown(object sender, MouseEventArgs e)
        {
            DataGridView grid = DataGridView;
            if (grid == null || e.Button != MouseButtons.Left || ColumnIndex < 0) return;
            DataGridView.HitTestInfo hit = grid.HitTest(e.X, e.Y);
            if (hit.Type != DataGridViewHitTestType.ColumnHeader || hit.ColumnIndex != ColumnIndex) return;
            Rectangle cell = grid.GetCellDisplayRectangle(ColumnIndex, -1, false);
            if (ButtonBounds(cell).Contains(e.Location))
                ShowDropDown(new Point(cell.Left, cell.Bottom));
        }

        private static Rectangle ButtonBounds(Rectangle cellBounds)
        {
            int height = Math.Min(cellBounds.Height - 4, 18);
            return new Rectangle(cellBounds.Right - ButtonWidth - 2, cellBounds.Top + (cellBounds.Height - height) / 2, ButtonWidth, height);
        }

        private void ShowDropDown(Point gridPoint)
        {
            DataGridView grid = DataGridView;
            if (Source(grid) == null) return;
            var menu = new ContextMenuStrip();
            // The drop-down is a context menu that offers all, each distinct value and blanks;
            // unlike this stub, the DataGridViewAutoFilter sample shows a list box that also
            // offers a non-blanks choice.
            menu.Items.Add(MenuItem(AllText, !hasValue, delegate { Select(false, null); }));
            bool blanks = false;
            foreach (object value in DistinctValues())
            {
                if (IsBlank(value)) { blanks = true; continue; }
                object v = value;
                menu.Items.Add(MenuItem(Convert.ToString(v, CultureInfo.CurrentCulture), hasValue && Equals(selectedValue, v), delegate { Select(true, v); }));
            }
            if (blanks)
                menu.Items.Add(MenuItem(BlanksText, hasValue && IsBlank(selectedValue), delegate { Select(true, DBNull.Value); }));
            menu.Closed += delegate { grid.BeginInvoke(new MethodInvoker(menu.Dispose)); };
            menu.Show(grid, gridPoint);
        }

        private static ToolStripMenuItem MenuItem(string text, bool isChecked, EventHandler onClick)
        {
            return new ToolStripMenuItem(text, null, onClick) { Checked = isChecked };
        }

        private void Select(bool filtered, object value)
        {
            hasValue = filtered;
            selectedValue = value;
            ApplyFilter(DataGridView);
            DataGridView.InvalidateCell(this);
        }

        // The column's values in the rows that pass the other columns' filters, sorted.
        private List<object> DistinctValues()
        {
            DataGridView grid = DataGridView;
            IBindingListView source = Source(grid);
            string property = OwningColumn.DataPropertyName;
            var values = new List<object>();
            DataView dataView = UnderlyingView(source);
            if (dataView != null && dataView.Table != null && dataView.Table.Columns.Contains(property))
            {
                string others = Combine(grid, source, this);
                foreach (DataRowView row in new DataView(dataView.Table, others, null, DataViewRowState.CurrentRows))
                    values.Add(row[property]);
            }
            else
            {
                foreach (DataGridViewRow row in grid.Rows)
                    if (!row.IsNewRow) values.Add(row.Cells[ColumnIndex].Value);
            }
            return values.Distinct().OrderBy(v => IsBlank(v) ? string.Empty : Convert.ToString(v, CultureInfo.CurrentCulture), StringComparer.CurrentCultureIgnoreCase).ToList();
        }

        private static bool IsBlank(object value)
        {
            return value == null || value == DBNull.Value || (value is string && ((string)value).Length == 0);
        }

        private static IEnumerable<DataGridViewAutoFilterColumnHeaderCell> Cells(DataGridView grid)
        {
            return grid.Columns.Cast<DataGridViewColumn>().Select(c => c.HeaderCell).OfType<DataGridViewAutoFilterColumnHeaderCell>();
        }

        /// <summary>
        /// Any filtering IBindingListView is accepted here, and anything else quietly turns
        /// filtering off; the DataGridViewAutoFilter sample instead requires the grid to be bound
        /// to a BindingSource and throws a NotSupportedException when it is not.
        /// </summary>
        private static IBindingListView Source(DataGridView grid)
        {
            object source = grid.DataSource;
            var listSource = source as IListSource;
            if (listSource != null && !(source is BindingSource)) source = listSource.GetList();
            var view = source as IBindingListView;
            return view != null && view.SupportsFiltering ? view : null;
        }

        private static DataView UnderlyingView(IBindingListView source)
        {
            var bindingSource = source as BindingSource;
            return bindingSource != null ? bindingSource.List as DataView : source as DataView;
        }

        private static void ApplyFilter(DataGridView grid)
        {
            IBindingListView source = Source(grid);
            if (source == null) return;
            bool any = IsFiltered(grid);
            StrongBox<string> box;
            if (!baseFilters.TryGetValue(source, out box))
            {
                if (!any) return;
                baseFilters.Add(source, new StrongBox<string>(source.Filter));
            }
            string filter = Combine(grid, source, null);
            if (!any) baseFilters.Remove(source);
            bool completed = false;
            DataGridViewBindingCompleteEventHandler watch = delegate { completed = true; };
            grid.DataBindingComplete += watch;
            try
            {
                if (string.IsNullOrEmpty(filter)) source.RemoveFilter();
                else source.Filter = filter;
            }
            finally
            {
                grid.DataBindingComplete -= watch;
            }
            // Mono's DataGridView raises DataBindingComplete only on the first binding; owners read the
            // filter status in that event, so it is raised here when the runtime did not.
            if (!completed)
                typeof(DataGridView).GetMethod("OnDataBindingComplete", BindingFlags.Instance | BindingFlags.NonPublic)
                    ?.Invoke(grid, new object[] { new DataGridViewBindingCompleteEventArgs(ListChangedType.Reset) });
        }

        // The source's own filter and every filtered column's condition but <paramref name="except"/>'s, joined by AND.
        private static string Combine(DataGridView grid, IBindingListView source, DataGridViewAutoFilterColumnHeaderCell except)
        {
            var parts = new List<string>();
            string baseFilter = BaseFilter(source);
            if (!string.IsNullOrEmpty(baseFilter))
                parts.Add("(" + baseFilter + ")");
            foreach (DataGridViewAutoFilterColumnHeaderCell cell in Cells(grid))
                if (cell != except && cell.hasValue && cell.OwningColumn != null && !string.IsNullOrEmpty(cell.OwningColumn.DataPropertyName))
                    parts.Add(Condition(cell.OwningColumn.DataPropertyName, cell.selectedValue));
            return string.Join(" AND ", parts.ToArray());
        }

        private static string BaseFilter(IBindingListView source)
        {
            StrongBox<string> box;
            return baseFilters.TryGetValue(source, out box) ? box.Value : null;
        }

        private static string Condition(string property, object value)
        {
            string column = "[" + property.Replace("\\", "\\\\").Replace("]", "\\]") + "]";
            if (IsBlank(value))
                return "(" + column + " IS NULL OR Convert(" + column + ", 'System.String') = '')";
            if (value is string)
                return column + " = " + Quote((string)value);
            if (value is bool)
                return column + " = " + ((bool)value ? "true" : "false");
            if (value is DateTime)
                return column + " = #" + ((DateTime)value).ToString("MM/dd/yyyy HH:mm:ss.fffffff", CultureInfo.InvariantCulture) + "#";
            if (value is IConvertible && ((IConvertible)value).GetTypeCode() >= TypeCode.SByte && ((IConvertible)value).GetTypeCode() <= TypeCode.Decimal)
                return column + " = " + Convert.ToString(value, CultureInfo.InvariantCulture);
            return "Convert(" + column + ", 'System.String') = " + Quote(Convert.ToString(value, CultureInfo.InvariantCulture));
        }

        private static string Quote(string text)
        {
            return "'" + text.Replace("'", "''") + "'";
        }
    }
}
