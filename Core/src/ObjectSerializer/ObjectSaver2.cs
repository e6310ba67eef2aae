/*
 * Turns an object's instance fields into nested XML text and back, reading and writing the fields
 * through reflection. SaveObject writes a root element carrying the type's name and
 * assembly-qualified name, then one element per field built by WriteField, which picks a writer
 * from GetObjectType. Nested objects and array items recurse through new ObjectSaver2 instances.
 * Both LoadObject overloads read that layout back, taking array and list contents from LoadArray.
 * Every element and attribute name comes from StringTable.Get, so writer and readers must use the
 * same keys.
 */
using System;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.IO;
using System.Text;
using System.Xml.Serialization;
namespace Core.ObjectSerializer
{
    /// <summary>
    /// Holds no state of its own, so the recursive calls can use a fresh instance each time.
    /// </summary>
    public class ObjectSaver2
    {
        /// <summary>
        /// Builds a new object from text written by SaveObject. The type comes from the attribute
        /// that SaveObject fills with AssemblyQualifiedName, so Type.GetType can resolve it from
        /// another assembly. GetConstructor with an empty type list looks for a public
        /// parameterless constructor. Returns null when the text has no element named by key
        /// 774967793. Saved fields that the type lacks are skipped, and fields absent from the text
        /// keep the values the constructor gave them.
        /// </summary>
        public object LoadObject(string text)
        {
            var xml = new XmlDocument();
            xml.LoadXml(text);

            // GetElementsByTagName searches the whole document in document order, so index 0 is
            // the outermost class element even when nested objects add more elements with the same
            // name.
            var classNodes = xml.GetElementsByTagName(StringTable.Get(774967793));
            if (classNodes.Count == 0)
                return null;
            var fullClassName = classNodes[0].Attributes[StringTable.Get(774967690)].InnerText;
            var classType = Type.GetType(fullClassName);
            var obj = classType.GetConstructor(new Type[] { }).Invoke(new object[] { });

            // By the same document-order rule, index 0 is the root object's fields element, whose
            // children are the per-field elements written by WriteField.
            var objFieldsNodes = xml.GetElementsByTagName(StringTable.Get(774965664));
            if (objFieldsNodes.Count == 0)
                return false;

            var objFields = objFieldsNodes[0];

            foreach (XmlNode fieldNode in objFields.ChildNodes)
            {
                var fieldName = fieldNode.Attributes[StringTable.Get(774965687)].InnerText;
                var fieldValueType = fieldNode.Attributes[StringTable.Get(774967726)].InnerText;
                // Non-public fields are tried first and public ones second, the same two groups
                // that GetObjectFieldsInfo collects when saving.
                var field = obj.GetType().GetField(fieldName, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.FlattenHierarchy);

                if (field == null)
                {
                    field = obj.GetType().GetField(fieldName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.FlattenHierarchy);
                    if (field == null)
                    {
                        continue;
                    }
                }
                // The type-marker attribute picks the branch: key 774967736 marks an array,
                // 774967884 a list and 774967873 a nested object. Any other marker, including the
                // empty one that WriteSimpleField writes, falls to the simple-value branch.
                if (fieldValueType == StringTable.Get(774967736)) 
                {
                    if (fieldNode.ChildNodes[0] != null)
                    {
                        // The field element's first child is the wrapper written by
                        // WriteArrayOrList. LoadArray returns one entry per item, with simple
                        // values as strings and nested objects already built.
                        var fieldNodes = LoadArray(fieldNode.ChildNodes[0].OuterXml);
                        var fieldType = field.FieldType.GetElementType();
                        var valueArr = Array.CreateInstance(fieldType, fieldNodes.Length);
                        for(int i = 0; i < fieldNodes.Length; i++)
                        {
                            // Null entries come from items saved without a value; skipping them
                            // leaves that slot at the element type's default.
                            if (fieldNodes[i] == null)
                                continue;
                            fieldNodes[i] = Convert.ChangeType(fieldNodes[i], fieldType);
                            valueArr.SetValue(fieldNodes[i], i);
                        }
                        field.SetValue(obj, valueArr);
                    }
                }
                else if (fieldValueType == StringTable.Get(774967884))
                {
                    if (fieldNode.ChildNodes[0] != null)
                    {
                        var fieldNodes = LoadArray(fieldNode.ChildNodes[0].OuterXml);
                        var valueList = (IList)Activator.CreateInstance(field.FieldType);
                        var itemType = field.FieldType.GetGenericArguments()[0];
                        for (int i = 0; i < fieldNodes.Length; i++)
                        {
                            // Only strings are converted to the list's item type; objects already
                            // built by LoadArray, and nulls, are added unchanged. Example: for a
                            // List<int> field, the strings "3" and "7" become 3 and 7.
                            valueList.Add(fieldNodes[i] is string ? Convert.ChangeType(fieldNodes[i], itemType) : fieldNodes[i]);
                        }
                        field.SetValue(obj, valueList);
                    }
                }
                else if (fieldValueType == StringTable.Get(774967873))
                {
                    // loading object
                    var value = new ObjectSaver2().LoadObject(fieldNode.ChildNodes[0].OuterXml);
                    // setting object's field
                    field.SetValue(obj, value);
                }
                else
                {
                    // A missing value attribute or a failed conversion throws here and is
                    // swallowed. The field then keeps its constructor value and loading goes on
                    // with the next field.
                    try
                    {
                        var valuestr = fieldNode.Attributes[StringTable.Get(774965832)].InnerText;
                        // Enums need Enum.Parse because they are saved through ToString, and
                        // Convert.ChangeType does not convert to enum types.
                        var valueobj = field.FieldType.IsEnum ? Enum.Parse(field.FieldType, valuestr) : Convert.ChangeType(valuestr, field.FieldType);
                        field.SetValue(obj, valueobj);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return obj;
        }

        /// <summary>
        /// Returns the non-public instance fields followed by the public ones. SaveObject writes
        /// fields in this order, and the second LoadObject walks them in it too.
        /// </summary>
        public static List<FieldInfo> GetObjectFieldsInfo(object o)
        {
            var privateFields = o.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy);
            var publicFields = o.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.FlattenHierarchy);
            var fields = new List<FieldInfo>();
            fields.AddRange(privateFields);
            fields.AddRange(publicFields);
            return fields;
        }

