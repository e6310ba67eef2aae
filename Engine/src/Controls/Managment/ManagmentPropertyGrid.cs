using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Engine.Controls.Managment
{
	public partial class ManagmentPropertyGrid : DataGridView
	{
		/// <summary>
		/// Коллекция свойств объекта.
		/// Ключ - категория
		/// </summary>
		private readonly Dictionary<string, BaseObject> _baseObjects = new Dictionary<string, BaseObject>();
        
		public ManagmentPropertyGrid()
		{
			InitializeComponent();
		}

		#region Методы и функции

		/// <summary>
		/// Класс с информацией по категориям
		/// </summary>
		internal sealed class BaseObject
		{
			/// <summary>
			/// Only the first property seen in a category sets the group order; it stays 0 if that
			/// property has no GroupPropertyOrderAttribute.
			/// </summary>
			private int _order;
			private string _title;
			/// <summary>
			/// Rows follow Order; the sort is stable, so equal Order values keep descriptor order.
			/// </summary>
			public readonly List<PropertyItem> Properties = new List<PropertyItem>();

			/// <summary>
			/// Порядходой номер для отображения заданной группы среди других групп
			/// </summary>
			public int Order
			{
				get { return _order; }
				set { _order = value; }
			}
			/// <summary>
			/// Имя группы
			/// </summary>
			public string Title
			{
				get { return _title; }
				set { _title = value; }
			}
		}

		/// <summary>
		/// Класс с информацией по свойствам
		/// </summary>
		internal sealed class PropertyItem
		{
			private int _order;
			private string _title;
			/// <summary>
			/// Both colors come from the raw ToString text, before the converter rewrites Value.
			/// </summary>
			private Color validateColor;
			private Color backColor;
			/// <summary>
			/// An empty string when the property value is null.
			/// </summary>
			private string _value;

			/// <summary>
			/// Порядходой номер для отображения свойства в группе
			/// </summary>
			public int Order
			{
				get { return _order; }
				set { _order = value; }
			}
			/// <summary>
			/// Имя свойства
			/// </summary>
			public string Title
			{
				get { return _title; }
				set { _title = value; }
			}
			/// <summary>
			/// Цвет фона текста значения
			/// </summary>
			public Color BackColor
			{
				get { return backColor; }
				set { backColor = value; }
			}
			/// <summary>
			/// Цвет индикации
			/// </summary>
			public Color Color
			{
				get { return validateColor; }
				set { validateColor = value; }
			}
			/// <summary>
			/// Значение свойства
			/// </summary>
			public string Value
			{
				get { return _value; }
				set { _value = value; }
			}
		}

        #endregion
    }
}
