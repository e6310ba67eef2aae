/*
 * Keeps one shared registry of plugin types and builds instances from it. String keys map to info
 * types, and keys also map to device type and subtype codes. Info types map to tree node classes,
 * visualisers, programmers and commands. Register methods fill the dictionaries and collections;
 * lookup methods scan them and create objects by reflection. Registration must happen before
 * lookups. Clear empties the registries, and Dispose also empties the device collection and drops
 * the static instance, so the next Instance call starts an empty factory.
 */
#region usings

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Core.Commands;
using Core.DeviceTypes;
using Core.Programmers;
using Core.tree;
using Core.Visualizer;
using log4net;
using System.Windows.Forms;

#endregion

namespace Core
{
    public partial class DevFactory : IDisposable, IDevFactory
    {
        #region Statics

        /// <summary>
        /// Created eagerly when the class is first used. Dispose sets it back to null, and Instance
        /// then builds a new, empty factory.
        /// </summary>
        private static DevFactory instance = new DevFactory();

        #endregion

        #region Fields

        /// <summary>
        /// Maps a registration key to its info type. It is filled by RegisterCustomInfo and
        /// RegisterType, and Dictionary.Add throws ArgumentException on a repeated key.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<string, System.Type> _customInfos = new System.Collections.Generic.Dictionary<string, System.Type>();

        /// <summary>
        /// Maps a key to its type plus device type and subtype codes. Only the three-argument
        /// RegisterCustomInfo fills it, so keys registered without codes never match a type and
        /// subtype lookup.
        /// </summary>
        private readonly Dictionary<string, PluginDescription> _customTypes = new Dictionary<string, PluginDescription>();

        private readonly VisualiserCollection visualisers = new VisualiserCollection();

        private readonly ProgrammerCollection programmers = new ProgrammerCollection();

        private readonly CommandCollectionProxy commandCollection = new CommandCollectionProxy();

        /// <summary>
        /// Maps an info type to the tree node type shown for it. GetNodeInstanceForInfo also walks
        /// base types, so a registration for a base info type covers its subclasses.
        /// </summary>
        private readonly Dictionary<Type, Type> treeNodeForInfoDic = new Dictionary<Type, Type>();

        /// <summary>
        /// Not emptied by Clear, only by Dispose.
        /// </summary>
        private readonly DevicesCollection devicesCollection = new DevicesCollection();

        private bool _disposed;

        private readonly ImageList _iconList = new ImageList();

        #endregion

        #region Constructors

        #region C'Tor

        /// <summary>
        /// Private so that instances come only from the static field and Instance.
        /// </summary>
        private DevFactory()
        {}

        #endregion

        #endregion

        #region Static Methods

        public static DevFactory Instance
        {
            get
            {
                // After Dispose this creates a fresh factory with empty registries, so earlier
                // registrations are not carried over.
                if (instance == null) instance = new DevFactory();
                return instance; 
            }
        }
        #endregion

        #region Properts

        public IEnumerable<KeyValuePair<string, Type>> GetCustomInfos()
        {
            // Returns the live dictionary, so callers see later registrations.
            return _customInfos;
        }

        public ImageList TreeIconList
        {
            get { return _iconList; }
        }

        /// <summary>
        /// Passes through to the command collection proxy.
        /// </summary>
        public CollectionHolder CommandDescriptions
        {
            get { return commandCollection.CommandDescriptions; }
        }

        #endregion

        #region Methodes

        #region Register

        public List<string> GetCustomInfosKeys()
        {
            // Copies the keys into a new list, so changing the returned list does not touch the
            // registry.
            var keys = new string[_customInfos.Count];
            _customInfos.Keys.CopyTo(keys, 0);
            var returnList = new List<string>();
            returnList.AddRange(keys);
            return returnList;
        }

        public Dictionary<string, PluginDescription> GetCustomTypes()
        {
            return _customTypes;
        }

        public List<string> GetCustomInfosKeysByType(Type customInfoType)
        {
            KeyValuePair<string, Type> info;
            var ProgrammerList = new List<string>();

            foreach (var item in _customInfos)
            {
                info = item;
                // Matches only the direct base type, not the type itself or deeper ancestors. For
                // example, with A : B : C, a query for B returns A's key but a query for C does
                // not.
                if (info.Value.BaseType != customInfoType)
                    continue;

                ProgrammerList.Add(info.Key);
            }

            return ProgrammerList;
        }

        public string GetKeyByCustomInfoType(Type customInfoType)
        {
            // Uses exact type equality and returns the first key in dictionary enumeration order,
            // or null when none matches.
            return _customInfos.Where(info => info.Value == customInfoType).Select(info => info.Key).FirstOrDefault();
        }