        /// <summary>
        /// Fills an existing object from text written by SaveObject instead of creating one. For
        /// each of the object's fields it scans the saved field elements for a matching name;
        /// fields with no saved element stay as they are. Returns false when the text lacks the
        /// class or fields element. It also returns false at once when a matched element has no
        /// type-marker attribute, keeping any fields already set. A failed simple conversion makes
        /// the result false, but the remaining fields are still loaded.
        /// </summary>
        public bool LoadObject(string text, object obj)
        {
            var xml = new XmlDocument();
            xml.LoadXml(text);

            var classNodes = xml.GetElementsByTagName(StringTable.Get(774967793));
            if (classNodes.Count == 0)
                return false;

            var fields = GetObjectFieldsInfo(obj);           

            var objFieldsNodes = xml.GetElementsByTagName(StringTable.Get(774965664));
            if (objFieldsNodes.Count == 0)
                return false;

            var objFields = objFieldsNodes[0];
            var loaded = true;
            // The outer loop runs over the object's fields and the inner loop over the saved
            // elements, so each field scans every element. Each branch ends with break once its
            // match is handled.
            foreach(var field in fields)
            {
                foreach (XmlNode fieldNode in objFields.ChildNodes)
                {
                    var fieldName = fieldNode.Attributes[StringTable.Get(774965687)].InnerText;
                    if (fieldName != field.Name)
                        continue;
                    if (fieldNode.Attributes[StringTable.Get(774967726)] == null)
                    {
                        return false;
                    }
                    var fieldValueType = fieldNode.Attributes[StringTable.Get(774967726)].InnerText;

                    if (fieldValueType == StringTable.Get(774967736))
                    {
                        // An array element without child nodes leaves the field unchanged.
                        if (fieldNode.ChildNodes[0] == null)
                            break;
                        var fieldNodes = LoadArray(fieldNode.ChildNodes[0].OuterXml);
                        var fieldType = field.FieldType.GetElementType();
                        var valueArr = Array.CreateInstance(fieldType, fieldNodes.Length);
                        for (int i = 0; i < fieldNodes.Length; i++)
                        {
                            if (fieldNodes[i] != null)
                            {
                                fieldNodes[i] = Convert.ChangeType(fieldNodes[i], fieldType);
                                valueArr.SetValue(fieldNodes[i], i);
                            }
                        }
                        field.SetValue(obj, valueArr);
                        break;
                    }
                    if (fieldValueType == StringTable.Get(774967884))
                    {
                        if (fieldNode.ChildNodes[0] == null)
                            break;
                        var fieldNodes = LoadArray(fieldNode.ChildNodes[0].OuterXml);
                        var valueList = (IList)Activator.CreateInstance(field.FieldType);
                        var itemType = field.FieldType.GetGenericArguments()[0];
                        for (int i = 0; i < fieldNodes.Length; i++)
                        {
                            valueList.Add(fieldNodes[i] is string ? Convert.ChangeType(fieldNodes[i], itemType) : fieldNodes[i]);
                        }
                        field.SetValue(obj, valueList);
                        break;
                    }
                    if (fieldValueType == StringTable.Get(774967873))
                    {
                        // loading object
                        var value = new ObjectSaver2().LoadObject(fieldNode.ChildNodes[0].OuterXml);
                        // setting object's field
                        field.SetValue(obj, value);
                        break;
                    }
                    // Dictionary fields, which WriteDictionaryField marks with key 774968021, are
                    // not read back; the field keeps its current value.
                    if (fieldValueType == StringTable.Get(774968021))
                        break;
                    try
                    {
                        var valuestr = fieldNode.Attributes[StringTable.Get(774965832)].InnerText;
                        var valueobj = field.FieldType.IsEnum ? Enum.Parse(field.FieldType, valuestr) : Convert.ChangeType(valuestr, field.FieldType);
                        field.SetValue(obj, valueobj);
                        break;
                    }
                    catch (Exception)
                    {
                        // A conversion failure only clears the result flag; the break moves on to
                        // the next field instead of ending the load.
                        loaded = false;
                        break;
                    }
                }
            }
            return loaded;
        }

