using Core.tree;

namespace Commands.Reports
{
	internal sealed partial class LegacyNodeVisitor
	{
		/// <summary>
		/// Обход дочерних узлов контейнера (корень, система, сегмент): устаревшие устройства
		/// собираются в <see cref="legacyNode"/>.
		/// </summary>
		private void HelperWithChildren(CustomTreeNode item)
		{
			// Visits only direct children. Deeper levels are reached because the container Visit
			// overloads call back here.
			foreach (CustomTreeNode child in item.Nodes)
			{
				child.AcceptVisitor(this.legacyNode, this);
			}
		}
	}
}