        public bool GetCustomInfoTypeAndSubtypeByKey(string key, out int type, out int subtype)
        {
            DeviceDescription enty = devicesCollection.GetDeviceDescription(key);
            // Both codes are set to 0xFF for an unknown device. The method returns true on both
            // paths.
            if (enty.Unknown)
            {
                type = 0xFF;
                subtype = 0xFF;
                return true;
            }
            type = enty.Type;
            subtype = enty.SubType;
            return true;
        }

        public string GetCustomInfoKeyByTypeAndSubtype(int type, int subtype, bool allowUnknown)
        {
            KeyValuePair<string, PluginDescription> info;

            // Returns the first key whose type and subtype both match, in dictionary enumeration
            // order.
            foreach (var item in _customTypes)
            {
                info = item;
                if (info.Value.DeviceType != type)
                    continue;

                if (info.Value.DevicesubType == subtype)
                    return info.Key;
            }

            // Falls back to the "UNKNOWN" key only when the caller allows it and that key was
            // registered with codes; otherwise it throws with both codes.
            if (allowUnknown && _customTypes.ContainsKey("UNKNOWN"))
                return "UNKNOWN";
            
            throw new UnknownDeviceTypeException(type, subtype);
        }

        public string GetKeyByCustomInfoType(string customInfoType)
        {
            KeyValuePair<string, Type> info;

            foreach (var item in _customInfos)
            {
                info = item;
                // Compares against Type.ToString(), which for a non-generic type is the
                // namespace-qualified name.
                if (info.Value.ToString() != customInfoType)
                    continue;
                return info.Key;
            }
            return null;
        }

        /// <summary>
        /// Unlike the key lookup, this has no "UNKNOWN" fallback and returns null when no pair
        /// matches.
        /// </summary>
        public Type GetCustomInfoTypeByTypeSubType(byte deviceType, byte devicesubType)
        {
            KeyValuePair<string, PluginDescription> info;

            foreach (var item in _customTypes)
            {
                info = item;
                if (info.Value.DeviceType != deviceType)
                    continue;

                if (info.Value.DevicesubType == devicesubType)
                    return info.Value.Type;
            }
            return null;
        }

        public BaseCustomInfo GetCustomInfoByTypeSubType(byte deviceType, byte devicesubType)
        {
            return GetCustomInfoByTypeSubType(deviceType, devicesubType, null);
        }

        /// <summary>
        /// On a match it builds the registered type with its key set. Otherwise it builds
        /// defaultType, or the "UNKNOWN" type when defaultType is null, and stamps in the raw
        /// codes. Without an "UNKNOWN" registration it returns null even when defaultType is given.
        /// </summary>
        public BaseCustomInfo GetCustomInfoByTypeSubType(byte deviceType, byte devicesubType, Type defaultType)
        {
            KeyValuePair<string, PluginDescription> info;

            foreach (var item in _customTypes)
            {
                info = item;
                if (info.Value.DeviceType != deviceType)
                    continue;

                if (info.Value.DevicesubType == devicesubType)
                {
                    // The binding flags look up only a non-public, parameterless instance
                    // constructor, so registered info types are expected to declare one.
                    ConstructorInfo custructor = info.Value.Type.GetConstructor(BindingFlags.NonPublic | BindingFlags.CreateInstance | BindingFlags.Instance, null, new Type[] { }, null);
                    
                    BaseCustomInfo retInfo = (BaseCustomInfo)custructor.Invoke(new object[] { });
                    retInfo.Key = info.Key;
                    
                    return retInfo;
                }
            }

            if (_customTypes.ContainsKey("UNKNOWN"))
            {
                PluginDescription plugin = _customTypes["UNKNOWN"];

                // defaultType wins over the "UNKNOWN" plugin type. Either one is cast to
                // DeviceCustomInfo, and its Key is left unset on this path.
                Type type = defaultType ?? plugin.Type;

                ConstructorInfo custructor = type.GetConstructor(BindingFlags.NonPublic | BindingFlags.CreateInstance | BindingFlags.Instance, null, new Type[] { }, null);
                
                DeviceCustomInfo retInfo = (DeviceCustomInfo)custructor.Invoke(new object[] { });
                if (retInfo != null)
                {
                    // Keeps the device codes on the fallback object so the real type and subtype
                    // are not lost.
                    retInfo.SetType(deviceType);
                    retInfo.SetSubType(devicesubType);
                }
                
                return retInfo;
            }
            return null;
        }

