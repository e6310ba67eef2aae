/*
 * Converts objects to and from XML text using XmlSerializer. Save serializes an object as a given
 * type and strips one StringTable substring from the text. Load parses the text and refuses it
 * when the root carries a certain attribute. It then rewrites every NotifyList<IndicatedItem>
 * field element from its Guid child texts into the layout XmlSerializer itself produces for that
 * list, deserializes a fresh instance, and copies that instance's fields into the caller's
 * existing object by name. GetPrivatePublicFields_sorted supplies the field lists for both the
 * rewrite and the copy, and CopyData ends by letting an IRestorable target rebuild its derived
 * state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Reflection;
using Core.Common;
namespace Core.ObjectSerializer
{
    public static class ObjectSaver
    {
        /// <summary>
        /// Serializes o as type t, so o must be assignable to t and t must be usable by
        /// XmlSerializer. The bytes are decoded as UTF-8, and every occurrence of the StringTable
        /// substring is removed before the text is returned; Load removes the same substring from
        /// its own rewritten fragments.
        /// </summary>
        static public string Save(object o, Type t)
        {
            var xmlSerializer = new XmlSerializer(t);
            var memoryStream = new MemoryStream();
            xmlSerializer.Serialize(memoryStream, o);
            var xml = Encoding.UTF8.GetString(memoryStream.ToArray());
            return xml.Replace(StringTable.Get(774967789), string.Empty);
        }

        // Копирует данные из data в dst
        static private bool CopyData(object data, object dst)
        {
            // сохраняем данные, расскидав по предкам в List<FieldInfo>
            var cf = GetPrivatePublicFields_sorted(data);
            // загружаем структуру класса
            var rf = GetPrivatePublicFields_sorted(dst);

            // сопоставляем данные по списку
            FieldInfo fd;
            // Fields are matched by name only. For each source field, the first target field with
            // that name receives the value, and that target entry is removed. A later source field
            // with the same name, such as a private field redeclared in a base class, therefore
            // lands on the next target field of that name. An incompatible value makes SetValue
            // throw, which Load turns into false.
            foreach (FieldInfo f in cf)
            {
                fd = null;
                foreach (FieldInfo rff in rf)
                {
                    if (rff.Name != f.Name)
                        continue;

                    rff.SetValue(dst, f.GetValue(data));
                    fd = rff;
                    break;

                }
                if (fd != null)
                    rf.Remove(fd);
            }
            // This runs after all matched fields are written, so RestoreData sees the complete
            // copied state. The method itself always returns true; failures only surface as
            // exceptions.
            var irestorable = dst as IRestorable;
            if (irestorable != null)
            {
                irestorable.RestoreData();
            }
            return true;
        }

        /// <summary>
        /// Collects the instance fields of the object's runtime type. Non-public fields are taken
        /// per level with DeclaredOnly while walking BaseType upward, so base-class private fields
        /// are included, derived level first. Public fields of the runtime type, including
        /// inherited ones, are appended afterwards. No sorting is applied; order is reflection
        /// order within each level.
        /// </summary>
        static private List<FieldInfo> GetPrivatePublicFields_sorted(object classTemplate)
        {
            // ------ FLAGS --------
            // Instance      - Searches for fields defined in the specified class (and its ancestors, because of FlattenHierarchy)
            // NonPublic     - Searches for non-public fields
            // FlattenHierarchy - Also searches for fields specified in ancestors
            // ------ FLAGS --------


            // Get private fields
            var privateList = new List<FieldInfo>();
            for (Type type = classTemplate.GetType(); type != null; type = type.BaseType)
                privateList.AddRange(type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
            FieldInfo[] privateFields = privateList.ToArray();
            FieldInfo[] publicFields = classTemplate.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.FlattenHierarchy);
            var fields = new List<FieldInfo>();
            fields.AddRange(privateFields);
            fields.AddRange(publicFields);

            var removeFields = new List<FieldInfo>();
            object[] attrs;

            foreach (FieldInfo fi in fields)
            {
                // Passing false for inherit means only an XmlIgnore placed on the field itself
                // excludes it.
                attrs = fi.GetCustomAttributes(typeof(XmlIgnoreAttribute), false);
                if (attrs.Length > 0)
                    removeFields.Add(fi);
            }
            // Removal runs in a second pass because the list cannot be modified while foreach is
            // enumerating it.
            foreach (FieldInfo fi in removeFields)
            {
                fields.Remove(fi);
            }
            return fields;
        }

        /// <summary>
        /// Returns false on any exception (malformed XML, a missing node, a bad copy) and when the
        /// root carries the rejected attribute. True means dst has been overwritten field by field
        /// from a newly deserialized instance of t.
        /// </summary>
        static public bool Load(object dst, string data, Type t)
        {
            try
            {
                var xml = new XmlDocument();
                xml.LoadXml(data);

                // FirstChild is the first node of the document, so the check expects the root
                // element to come first. For a non-element node, Attributes is null, and the
                // resulting exception makes Load return false.
                if (xml.FirstChild.Attributes[StringTable.Get(774970574)] != null)
                    return false;

                // Получаем поля класса, выявляем NotifyList и загружаем каждый по ID
                var xfields = GetPrivatePublicFields_sorted(dst);

                FieldInfo finfo = null;

                // Only fields whose type is exactly NotifyList<IndicatedItem> are rewritten. The
                // field name is used as the tag, and only the first element with that name
                // anywhere in the document is taken.
                foreach (FieldInfo inf in xfields)
                {
                    if (inf.FieldType != typeof(NotifyList<IndicatedItem>))
                        continue;
                    finfo = inf;

                    var fieldName = finfo.Name;

                    XmlNode fieldList = xml.GetElementsByTagName(fieldName)[0];
                    var list = new NotifyList<IndicatedItem>();
                    // Every child's inner text must parse as a Guid. One bad child clears the
                    // whole list, so that field's XML is left as it was instead of being half
                    // converted.
                    try
                    {     
                        if(fieldList != null)
                            foreach (XmlNode fieldIDNode in fieldList.ChildNodes)
                                list.Add(new IndicatedItem(new Guid(fieldIDNode.InnerText)));
                    }
                    catch (Exception)
                    {
                        list.Clear();
                    }
                    
                    // An empty list skips the rewrite. This covers a missing element, an element
                    // without children, or a parse failure.
                    if (list.Count != 0)
                    {
                        // The field element's namespace is passed as the default namespace, so the
                        // nodes imported below belong to the same namespace as the surrounding
                        // document.
                        var xs = new XmlSerializer(typeof(NotifyList<IndicatedItem>), fieldList.NamespaceURI);
                        var memoryStream = new MemoryStream();
                        xs.Serialize(memoryStream, list);
                        var xml2 = Encoding.UTF8.GetString(memoryStream.ToArray()).Replace(StringTable.Get(774967789), string.Empty);
                        var x2 = new XmlDocument();
                        x2.LoadXml(xml2);
                        // Почистить узлы
                        fieldList.RemoveAll();
                        // Перебросить их в наш xml
                        foreach (XmlNode node in x2.FirstChild.ChildNodes)
                        {
                            // RemoveAll cleared the element's children and attributes. The
                            // children of the serialized list's root are now imported into the
                            // original document and appended, so the element keeps its tag but
                            // takes the serializer's item layout.
                            var elNode = xml.ImportNode(node, true);
                            fieldList.AppendChild(elNode);
                        }

                        // data is refreshed after each rewritten field, so the final
                        // deserialization sees every rewrite, not just the last one.
                        data = xml.OuterXml;
                    }
                   
                    
                }




                var xmlSerializer = new XmlSerializer(t);
                var memoryStream2 = new MemoryStream();

                var values = Encoding.UTF8.GetBytes(data);

                memoryStream2.Write(values, 0, values.Length);
                // Rewinding is required; after Write the position is at the end, and Deserialize
                // would find no content.
                memoryStream2.Position = 0;

                var o = xmlSerializer.Deserialize(memoryStream2);

                // The fresh instance is copied into dst instead of being returned, so callers that
                // hold dst keep the same reference.
                return CopyData(o, dst);
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
