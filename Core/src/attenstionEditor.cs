using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Core.DeviceTypes;
using Localization;

namespace Core
{
	/// <summary>
	/// Редактор оповещений (Alert.Alerts): показывает элементы трех групп оповещателя
	/// и позволяет выбрать для каждого задержку из списка задержек оповещателя (IAlert.GetDelays).
	/// Текст свойства не меняется.
	/// </summary>
	public class attenstionEditor : UITypeEditor
	{
		private const int GroupCount = 3;

		/// <summary>
		/// The editor is modal only for an IAlert instance; elsewhere no edit button is offered.
		/// </summary>
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return context != null && context.Instance is IAlert
				? UITypeEditorEditStyle.Modal
				: UITypeEditorEditStyle.None;
		}

		/// <summary>
		/// The alert's groups are edited in place, and the original value is always returned, so
		/// the property text stays the same.
		/// </summary>
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			var alert = context == null ? null : context.Instance as IAlert;
			if (alert == null)
				return value;

			IDictionary<int, string> delays = alert.GetDelays();
			using (var form = new Form())
			{
				var grid = new DataGridView
				{
					Dock = DockStyle.Fill,
					AllowUserToAddRows = false,
					AllowUserToDeleteRows = false,
					RowHeadersVisible = false,
					AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill
				};
				grid.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = LocString.KeyToString("@+AttenstionEditor_Group"), ReadOnly = true, FillWeight = 20 });
				grid.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = LocString.KeyToString("@+AttenstionEditor_Element"), ReadOnly = true, FillWeight = 50 });
				var delayColumn = new DataGridViewComboBoxColumn { HeaderText = LocString.KeyToString("@+AttenstionEditor_Delay"), FillWeight = 30 };
				delayColumn.Items.AddRange(delays.Values.Cast<object>().ToArray());
				grid.Columns.Add(delayColumn);

				var rows = new List<KeyValuePair<int, Guid>>();
				// Groups run from 1 to GroupCount, and a group that returns null is skipped.
				for (int group = 1; group <= GroupCount; group++)
				{
					IDictionary<Guid, int> items = alert.GetGroup(group);
					if (items == null)
						continue;
					foreach (KeyValuePair<Guid, int> item in items)
					{
						string delay;
						// A code missing from the delay list leaves the cell empty; such a row is
						// skipped on OK unless the user picks a value.
						delays.TryGetValue(item.Value, out delay);
						int rowIndex = grid.Rows.Add(group, item.Key, delay);
						// Tag holds the index into rows, so each row can be found again after the
						// user sorts the grid.
						grid.Rows[rowIndex].Tag = rows.Count;
						rows.Add(new KeyValuePair<int, Guid>(group, item.Key));
					}
				}

				var ok = new Button { Text = LocString.KeyToString("Common_OK"), DialogResult = DialogResult.OK, Dock = DockStyle.Right };
				var cancel = new Button { Text = LocString.KeyToString("Common_Cancel"), DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
				var buttons = new Panel { Dock = DockStyle.Bottom, Height = 28 };
				buttons.Controls.Add(ok);
				buttons.Controls.Add(cancel);

				form.Text = context.PropertyDescriptor != null ? context.PropertyDescriptor.DisplayName : string.Empty;
				form.Size = new Size(480, 320);
				form.StartPosition = FormStartPosition.CenterParent;
				form.MinimizeBox = false;
				form.MaximizeBox = false;
				form.ShowInTaskbar = false;
				form.AcceptButton = ok;
				form.CancelButton = cancel;
				form.Controls.Add(grid);
				form.Controls.Add(buttons);

				var service = provider == null ? null
					: (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
				// The property grid's dialog service is used when available; otherwise the form
				// opens as a plain modal dialog.
				DialogResult result = service != null ? service.ShowDialog(form) : form.ShowDialog();
				if (result != DialogResult.OK)
					return value;

				// This commits any combo edit still in progress, so its value is read below.
				grid.EndEdit();
				for (int i = 0; i < rows.Count; i++)
				{
					// The row is found by its Tag rather than its position, because sorting may
					// have reordered the rows.
					var text = grid.Rows.Cast<DataGridViewRow>().First(r => (int)r.Tag == i).Cells[2].Value as string;
					if (text == null)
						continue;
					// Text maps back to the first code with that text, so two delays with equal
					// text both get the first code.
					int delay = delays.First(d => d.Value == text).Key;
					IDictionary<Guid, int> items = alert.GetGroup(rows[i].Key);
					int old;
					if (items.TryGetValue(rows[i].Value, out old) && old != delay)
					{
						// Remove/Add, чтобы оповещатель узнал об изменении (сброс признака запрограммированности)
						items.Remove(rows[i].Value);
						items.Add(rows[i].Value, delay);
					}
				}
			}
			return value;
		}
	}
}
