using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Core.Attributes;

namespace Engine.Controls.Managment
{
	partial class ManagmentPropertyGrid
	{
		private IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Код, автоматически созданный конструктором компонентов

		/// <summary> 
		/// Требуемый метод для поддержки конструктора — не изменяйте 
		/// содержимое этого метода с помощью редактора кода.
		/// </summary>
		private void InitializeComponent()
		{
			this.Column1 = new DataGridViewTextBoxColumn();
			this.Column2 = new DataGridViewTextBoxColumn();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			this.SuspendLayout();
			// 
			// Column1
			// 
			this.Column1.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			this.Column1.FillWeight = 50F;
			this.Column1.HeaderText = string.Empty;
			this.Column1.Name = "Column1";
			this.Column1.ReadOnly = true;
			// 
			// Column2
			// 
			this.Column2.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			this.Column2.FillWeight = 50F;
			this.Column2.HeaderText = string.Empty;
			this.Column2.Name = "Column2";
			this.Column2.ReadOnly = true;
			// 
			// ManagmentPropertyGrid
			// 
			this.AllowUserToAddRows = false;
			this.AllowUserToDeleteRows = false;
			this.AllowUserToResizeRows = false;
			this.ColumnHeadersVisible = false;
			this.Columns.AddRange(new DataGridViewColumn[] {
            this.Column1,
            this.Column2});
			this.MultiSelect = false;
			this.RowHeadersVisible = false;
			this.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			this.ShowEditingIcon = false;
			this.ShowRowErrors = false;
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion

		private DataGridViewTextBoxColumn Column1;
		private DataGridViewTextBoxColumn Column2;

		#region Methods

		/// <summary>
		/// Очищает все значения таблицы
		/// </summary>
		public void ClearObject()
		{
			_baseObjects.Clear();
			this.Rows.Clear();
		}

		/// <summary>
		/// Задает объект, для которого таблица отображает значения
		/// </summary>
		/// <param name="item"></param>
		public void SetObject(Object item)
		{
			ClearObject();
			AnalizeObject(item);

			foreach (BaseObject baseObject in _baseObjects.Values.OrderBy(g => g.Order))
			{
				var categoryRow = getCategoryRow(baseObject.Title);
				Rows.Add(categoryRow);
				foreach (var p in baseObject.Properties.OrderBy(p => p.Order))
				{
					var row = new DataGridViewRow();

					var cellCaption = new DataGridViewTextBoxCell { Value = p.Title };
					var cellValue = new DataGridViewTextBoxCell();
					
					cellValue.Value = p.Value;
					cellValue.Style.ForeColor = p.Color;
					cellValue.Style.BackColor = p.BackColor;
					
					row.Cells.Add(cellCaption);
					row.Cells.Add(cellValue);
					Rows.Add(row);
				}
			}
			this.Update();
		}

		/// <summary>
		/// Анализирует свойства объекта
		/// </summary>
		/// <param name="item"></param>
		private void AnalizeObject(object item)
		{
			var propertyDescriptorCollection = TypeDescriptor.GetProperties(item);

			foreach (PropertyDescriptor property in propertyDescriptorCollection)
			{
				if (!_baseObjects.ContainsKey(property.Category))
				{
					var newBaseObject = new BaseObject();
					newBaseObject.Title = property.Category;
					var gpoa = (GroupPropertyOrderAttribute)property.Attributes[typeof(GroupPropertyOrderAttribute)];
					if (gpoa != null)
						newBaseObject.Order = gpoa.Order;
					_baseObjects.Add(property.Category, newBaseObject);
				}

				var srcProperty = new PropertyItem();
				srcProperty.Title = property.DisplayName;
				srcProperty.Value = property.GetValue(item) != null ? property.GetValue(item).ToString() : string.Empty;

				try
				{
					var po = (PropertyOrderAttribute)property.Attributes[typeof(PropertyOrderAttribute)];
					if (po != null)
						srcProperty.Order = po.Order;
				}
				catch (Exception) { }

				try
				{
					var ai = (ManagmentItemIndicationTypeAttribute)property.Attributes[typeof(ManagmentItemIndicationTypeAttribute)];
					srcProperty.Color = ai.Indication.GetColorByValue(srcProperty.Value);
					srcProperty.BackColor = ai.Indication.GetBackColorByValue(srcProperty.Value);
				}
				catch (Exception exception)
				{
					throw new Exception(Localization.LocString.KeyToString("СannotGetValueOfIndicationProperty"), exception);
				}

				try
				{
					var converter = property.Converter;
					srcProperty.Value = converter.ConvertTo(srcProperty.Value, typeof(string)).ToString();
				}
				catch (Exception) { }

				_baseObjects[property.Category].Properties.Add(srcProperty);
			}
		}

		private static DataGridViewRow getCategoryRow(string title)
		{
			var ret = new DataGridViewRow();
			var cellCaption = new DataGridViewTextBoxCell { Value = title };
			cellCaption.Style.BackColor = Color.Gray;
			var cellValue = new DataGridViewTextBoxCell { Value = string.Empty };
			cellValue.Style.BackColor = Color.Gray;
			ret.Cells.Add(cellCaption);
			ret.Cells.Add(cellValue);
			return ret;
		}

		#endregion
	}
}
