/*
 * Loads hardware device descriptions from an XML table and indexes them two ways: by numeric type
 * and then subtype, and by string key. The constructor reads an embedded resource stream and
 * passes it to LoadFromStream. LoadFromStream clears both indexes before parsing, so each load
 * replaces earlier contents. Each child of the single HWDevices element must give a type, subtype,
 * export key, group, name, key and description, each under one of two or three accepted attribute
 * names; the icon is optional. Lookups that miss return a newly built error description instead of
 * null.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using System;

namespace Core.DeviceTypes
{
    public class DevicesCollection
    {
        /// <summary>
        /// Outer key is the device type and inner key is the subtype. Only the first element seen
        /// for a given type and subtype pair is kept.
        /// </summary>
        private readonly Dictionary<int, Dictionary<int, DeviceDescription>> _devicesCollectionByTypes =
            new Dictionary<int, Dictionary<int, DeviceDescription>>();
        /// <summary>
        /// Holds only the first description seen for each key. A later element with a new type and
        /// subtype pair but a repeated key can be found by the pair but not by the key.
        /// </summary>
        private readonly Dictionary<string, DeviceDescription> _devicesCollectionByKeys = new Dictionary<string, DeviceDescription>();
        /// <summary>
        /// GetManifestResourceStream returns null when no resource has that name. LoadFromStream
        /// then leaves both indexes empty.
        /// </summary>
        private readonly Stream _devicesFileStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Core.DeviceTypes.DeviceTypesTable.xml");

        public DevicesCollection()
        {
            LoadFromStream(_devicesFileStream);
        }

        public void LoadFromStream(Stream xmlStream)
        {
            // Clearing comes before every early return, so a null stream or a missing root element
            // leaves the collection empty rather than stale.
            _devicesCollectionByTypes.Clear();
            _devicesCollectionByKeys.Clear();
            if (xmlStream == null)
            {
                return;
            }
            var xDoc = new XmlDocument();
            // With no resolver, Load does not fetch external DTDs or entities named in the
            // document.
            xDoc.XmlResolver = null;
            // Malformed XML throws here, outside the per-element try block, so the exception
            // reaches the caller, including the constructor.
            xDoc.Load(xmlStream);
            var nodeList = xDoc.GetElementsByTagName("HWDevices");
            // Nothing is loaded if there are zero HWDevices elements or more than one.
            if (nodeList.Count != 1)
            {
                return;
            }
            var nodeDevices = nodeList[0];
            // ChildNodes also yields comment and text nodes. Their Attributes is null, so the
            // first attribute lookup throws, the catch below handles it, and the node is skipped.
            foreach (XmlNode node in nodeDevices.ChildNodes)
            {
                // Any exception, such as Convert.ToInt32 failing on non-numeric text, skips only
                // the current element, and loading continues with the next one.
                try
                {
                    // Every required attribute either sets these values or skips the element with
                    // continue. So the 255 and 0 defaults never reach the indexes, and only
                    // defIcon can stay empty.
                    int type = 255, subType = 255, exportKey = 0;
                    string description = string.Empty, group = string.Empty, key = string.Empty, name = string.Empty, defIcon=string.Empty;

                    // The first attribute name listed wins. For example, type="3" addres="7" gives
                    // type 3.
                    if (node.Attributes["type"] != null)
                    {
                        type = Convert.ToInt32(node.Attributes["type"].InnerText);
                    }
                    else if (node.Attributes["addres"] != null)
                    {
                        type = Convert.ToInt32(node.Attributes["addres"].InnerText);
                    }
                    else
                    {
                        continue;
                    }

                    // Three alternative names are accepted for the subtype, checked in this order.
                    if (node.Attributes["subtype"] != null)
                    {
                        subType = Convert.ToInt32(node.Attributes["subtype"].InnerText);
                    }
                    else if (node.Attributes["subAddres"] != null)
                    {
                        subType = Convert.ToInt32(node.Attributes["subAddres"].InnerText);
                    }
                    else if (node.Attributes["contentType"] != null)
                    {
                        subType = Convert.ToInt32(node.Attributes["contentType"].InnerText);
                    }
                    else
                    {
                        continue;
                    }

                    if (node.Attributes["oldKey"] != null)
                    {
                        exportKey = Convert.ToInt32(node.Attributes["oldKey"].InnerText);
                    }
                    else if (node.Attributes["oldSubTypeKey"] != null)
                    {
                        exportKey = Convert.ToInt32(node.Attributes["oldSubTypeKey"].InnerText);
                    }
                    else
                    {
                        continue;
                    }

                    if (node.Attributes["group"] != null)
                    {
                        group = node.Attributes["group"].InnerText;
                    }
                    else if (node.Attributes["typeName"] != null)
                    {
                        group = node.Attributes["typeName"].InnerText;
                    }
                    else
                    {
                        continue;
                    }

                    if (node.Attributes["name"] != null)
                    {
                        name = node.Attributes["name"].InnerText;
                    }
                    else if (node.Attributes["addresName"] != null)
                    {
                        name = node.Attributes["addresName"].InnerText;
                    }
                    else
                    {
                        continue;
                    }

                    if (node.Attributes["key"] != null)
                    {
                        key = node.Attributes["key"].InnerText;
                    }
                    else if (node.Attributes["subTypeKey"] != null)
                    {
                        key = node.Attributes["subTypeKey"].InnerText;
                    }
                    else
                    {
                        continue;
                    }

                    if (node.Attributes["description"] != null)
                    {
                        description = node.Attributes["description"].InnerText;
                    }
                    else if (node.Attributes["subTypeDescription"] != null)
                    {
                        description = node.Attributes["subTypeDescription"].InnerText;
                    }
                    else
                    {
                        continue;
                    }
                    // The icon is the only attribute whose absence does not skip the element.
                    if (node.Attributes["icon"] != null)
                    {
                        defIcon = node.Attributes["icon"].InnerText;
                    }
                    else if (node.Attributes["contentImage"] != null)
                    {
                        defIcon = node.Attributes["contentImage"].InnerText;
                    }

                    if (!_devicesCollectionByTypes.ContainsKey(type))
                    {
                        _devicesCollectionByTypes.Add(type,
                                                      new Dictionary<int, DeviceDescription>());
                    }

                    // The block above has just added the type if it was missing, so this check
                    // always passes.
                    if (_devicesCollectionByTypes.ContainsKey(type))
                    {
                        var dictionary = _devicesCollectionByTypes[type];
                        // A duplicate type and subtype pair is ignored entirely, and its key is
                        // not indexed either.
                        if (!dictionary.ContainsKey(subType))
                        {
                            var deviceDescription = new DeviceDescription(type, subType, group, key, exportKey, name, description, defIcon);

                            dictionary.Add(subType, deviceDescription);
                            if (!_devicesCollectionByKeys.ContainsKey(key))
                            {
                                _devicesCollectionByKeys.Add(key, deviceDescription);
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// For example, if type 3 was loaded but has no subtype 9, the call returns an error
        /// description for (3, 9).
        /// </summary>
        public DeviceDescription GetDeviceDescription(int type, int subType)
        {
            if (_devicesCollectionByTypes.ContainsKey(type))
            {
                var subTypeCollection = _devicesCollectionByTypes[type];
                if (subTypeCollection.ContainsKey(subType))
                {
                    return subTypeCollection[subType];
                }
            }
            return GetErrorDeviceDescription(type, subType);
        }

        public DeviceDescription GetDeviceDescription(string key)
        {
            // Dictionary.ContainsKey throws ArgumentNullException for a null key.
            return (_devicesCollectionByKeys.ContainsKey(key)) ? _devicesCollectionByKeys[key] : GetErrorDeviceDescription(key);
        }

        public IEnumerable<DeviceDescription> GetDeviceDescriptions()
        {
            // The query is deferred, so it reflects the contents at enumeration time. Reloading or
            // clearing while enumerating makes the dictionary enumerator throw. It yields only
            // key-indexed entries.
            return _devicesCollectionByKeys.Select(s => s.Value);
        }

        /// <summary>
        /// A new object is built on every call and is never added to either index.
        /// </summary>
        public DeviceDescription GetErrorDeviceDescription(string key)
        {
            return new DeviceDescription(key);
        }

        public DeviceDescription GetErrorDeviceDescription(int type, int subType)
        {
            return new DeviceDescription(type, subType);
        }

        /// <summary>
        /// After this, every lookup returns error descriptions until LoadFromStream is called
        /// again.
        /// </summary>
        public void Clear()
        {
            _devicesCollectionByTypes.Clear();
            _devicesCollectionByKeys.Clear();
        }
    }
}
