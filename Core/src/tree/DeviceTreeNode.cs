using System;
using System.Text;
using Core.tree.Utils;
using Localization;

namespace Core.tree
{
	/// <summary>
	/// Класс, представляющий узел в дереве устройств и имеющий дополнительные поля, например адрес устройства.
	/// </summary>
	public class DeviceTreeNode : CustomTreeNode
	{
		/// <summary>
		///  Свойство для чтения информации об устройстве с приведением 
		///  типов к нужному.
		/// </summary>
		public DeviceCustomInfo GetDeviceInfo()
		{
			// Throws InvalidCastException when Info is not a DeviceCustomInfo.
			return (DeviceCustomInfo)Info;
		}

		/// <summary>
		///  Реализация виртуального метода - возвращает true - все данные узла можно программировать.
		/// </summary>
		public override bool IsProgrammable()
		{
			return true;
		}

		/// <summary>
		///  Виртуальный метод переименования узла дерева устройств.
		/// </summary>
		/// <param name="name">Новое имя устройства</param>
		/// <param name="load">Флаг того, что происходит загрузка дерева</param>
		public override void RenameNode(string name, bool load)
		{
			Int32 addr = 0;
			CustomName = name;
			// While loading, the stored CustomAddres is kept; otherwise it is reset from
			// Info.Number.
			if (!load)
			{
				{
					addr = Info.Number;
				}
				CustomAddres = (addr).ToString();
			}

			// The label holds key and name only, never the address.
			Text = String.Format("{0}:{1}", CustomKey, name);
		}

		/// <summary>
		///  Переопределение виртуального метода клонирования.
		/// </summary>
		/// <returns>Клонированный новый объект</returns>
		public override object Clone()
		{
			// The clone's type comes from the factory for Info's runtime type; any result that is
			// not a DeviceTreeNode ends the clone with an exception.
			DeviceTreeNode node = DevFactory.Instance.GetNodeInstanceForInfo(Info.GetType()) as DeviceTreeNode;
			if (node == null)
			{
				throw new Exception(new StringBuilder()
					.AppendFormat(LocString.KeyToString("KEY_NODE_IS_NULL"), CustomKey).ToString());
			}
			if (Text != null)
			{
				node.Text = (string)Text.Clone();
			}
            if (CustomName != null)
            {
                node.CustomName = (string)CustomName.Clone();
            }
			if (ParentNode != null)
			{
				node.ParentNode = ParentNode;
				node.ParentGuid = ParentNode.Guid;
			}
			if (System != null)
			{
				node.System = System;
				node.SystemGuid = System.Guid;
			}
			if (Segment != null)
			{
				node.Segment = Segment;
				// Unlike the parent and system, this copies the stored SegmentGuid instead of
				// reading Segment.Guid.
				node.SegmentGuid = SegmentGuid;
			}
			// The clone keeps the same Guid as this node.
			node.Guid = Guid;
			node.Info = Info;

			node.GetDeviceInfo().Addres = GetDeviceInfo().Addres;
			node.Visualiser = Visualiser;

            // Установка иконок
            node.ImageIndex = ImageIndex;
            node.SelectedImageIndex = SelectedImageIndex;
            node.SelectedImageKey = SelectedImageKey;

			return node;
		}
	}
}
