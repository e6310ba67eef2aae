/*
 * Converts objects to XML text and back with XmlSerializer, building the serializer from the
 * object's runtime type, so Deserialize needs that same type to rebuild the object.
 */
using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;

namespace Engine
{
    public static class Serializer
    {
        public static string Serialize(object obj)
        {
            if(obj == null) return string.Empty;

            var serializer = new XmlSerializer(obj.GetType());
            var stringBuilder = new StringBuilder();

            serializer.Serialize(new StringWriter(stringBuilder), obj);
            return stringBuilder.ToString();
        }

        public static object Deserialize(string xml, Type type)
        {
            // Empty input gives null, matching the empty string Serialize returns for null.
            if(string.IsNullOrEmpty(xml)) return null;

            var stringReader = new StringReader(xml);
            var xmlSerializer = new XmlSerializer(type);

            return xmlSerializer.Deserialize(stringReader);
        }
    }
}
