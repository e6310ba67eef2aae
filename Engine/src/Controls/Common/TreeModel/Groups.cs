using System.Collections.Generic;

namespace Engine.Controls.Common.TreeModel
{
	/// <summary>
	/// Блок групп списка: какие типы узлов дерева попадают в список и под какими заголовками.
	/// </summary>
	public class Groups
	{
		private readonly List<Group> items = new List<Group>();

		/// <summary>
		/// The same list instance is always returned and is never null; groups are added to it
		/// directly.
		/// </summary>
		public List<Group> Items
		{
			get { return items; }
		}
	}
}
