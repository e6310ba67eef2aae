namespace Engine.Commands.Export.XmlExport
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Xml;

    using Core;
    using Core.tree;

    using Engine.Utils;

    /// <summary>
    /// Собирает устройства, отобранные <see cref="SaveFilterVisitor"/>, в XML-документ: элемент на устройство,
    /// вложенный в элемент родительского устройства. Тип устройства записывается экспортным ключом
    /// (DeviceDescription.ExportedKey); расшифровку ключей команда экспорта пишет в файл "имя_info.html".
    /// </summary>
    public sealed class SaveDevicesVisitor
    {
        /// <summary>
        /// Документ экспорта.
        /// </summary>
        private readonly XmlDocument document = new XmlDocument();

        /// <summary>
        /// Элементы уже добавленных устройств по guid узла.
        /// </summary>
        private readonly Dictionary<Guid, XmlElement> elements = new Dictionary<Guid, XmlElement>();

        /// <summary>
        /// Creates visitor.
        /// </summary>
        /// <param name="type">Вид экспорта.</param>
        public SaveDevicesVisitor(ExportDevicesType type)
        {
            XmlElement root = this.document.CreateElement("devices");
            root.SetAttribute("type", type.ToString());
            // XmlDocument.Save takes the file encoding from this declaration, so the file is
            // written as UTF-8.
            this.document.AppendChild(this.document.CreateXmlDeclaration("1.0", "utf-8", null));
            this.document.AppendChild(root);
        }

        /// <summary>
        /// Добавить устройство под элемент его родителя (под корень, если родитель не экспортируется).
        /// </summary>
        /// <param name="node">Узел устройства.</param>
        public void AddNode(CustomTreeNode node)
        {
            XmlElement parent;
            // The parent's element exists only if the parent was added earlier. The filter adds a
            // node before its children, so parents always come first. A node whose parent is not
            // exported, such as a system under the root or a device under a line, goes under the
            // root element.
            if (!this.elements.TryGetValue(node.ParentGuid, out parent))
            {
                parent = this.document.DocumentElement;
            }

            BaseCustomInfo info = node.Info;
            XmlElement element = this.document.CreateElement("device");
            element.SetAttribute("guid", node.Guid.ToString());
            // A null Key is looked up as an empty string.
            element.SetAttribute("key", DevFactory.Instance.GetDevicesCollection()
                .GetDeviceDescription(info.Key ?? string.Empty).ExportedKey.ToString(CultureInfo.InvariantCulture));
            // Invariant culture keeps the numbers independent of the user's locale.
            element.SetAttribute("number", info.Number.ToString(CultureInfo.InvariantCulture));
            element.SetAttribute("addres", node.CustomAddres ?? string.Empty);
            element.SetAttribute("name", node.CustomName ?? string.Empty);

            DeviceCustomInfo device = info as DeviceCustomInfo;
            // The nid attribute is left out entirely when there is no address or no NID.
            if (device != null && device.Addres != null && device.Addres.GetNID() != null)
            {
                element.SetAttribute("nid", Arrays.ArrayToString(device.Addres.GetNID()));
            }

            parent.AppendChild(element);
            // A second node with the same guid replaces the entry. Its later children nest under
            // the newer element.
            this.elements[node.Guid] = element;
        }

        /// <summary>
        /// Записать документ экспорта в файл.
        /// </summary>
        /// <param name="fileName">Имя файла.</param>
        public void SaveToFile(string fileName)
        {
            this.document.Save(fileName);
        }
    }
}
