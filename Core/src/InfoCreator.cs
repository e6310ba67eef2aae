/*
 * Creates BaseCustomInfo objects through the DevFactory singleton, either from saved XML or from a
 * type key with an owner node.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace Core
{
    public class InfoCreator
    {
        public static BaseCustomInfo CreateByData(string loadedData)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(loadedData);

            // Проверяем тип через ключ
            string type = string.Empty;

            // A single CustomType element names the info type, which the factory maps to a key.
            // Otherwise an info_key attribute on the first node picks a factory object directly,
            // falling back to the ResourceInfo key, and that object is returned without reading
            // the XML further.
            XmlNodeList list = doc.GetElementsByTagName("CustomType");

            if (list.Count == 1)
            {
                type = DevFactory.Instance.GetKeyByCustomInfoType(list[0].InnerXml);
            }
            else if (doc.FirstChild.Attributes["info_key"] != null)
            {
                string key = doc.FirstChild.Attributes["info_key"].Value;
                BaseCustomInfo obj = DevFactory.Instance.GetCustomInfoByKey(key);
                if (obj == null)
                    obj = DevFactory.Instance.GetCustomInfoByKey("ResourceInfo");
                return obj;
            }

            // When no key is found, which includes more than one CustomType element, the
            // UnknownInfo object is returned.
            if (string.IsNullOrEmpty(type))
                return DevFactory.Instance.GetCustomInfoByKey("UnknownInfo");

            Type resultType = DevFactory.Instance.GetCustomInfoTypeByKey(type);
            // Создаем сериалайзер
            XmlSerializer serializer = new XmlSerializer(resultType);
            XmlNamespaceManager name = new XmlNamespaceManager(new NameTable());
            XmlParserContext context = new XmlParserContext(null, name, null, XmlSpace.Preserve);

            XmlTextReader readerXml = new XmlTextReader(loadedData, XmlNodeType.Element, context);
            readerXml.XmlResolver = null;
            BaseCustomInfo result;

            try // пробуем распарсить
            {
                result = (BaseCustomInfo)serializer.Deserialize(readerXml);
            }
            catch (Exception)//если не получилось меняем версию, пробуем распарсить.
            {
                // On any deserialization failure the text is rewritten once and tried again.
                // Version 1.0 becomes 2.0, with the factory's namespace prefix bound to the type's
                // namespace, and either the DeviceInfo and SNMPAgentInterface names or the
                // ClassInfo and root-file names are changed. A second failure propagates.
                string _tmpStr = "version=\"1.0\"";
                string _rplcStr = string.Format("version=\"2.0\" xmlns:{0}=\"{1}\"", DevFactory.Instance.Namespace, resultType.Namespace);
                string loadData = loadedData.Replace(_tmpStr, _rplcStr);
                if (loadData.IndexOf("DeviceInfo>", StringComparison.CurrentCulture) > 0)
                {
                    loadData = loadData.Replace("DeviceInfo>", "DevInfo>");
                    loadData = loadData.Replace("SNMPAgentInterface", "SNMPInterface");
                }
                else
                {
                    loadData = loadData.Replace("ClassInfo>", "classInfo>");
                    loadData = loadData.Replace("root-file>", "root>");
                }

                readerXml = new XmlTextReader(loadData, XmlNodeType.Element, context);
                readerXml.XmlResolver = null;
                result = (BaseCustomInfo)serializer.Deserialize(readerXml);
            }

            // The object receives the key found above before RestoreData runs on it.
            result.Key = type;
            result.RestoreData();
            return result;
        }

        public static BaseCustomInfo CreateByType(string type, Core.tree.CustomTreeNode owner)
        {
            // The owner is set only when the factory knows the key; otherwise null is returned.
            BaseCustomInfo obj = DevFactory.Instance.GetCustomInfoByKey(type);
            if (obj != null)
            {
                obj.SetOwner(owner);
            }
            return obj;
        }
    }
}