        public BaseCustomInfo GetCustomInfoByKey(string key, Type defaultType)
        {
            // A null or empty key gives null before any lookup.
            if (string.IsNullOrEmpty(key))
                return null;
            Type type;
            
            if (!_customInfos.ContainsKey(key))
            {
                // An unregistered key gives null unless defaultType is given. In that case
                // defaultType is built and still gets the requested key.
                if (defaultType == null)
                    return null;
                type = defaultType;
            }
            else
                type = _customInfos[key];

            // Needs the same non-public parameterless constructor as the type and subtype lookups.
            ConstructorInfo custructor = type.GetConstructor(BindingFlags.NonPublic | BindingFlags.CreateInstance | BindingFlags.Instance, null, new Type[] { }, null);

            BaseCustomInfo retInfo = (BaseCustomInfo)custructor.Invoke(new object[] { });
            retInfo.Key = key;
            return retInfo;
        }

        public BaseCustomInfo GetCustomInfoByKey(string key)
        {
            return GetCustomInfoByKey(key, null);
        }

        public BaseCustomInfo GetCustomInfoByType(Type type)
        {
            // Builds an instance through the first key registered for exactly this type, or
            // returns null when none is registered.
            return _customInfos.Where(info => info.Value == type).Select(info => GetCustomInfoByKey(info.Key)).FirstOrDefault();
        }

        public Type GetCustomInfoTypeByKey(string title)
        {
            // Returns null for an unregistered title. A null title makes ContainsKey throw
            // ArgumentNullException.
            if (_customInfos.ContainsKey(title))
                return _customInfos[title];
            return null;
        }

        public void RegisterCustomInfo<T>(string key) where T : BaseCustomInfo
        {
            _customInfos.Add(key, typeof(T));
        }

        public void RegisterCustomInfo<T>(string key, byte type, byte subType) where T : BaseCustomInfo
        {
            // A repeated key throws here before _customTypes is touched, so neither dictionary
            // gets a partial entry.
            _customInfos.Add(key, typeof(T));
            if (!_customTypes.ContainsKey(key))
                _customTypes.Add(key, new PluginDescription(typeof(T), type, subType));
        }

        public void RegisterVisualiser<T, I>(VisualiserTypeEnum type) where T : BaseCustomInfo where I : BaseVisualiser, new()
        {
            visualisers.Add<T, I>(type);
        }

        public void RegisterCustomCommand<T, I>(Guid guid, string name, CommandType type, int viewMode) where T : BaseCustomInfo where I : BaseCommand
        {
            // The shorter overloads fill in order 0, no enabler or checker method, and Keys.None.
            commandCollection.Add<T, I>(guid, name, type, viewMode, 0, null, null, Keys.None);
        }

        public void RegisterCustomCommand<T, I>(Guid guid, string name, CommandType type, int viewMode, int order) where T : BaseCustomInfo where I : BaseCommand
        {
            commandCollection.Add<T, I>(guid, name, type, viewMode, order, null, null, Keys.None);
        }

        public void RegisterCustomCommand<T, I>(Guid guid, string name, CommandType type, int viewMode, int order, string enablerMethod) where T : BaseCustomInfo where I : BaseCommand
        {
            commandCollection.Add<T, I>(guid, name, type, viewMode, order, enablerMethod, null, Keys.None);
        }

        public void RegisterCustomCommand<T, I>(Guid guid, string name, CommandType type, int viewMode, int order, string enablerMethod, string checkerMethod, Keys shortcutKeys) where T : BaseCustomInfo where I : BaseCommand
        {
            commandCollection.Add<T, I>(guid, name, type, viewMode, order, enablerMethod, checkerMethod, shortcutKeys);
        }

        public void RegisterCustomCommand(Guid guid, Type InfoType, Type CommandType, string name, CommandType type, int viewMode, int order, string enablerMethod, string checkerMethod, Keys shortcutKeys, RunType runType)
        {
            commandCollection.Add(guid, InfoType, CommandType, name, type, viewMode, order, enablerMethod, checkerMethod, shortcutKeys, runType);
        }

        public void RegisterCustomCommand<T, I>(Guid guid, string name, CommandType type, List<int> viewModes)
            where T : BaseCustomInfo
            where I : BaseCommand
        {
            // Adds one entry per view mode under the same guid. An empty list registers nothing.
            foreach (int viewMode in viewModes)
                commandCollection.Add<T, I>(guid, name, type, viewMode, 0, null, null, Keys.None);
        }

