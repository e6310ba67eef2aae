using System;
using System.Collections.Generic;
using Core.Common;
using Core.tree.Utils;
using Localization;

namespace Core.tree
{
	/// <summary>
	///  Класс описывает глобальную группу разделов - т.е. контейнер для локальных групп.
	/// </summary>
	public class GlobalPartitionGroupTreeNode : IndicatedTreeNode
	{
		/// <summary>
		/// Разбор дерева.
		/// </summary>
		public override void AcceptVisitor<T>(T context, IVisitor<T> visitor)
		{
			visitor.Visit(context, this);
		}

		/// <summary>
		///  Переопределение виртуального метода переименования - для разделов DIP отсутствует адрес,
		///  но есть имя.
		/// </summary>
		/// <param name="name">Новое имя устройства</param>
		/// <param name="load">Признак загрузки</param>
		public override void RenameNode(string name, bool load)
		{
			Int32 addr = 0;
			// With no Info, the address is left unchanged even outside loading.
			if (Info != null)
			{
				if (!load)
				{
					addr = Info.Number;

					CustomAddres = (addr).ToString();
				}
			}
			CustomName = name;
			if (!String.IsNullOrEmpty(name))
			{
				Text = String.Format("{0}:{1}({2})", CustomKey, CustomAddres, name);
			}
			else
			{
				Text = String.Format("{0}:{1}", CustomKey, CustomAddres);
			}
		}

		/// <summary>
		///  Привязка раздела к группе.
		/// </summary>
		/// <param name="node">Узел описывающий раздел</param>
		/// <returns>True - прошло успешно, False - не удалось привязать (скорее всего, уже привязан раньше)</returns>
		public bool AddEntity(LonPartitionTreeNode node)
		{
			// Returns false when Info is not a BaseLinkedInfo and also when the partition is
			// already linked, so a partition is never linked twice.
			var link = Info as BaseLinkedInfo;
			if (link != null)
			{
				if (!link.ContainChildLink(node.Guid))
				{
					link.AddChildLink(this, node);
					return true;
				}
				return false;
			}
			return false;
		}

		/// <summary>
		///  Получение идентификаторов привязанных к группе элементов.
		/// </summary>
		/// <returns>Коллекция идентификаторов (пустая, если привязок нет)</returns>
		public ICollection<Guid> GetChildEntities()
		{
			var link = Info as BaseLinkedInfo;
			if (link != null)
			{
				return link.GetChildEntities();
			}
			// A new empty list each call; changing it does not touch the group.
			return new List<Guid>();
		}

		/// <summary>
		///  Доступ к информации об устройстве с приведением типов.
		/// </summary>
		public CustomPartitionGroup PartitionGroupInfo
		{
			get
			{
				return (CustomPartitionGroup)Info;
			}
		}

		/// <summary>
		/// Состояние узла.
		/// </summary>
		public override TreeNodeState State
		{
			get
			{
				var treeHelper = System.TreeHelper;
				// State is derived from child groups in order: the first child that is New gives
				// New, the first that is not WasProgrammed gives 0. So a New child after an
				// unprogrammed one yields 0. Children that are not LonPartitionGroupTreeNode are
				// skipped, and no children gives WasProgrammed.
				foreach (var childId in PartitionGroupInfo.GetRelatedElementsDown())
				{
					var node = treeHelper.GetNode(childId) as LonPartitionGroupTreeNode;
					if (node == null)
						continue;
					if ((node.State & TreeNodeState.New) == TreeNodeState.New)
						return TreeNodeState.New;
					if ((node.State & TreeNodeState.WasProgrammed) != TreeNodeState.WasProgrammed)
						return 0;
				}
				return TreeNodeState.WasProgrammed;
			}
			set
			{
				// The getter ignores this stored value, so an assigned state is not read back
				// here.
				base.State = value;
			}
		}

		/// <summary>
		/// Признак, отображается ли устройство на пользовательском интерфейсе.
		/// </summary>
		public override IndicatedType GetIndicatedType()
		{
			return IndicatedType.NoIndication;
		}
	}
}