        /// <summary>
        /// Always returns true, so SaveObject passes every field from GetObjectFieldsInfo to
        /// WriteField.
        /// </summary>
        static private bool IsObjectSerializable(FieldInfo fi)
        {
            return true;
        }

        /// <summary>
        /// Writes the root element with the type's ToString name and its assembly-qualified name,
        /// then a fields element holding one XML fragment per field. WriteRaw inserts each fragment
        /// as text, without escaping it. Nested objects reach this method again through WriteField.
        /// </summary>
        public string SaveObject(object o)
        {
            var stringBuilder = new System.Text.StringBuilder();
            var stringWriter = new StringWriter(stringBuilder);
            var writer = new XmlTextWriter(stringWriter);
            writer.WriteStartElement(StringTable.Get(774967793));
            writer.WriteAttributeString(StringTable.Get(774964253), o.GetType().ToString());
            writer.WriteAttributeString(StringTable.Get(774967690), o.GetType().AssemblyQualifiedName);
            writer.WriteStartElement(StringTable.Get(774965664));
            var fields = GetObjectFieldsInfo(o);
            foreach (FieldInfo fi in fields)
            {
                if (!IsObjectSerializable(fi))
                    continue;
                // WriteField returns null for a simple or object field whose value is null, and
                // for class fields from the module excluded there. The loaders leave fields that
                // have no element untouched.
                var xmlNode = WriteField(fi, o);
                writer.WriteRaw(xmlNode);
            }
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.Close();
            stringWriter.Close();
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Sorts a type into the branch WriteField uses. Primitives and string are Simple and
        /// arrays are Array. A generic type is List or Dictionary when its ToString name contains
        /// the text from key 774967893 or 774967923. Other classes and interfaces, including
        /// unmatched generic classes, become Class. Remaining value types, such as enums, structs
        /// and decimal, become Simple and are written with ToString. Example: an enum is neither
        /// primitive nor class, so it is Simple and is read back with Enum.Parse.
        /// </summary>
        private static ObjectType GetObjectType(Type t)
        {
            if (t.IsPrimitive || t == typeof(string))
                return ObjectType.Simple;
            else if (t.IsArray)
                return ObjectType.Array;
            else if (t.IsGenericType)
            {
                if (t.ToString().Contains(StringTable.Get(774967893)))
                    return ObjectType.List;
                else if (t.ToString().Contains(StringTable.Get(774967923)))
                    return ObjectType.Dictionary;
            }
            if (t.IsClass || t.IsInterface)
                return ObjectType.Class;
            else
                return ObjectType.Simple;
        }

        /// <summary>
        /// Writes one field element with the name, the declared type, an empty type marker and the
        /// value's ToString text. Returns null when the field's value is null.
        /// </summary>
        private static string WriteSimpleField(FieldInfo fi, object o)
        {
            var stringBuilder = new System.Text.StringBuilder();
            var stringWriter = new StringWriter(stringBuilder);
            var writer = new XmlTextWriter(stringWriter);
            writer.WriteStartElement(StringTable.Get(774967847));
            writer.WriteAttributeString(StringTable.Get(774965687), fi.Name);
            writer.WriteAttributeString(StringTable.Get(774964253), fi.FieldType.ToString());
            if (fi.GetValue(o) == null)
            {
                return null;
            }
            // The empty marker is what sends both loaders into their simple-value branch.
            writer.WriteAttributeString(StringTable.Get(774967726), string.Empty);
            writer.WriteAttributeString(StringTable.Get(774965832), fi.GetValue(o).ToString());
            writer.WriteEndElement();
            writer.Close();
            stringWriter.Close();
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Writes a field element marked with key 774967873 whose content is the full SaveObject
        /// output for the field's value. The nested object therefore carries its own type name and
        /// can be rebuilt by LoadObject. Returns null for a null value.
        /// </summary>
        private static string WriteObjectField(FieldInfo fi, object o)
        {
            var stringBuilder = new System.Text.StringBuilder();
            var stringWriter = new StringWriter(stringBuilder);
            var writer = new XmlTextWriter(stringWriter);
            writer.WriteStartElement(StringTable.Get(774967847));
            writer.WriteAttributeString(StringTable.Get(774965687), fi.Name);
            writer.WriteAttributeString(StringTable.Get(774964253), fi.FieldType.ToString());
            if (fi.GetValue(o) == null)
            {
                return null;
            }
            writer.WriteAttributeString(StringTable.Get(774967726), StringTable.Get(774967873));
            writer.WriteAttributeString(StringTable.Get(774967867), StringTable.Get(774968001));
            var xmlObjectNode = new ObjectSaver2().SaveObject(fi.GetValue(o));
            writer.WriteRaw(xmlObjectNode);
            writer.WriteEndElement();
            writer.Close();
            stringWriter.Close();
            return stringBuilder.ToString();
        }

        private static string WriteArrayField(FieldInfo fi, object o)
        {
            return WriteArrayOrList(fi, o, ObjectType.Array);
        }

        private static string WriteListField(FieldInfo fi, object o)
        {
            return WriteArrayOrList(fi, o, ObjectType.List);
        }

        /// <summary>
        /// Writes a field element marked with key 774968021 around the same wrapper that arrays
        /// use, with a count attribute and one entry element per pair. Simple keys and values go
        /// into attributes; other keys and values are embedded as full SaveObject output, and a
        /// null value leaves only the key. A null dictionary yields a wrapper with no count and no
        /// entries, because the loop runs over an empty Hashtable.
        /// </summary>
        private static string WriteDictionaryField(FieldInfo fi, object o)
        {
            var stringBuilder = new System.Text.StringBuilder();
            var stringWriter = new StringWriter(stringBuilder);
            var writer = new XmlTextWriter(stringWriter);
            writer.WriteStartElement(StringTable.Get(774967847));
            writer.WriteAttributeString(StringTable.Get(774965687), fi.Name);
            writer.WriteAttributeString(StringTable.Get(774964253), fi.FieldType.ToString());
            writer.WriteAttributeString(StringTable.Get(774967726), StringTable.Get(774968021));
            writer.WriteStartElement(StringTable.Get(774967736)); // Array element
            var list = (IDictionary)fi.GetValue(o);
            if (list != null)
                writer.WriteAttributeString(StringTable.Get(774968036), list.Count.ToString());
            foreach(DictionaryEntry map in list ?? new Hashtable())
            {
                writer.WriteStartElement(StringTable.Get(774963440));
                if(GetObjectType(map.Key.GetType()) == ObjectType.Simple)
                    writer.WriteAttributeString(StringTable.Get(774963369), map.Key.ToString());
                else
                    writer.WriteRaw(new ObjectSaver2().SaveObject(map.Key));
                if (map.Value != null && GetObjectType(map.Value.GetType()) == ObjectType.Simple)
                    writer.WriteAttributeString(StringTable.Get(774965832), map.Value.ToString());
                else if (map.Value != null)
                    writer.WriteRaw(new ObjectSaver2().SaveObject(map.Value));
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.Close();
            stringWriter.Close();
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Shared writer for arrays and lists; in the output they differ only in the type marker,
        /// 774967736 or 774967884. The wrapper's count attribute holds the length. Each item gets
        /// an element with its zero-based index and a value-part element. That element holds a
        /// value attribute for a simple item, full SaveObject output for any other item, and
        /// nothing for null. Example: an int[] of {4, 9} gives count 2 and items 0 and 1 with
        /// values "4" and "9".
        /// </summary>
        private static string WriteArrayOrList(FieldInfo fi, object o, ObjectType objectType)
        {
            var stringBuilder = new System.Text.StringBuilder();
            var stringWriter = new StringWriter(stringBuilder);
            var writer = new XmlTextWriter(stringWriter);
            writer.WriteStartElement(StringTable.Get(774967847));
            writer.WriteAttributeString(StringTable.Get(774965687), fi.Name);
            writer.WriteAttributeString(StringTable.Get(774964253), fi.FieldType.ToString());
            if (objectType == ObjectType.Array)
                writer.WriteAttributeString(StringTable.Get(774967726), StringTable.Get(774967736));
            else if (objectType == ObjectType.List)
                writer.WriteAttributeString(StringTable.Get(774967726), StringTable.Get(774967884));
            writer.WriteStartElement(StringTable.Get(774967736)); // Array element

            // Starts empty, so a null field writes a wrapper with no count and no items. LoadArray
            // reads that as zero slots, so the loaders set the field to an empty array or list
            // rather than null.
            Array arr = new object[] { };
            if(fi.GetValue(o) != null)
                if (objectType == ObjectType.Array)
                {
                    writer.WriteAttributeString(StringTable.Get(774968036), ((Array)fi.GetValue(o)).Length.ToString());
                    arr = (Array)fi.GetValue(o);
                }
                else if (objectType == ObjectType.List)
                {
                    writer.WriteAttributeString(StringTable.Get(774968036), ((IList)fi.GetValue(o)).Count.ToString());
                    // Lists are copied into an object[] so that arrays and lists share the item
                    // loop below.
                    arr = new object[((IList)fi.GetValue(o)).Count];
                    ((IList)fi.GetValue(o)).CopyTo(arr, 0);
                }
            var count = 0;
            foreach (var el in arr)
            {
                writer.WriteStartElement(StringTable.Get(774963440)); // Array part of element
                writer.WriteAttributeString(StringTable.Get(774968059), count.ToString());
                writer.WriteStartElement(StringTable.Get(774967951)); // Value part of element
                // Because of this test, a value-part element carries exactly one attribute only
                // for a simple item, which is how LoadArray tells the cases apart.
                if (el != null && GetObjectType(el.GetType()) == ObjectType.Simple)
                    writer.WriteAttributeString(StringTable.Get(774965832), el.ToString());
                else if (el != null)
                    writer.WriteRaw(new ObjectSaver2().SaveObject(el));
                writer.WriteEndElement();
                writer.WriteEndElement();
                count++;
            }
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.Close();
            stringWriter.Close();
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Dispatches on GetObjectType of the declared field type, not on the runtime type of the
        /// value.
        /// </summary>
        private static string WriteField(FieldInfo fi, object o)
        {
            var fieldType = GetObjectType(fi.FieldType);
            if (fieldType == ObjectType.Simple)
            {
                return WriteSimpleField(fi, o);
            }
            else if (fieldType == ObjectType.Array)
            {
                return WriteArrayField(fi, o);
            }
            else if (fieldType == ObjectType.List)
            {
                return WriteListField(fi, o);
            }
            else if (fieldType == ObjectType.Dictionary)
            {
                return WriteDictionaryField(fi, o);
            }
            else if (fieldType == ObjectType.Class)
            {
                // Class fields whose type lives in the module named by key 774967936 are not
                // written at all.
                if (fi.FieldType.Module.Name == StringTable.Get(774967936))
                    return null;
                else
                    return WriteObjectField(fi, o);
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Reads the wrapper element written by WriteArrayOrList and returns its items as objects:
        /// simple values as their saved strings, everything else rebuilt by LoadObject. Returns
        /// null unless the text contains exactly one wrapper element.
        /// </summary>
        private static object[] LoadArray(string text)
        {
            var xml = new XmlDocument();
            xml.LoadXml(text);
            var nodeArray = xml.GetElementsByTagName(StringTable.Get(774967736));//array got items
            if (nodeArray.Count != 1)
                return null;
            var arrayNode = nodeArray[0];
            var countAttr = arrayNode.Attributes[StringTable.Get(774968036)];
            // Without a count attribute the result has zero slots.
            var count = countAttr == null ? 0 : Convert.ToInt32(countAttr.InnerText);
            var arr = new object[count];
            var itemParts = arrayNode.ChildNodes;
            var i = 0;
            foreach (XmlNode item in itemParts)
            {
                // Each item's first child is its value-part element.
                var itemPart = item.ChildNodes[0];
                // Exactly one attribute means the value attribute of a simple item. A null item
                // has no attributes, so LoadObject finds no class element in it and returns null,
                // which is how nulls survive the round trip. A complex item also has no attributes
                // but holds a nested class element.
                if (itemPart.Attributes.Count == 1) //regular object
                    arr[i] = itemPart.Attributes[StringTable.Get(774965832)].InnerText;
                else
                    arr[i] = new ObjectSaver2().LoadObject(itemPart.OuterXml); //complex object
                i++;
            }
            return arr;
        }
    }
}