        public void RegisterCustomCommand<T, I>(Guid guid, string name, CommandType type, List<int> viewModes, int order, string enablerMethod)
            where T : BaseCustomInfo
            where I : BaseCommand
        {
            foreach (int viewMode in viewModes)
                commandCollection.Add<T, I>(guid, name, type, viewMode, order, enablerMethod, null, Keys.None);
        }

        public void RegisterType<T>(string key) where T : DeviceCustomInfo
        {
            // Like the one-key RegisterCustomInfo, but limited to DeviceCustomInfo subclasses, and
            // it gives no type or subtype mapping.
            _customInfos.Add(key, typeof(T));
        }

        public void RegisterProgrammer<T, I>(string version) where T : BaseCustomInfo where I : BaseProgrammer
        {
            programmers.Add<T, I>(version);
        }

        public void RegisterTreeNodeForInfo<I, N>() where I : BaseCustomInfo where N : CustomTreeNode
        {
            // Adding the same info type twice throws ArgumentException.
            treeNodeForInfoDic.Add(typeof(I), typeof(N));
        }

        #endregion

        #region Get

        public BaseProgrammer GetProgrammer(System.Type type, string version)
        {
            return programmers.GetProgrammer(type, version);
        }

        public BaseProgrammer GetProgrammer(System.Type type)
        {
            return programmers.GetProgrammer(type);
        }

        public BaseProgrammer GetProgrammer(DeviceCustomInfo info)
        {
            BaseProgrammer Programmer = null;
            // The versioned name is the description key, then "_version", then the firmware
            // version. For key "K" and firmware 3 that is "K_version3".
            DeviceDescription description = devicesCollection.GetDeviceDescription(info.Type, info.SubType);

            if (description != null)
            {
                string version = string.Format("{0}_version{1}", description.Key, info.FirmwareVersion);
                Programmer = programmers.GetProgrammer(info.GetType(), version);
            }

            // Falls back to the "default" registration when no description or versioned programmer
            // exists. The result is null when neither exists.
            if (Programmer == null)
                Programmer = programmers.GetProgrammer(info.GetType(), "default");

            return Programmer;
        }

        public BaseVisualiser GetVisualiser(VisualiserTypeEnum visualiserType, Type type)
        {
            return visualisers.GetVisualiser(visualiserType, type);
        }

        public CustomTreeNode GetNodeInstanceForInfo(Type infoType)
        {
            Type infoTypeTemp = infoType;
            // Walks from the given type up through its base types. The first registered ancestor
            // decides the node type, and the walk ends at null after object.
            while (infoTypeTemp != null)
            {
                if (treeNodeForInfoDic.ContainsKey(infoTypeTemp))
                {
                    Type treeNodeType = treeNodeForInfoDic[infoTypeTemp];
                    // The node type needs a public parameterless constructor, because
                    // GetConstructor(Type[]) finds public constructors only.
                    CustomTreeNode node = (CustomTreeNode)treeNodeType.GetConstructor(new Type[] { }).Invoke(new object[] { });
                    // Records the requested type, not the matched ancestor. For info D : B with
                    // only B registered, the node is B's node type with InfoType set to D's name.
                    node.InfoType = infoType.ToString();
                    return node;
                }
                infoTypeTemp = infoTypeTemp.BaseType;
            }

            // Reached only when neither the type nor any ancestor has a tree node registered.
            throw new TreeNodeForInfoDontExisitsException(infoType);
        }

        public CustomTreeNode GetNodeInstanceForTypeAndSubtype(byte type, byte subtype)
        {
            string deviceKey = GetDevicesCollection().GetDeviceDescription(type, subtype).Key;
            // The dictionary indexer throws KeyNotFoundException when the device key was never
            // registered as a custom info.
            return GetNodeInstanceForInfo(_customInfos[deviceKey]);
        }

        public Type GetCustomInfoByFullType(string fullTypeName)
        {
            KeyValuePair<string, Type> info;

            foreach (var item in _customInfos)
            {
                info = item;
                // String.Equals does an ordinal, case-sensitive comparison of the full type names.
                if (!String.Equals(fullTypeName, info.Value.FullName))
                    continue;
                
                return info.Value;
            }
            return null;
        }

        public string GetCommandName(Guid commandGuid)
        {
            return commandCollection.GetCommandName(commandGuid);
        }

        public Type GetCommandType(Guid commandGuid)
        {
            return commandCollection.GetCommandType(commandGuid);
        }

