using System;

namespace Engine.Controls.Common.TreeModel
{
	/// <summary>
	/// Группа списка: заголовок, вес для сортировки и тип узлов, которые в нее попадают.
	/// </summary>
	public class Group
	{
		/// <summary>
		/// Values are fixed at construction; the private setters keep a group unchanged afterwards.
		/// </summary>
		public Group(string text, int weight, Type nodesType)
		{
			Text = text;
			Weight = weight;
			NodesType = nodesType;
		}

		public string Text { get; private set; }

		public int Weight { get; private set; }

		public Type NodesType { get; private set; }
	}
}