        /// <summary>
        /// Returns null for an unknown guid.
        /// </summary>
        public BaseCommand GetCommand(Guid commandGuid)
        {
            Type type = commandCollection.GetCommandType(commandGuid);
            if (type == null) return null;
            string name = commandCollection.GetCommandName(commandGuid);
            // The command type must have a public constructor taking a single string, which
            // receives the registered name.
            BaseCommand result = (BaseCommand)type.GetConstructor(new Type[] { typeof(string) }).Invoke(new object[] { name });
            result.Guid = commandGuid;
            return result;
        }

        public bool GetCommandEnabled(Guid commandGuid, BaseCustomInfo info, int view)
        {
            return commandCollection.GetCommandEnabled(commandGuid, info, view);
        }

        public bool GetCommandCheckSate(Guid commandGuid, BaseCustomInfo info, int view)
        {
            return commandCollection.GetCommandCheckState(commandGuid, info, view);
        }

        public System.Windows.Forms.Keys GetCommandShortcutKeys(Guid commandGuid)
        {
            return commandCollection.GetCommandShortcutKeys(commandGuid);
        }

        public List<Guid> GetCommandsFromCustomInfo(Type infoType, CommandType commandType, int viewMode)
        {
            List<Guid> result = commandCollection.GetCommandsList(infoType, commandType, viewMode);
            return result;
        }

        public List<Guid> MergeActions(IEnumerable<PairNodes> nodes, CommandType commandType, int viewMode)
        {
            List<Guid> result = new List<Guid>();

            // An empty sequence gives an empty list.
            if (!nodes.Any()) return result;

            // Starts from the first node's commands and narrows the list by merging with each
            // node's list in turn, the first node included. A single node returns its list as is.
            result = GetCommandsFromCustomInfo(nodes.First().Node.Info.GetType(), commandType, viewMode);

            if (nodes.Count() == 1) return result;
            foreach (PairNodes node in nodes)
            {
                List<Guid> list = GetCommandsFromCustomInfo(node.Node.Info.GetType(), commandType, viewMode);
                result = MergeCommands(result, list);
            }

            return result;
        }

        /// <summary>
        /// Commands count as the same when their names and command types match, even with different
        /// guids, so commands registered separately per info type can merge. The guid from the
        /// first list is kept.
        /// </summary>
        public List<Guid> MergeCommands(List<Guid> actionList1, List<Guid> actionList2)
        {
            List<Guid> results = new List<Guid>();

            foreach (Guid guid1 in actionList1)
                foreach (Guid guid2 in actionList2)
                {
                    string name1 = GetCommandName(guid1);
                    string name2 = GetCommandName(guid2);
                    // Every matching pair adds guid1. So list1 [g1 "Copy"] and list2 [g2 "Copy",
                    // g3 "Copy"] give [g1, g1].
                    if (name1 == name2 && GetCommandType(guid1) == GetCommandType(guid2))
                        results.Add(guid1);
                }

            return results;
        }

        public DevicesCollection GetDevicesCollection()
        {
            return devicesCollection;
        }
        #endregion

        #endregion

        #region Dispose

        /// <summary>
        /// Empties all registries except the device collection and the icon list. The factory stays
        /// the current singleton.
        /// </summary>
        public void Clear()
        {
            _customInfos.Clear();
            _customTypes.Clear();
            visualisers.Clear();
            programmers.Clear();
            commandCollection.Clear();
            treeNodeForInfoDic.Clear();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Empties the device collection as well and drops the static reference, so Instance
        /// afterwards returns a different, empty factory.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            Clear();
            devicesCollection.Clear();
            instance = null;
        }
        #endregion

        public partial class UnknownDeviceTypeException : Exception
        {
            /// <summary>
            /// Holds the codes that failed to match so callers can report or handle them.
            /// </summary>
            public int Type { get; set; }
            public int Subtype { get; set; }

            /// <summary>
            /// The message includes the codes as "type:subtype".
            /// </summary>
            public UnknownDeviceTypeException(int type, int subtype)
                : base(string.Format("Неизвестный тип устройства {0}:{1}", type, subtype))
            {
                Type = type;
                Subtype = subtype;
            }
        }

        /// <summary>Для типа информации не зарегистрирован тип узла дерева.</summary>
        public class TreeNodeForInfoDontExisitsException : Exception
        {
            /// <summary>
            /// The message includes the info type's name.
            /// </summary>
            public TreeNodeForInfoDontExisitsException(Type infoType)
                : base("Не зарегистрирован узел дерева для " + infoType)
            {
            }
        }

        /// <summary>Префикс пространства имён XML для информаций старых версий.</summary>
        public string Namespace
        {
            get { return "core"; }
        }

    }
}
