using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Core;
using Core.Common;
using Core.ConfigCreation;
using Core.Events;
using Core.Managment;
using Core.tree;
using Core.tree.TreeBuilders;
using Core.tree.Utils;
using DataManager.Events;
using DataManager.Model;
using DataManager.Model.TreeBuilders;
using DataManager.Utils;

namespace DataManager
{
    /// <summary>
    /// Модель данных: дерево конфигурации (корень, системы, сегменты, устройства),
    /// операции над его узлами, загрузка и сохранение проекта.
    /// </summary>
    public partial class DataModel : IDataModel
    {
        /// <summary>Тип устройств конфигурации в таблице типов (корень, система, сегмент - подтипы 0, 1, 2).</summary>
        private const byte ConfigurationDeviceType = 253;

        private CustomTreeNode root;
        /// <summary>
        /// The default builder until SetModelType replaces it.
        /// </summary>
        private TreeBuilder treeBuilder = new SystemTreeBuilder();
        private BuilderTypeEnum modelType = BuilderTypeEnum.SystemTreeBuilder;
        private DataModelStatus state = DataModelStatus.Empty;
        private CustomTreeNode selectedNode;
        /// <summary>
        /// -1 means no view mode has been chosen yet.
        /// </summary>
        private int lastSelectedViewMode = -1;
        /// <summary>
        /// A counter, so nested Stop/Resume pairs balance.
        /// </summary>
        private int selectionStops;
        /// <summary>
        /// Depth of nested DeleteNode calls. Only the outermost one raises delete events.
        /// </summary>
        private int deleting;
        private readonly Dictionary<string, int> parsers = new Dictionary<string, int>();

        #region Actions

        /// <summary>Добавить в дерево созданный узел (с его потомками) под его родителя.</summary>
        public void AddNode(object sender, CustomTreeNode node)
        {
            if (node == null) return;
            // ParentNode is the model link and Parent the WinForms one. The node is attached only
            // if it is not already in a collection.
            if (node.ParentNode != null && node.Parent == null)
                node.ParentNode.Nodes.Add(node);
            // The subtree goes through the visitor with the Add command before listeners are told.
            Visitor.Run(this, node, DataManagerCommand.Add, this);
            OnNodesAdded(sender, node);
        }

        /// <summary>Перенести (вставить) узлы под узел guid.</summary>
        public void AddNodes(Guid guid, TreeNodeCollection nodes)
        {
            CustomTreeNode parent = GetNode(guid);
            if (parent == null) return;
            // Copied to an array because Remove changes the source collection during the loop.
            foreach (CustomTreeNode node in nodes.Cast<TreeNode>().OfType<CustomTreeNode>().ToArray())
            {
                if (node.Parent != null)
                    node.Remove();
                node.ParentNode = parent;
                node.ParentGuid = parent.Guid;
                // The parent itself is taken when it is a system or segment. Otherwise its own is
                // inherited, and it becomes Guid.Empty when there is none.
                node.System = parent as SystemTreeNode ?? parent.System;
                node.SystemGuid = node.System != null ? node.System.Guid : Guid.Empty;
                node.Segment = parent as SegmentTreeNode ?? parent.Segment;
                node.SegmentGuid = node.Segment != null ? node.Segment.Guid : Guid.Empty;
                AddNode(this, node);
            }
        }

        /// <summary>Создать узел по ключу типа под узлом guid и добавить его, если func его принимает.</summary>
        public void AddNode(object sender, Guid guid, string name, string key, Func<CustomTreeNode, bool> func)
        {
            CustomTreeNode parent = GetNode(guid);
            if (parent == null) return;
            CustomTreeNode node = treeBuilder.AddNode(parent, name, key);
            // A null func accepts the node. A rejected node is neither attached nor passed to the
            // visitor.
            if (node != null && (func == null || func(node)))
                AddNode(sender, node);
        }

        public void NodeEdited(object sender, Guid guid, string name)
        {
            CustomTreeNode node = GetNode(guid);
            if (node == null) return;
            treeBuilder.RenameNode(node, name);
            if (NodeEdit != null)
                NodeEdit(sender, new DataEvent(guid, node.ParentGuid, node.GetType()));
            if (NodeChange != null)
                NodeChange(sender, new DataNodeChangeEvent(guid));
            DoneSomethingEmit(sender);
        }

        public CustomTreeNode GetSelectedNode()
        {
            return selectedNode;
        }

        public int GetLastSelectedViewMode()
        {
            return lastSelectedViewMode;
        }

        public void SelectNode(object sender, CustomTreeNode customNode, int viewMode)
        {
            // While stopped, selections are dropped, not queued.
            if (selectionStops > 0) return;
            selectedNode = customNode;
            lastSelectedViewMode = viewMode;
            if (NodeSelect != null)
                NodeSelect(sender, NodeEvent(customNode));
        }

        /// <summary>Снять выделение узла.</summary>
        public void DropSelectNode(object sender)
        {
            // Clearing the selection keeps the last view mode.
            SelectNode(sender, null, lastSelectedViewMode);
        }

        public void NodeLinksChange(Guid guid, IEnumerable<Guid> reason)
        {
            CustomTreeNode node = GetNode(guid);
            if (node == null) return;
            if (NodeLinksChanged != null)
                NodeLinksChanged(this, NodeEvent(node));
            // The node's own guid comes first, then the reasons. A null reason list is allowed.
            InvalidateNode(this, new[] { guid }.Concat(reason ?? Enumerable.Empty<Guid>()));
        }

        /// <summary>Связи узла изменились из-за одного узла.</summary>
        public void NodeLinksChange(Guid guid, Guid reason)
        {
            NodeLinksChange(guid, new[] { reason });
        }

        /// <summary>Удалить узел с его потомками.</summary>
        public void DeleteNode(object sender, CustomTreeNode customNode)
        {
            // A null or unregistered node is ignored, so repeated deletes do nothing.
            if (customNode == null || !ContainsKey(customNode.Guid)) return;
            // Only the outermost call lists the subtree and raises Before/After events. The list
            // is taken before the visitor runs.
            List<TypedGuid> removed = deleting == 0 ? Subtree(customNode).Select(n => new TypedGuid(n.Guid, n.GetType())).ToList() : null;
            if (removed != null && BeforeNodeDelete != null)
                BeforeNodeDelete(sender, new DataNodesDeleteEvent(removed));
            // The finally keeps the counter balanced if the visitor throws.
            deleting++;
            try
            {
                Visitor.Run(this, customNode, DataManagerCommand.Delete, this);
            }
            finally
            {
                deleting--;
            }
            // The node leaves the WinForms tree only after the visitor has run.
            if (customNode.Parent != null)
                customNode.Remove();
            if (removed == null) return;
            if (AfterNodeDelete != null)
                AfterNodeDelete(sender, new DataNodesDeleteEvent(removed));
            DoneSomethingEmit(sender);
        }

        public void DeleteNodes(object sender, IEnumerable<TypedGuid> delNodes)
        {
            // The list is copied first. A node already gone as part of an earlier subtree gives
            // null, and DeleteNode ignores it.
            foreach (TypedGuid typedGuid in delNodes.ToList())
                DeleteNode(sender, GetNode(typedGuid.Guid));
        }

        public void ChangeView(object sender, CustomTreeNode customNode, int viewMode)
        {
            lastSelectedViewMode = viewMode;
            if (NodeChangeView != null)
                NodeChangeView(sender, NodeEvent(customNode));
        }

        public void DoubleClickEmit(object sender, Guid nodeGuid)
        {
            if (DoubleClickEmited != null)
                DoubleClickEmited(sender, new DoubleClickEvent(nodeGuid));
        }

        #endregion

        #region Load/Save

        [Obsolete]
        public void BeforeLoadProjectBsl(object sender)
        {
            if (BeforeLoadProjectEvent != null)
                BeforeLoadProjectEvent(sender, EventArgs.Empty);
        }

        [Obsolete]
        public void AfterLoadProjectBsl(object sender)
        {
            if (AfterLoadProjectEvent != null)
                AfterLoadProjectEvent(sender, EventArgs.Empty);
        }

        /// <summary>Данные узлов изменились извне: узлы перерисовываются.</summary>
        public void ReloadInfo(IEnumerable<Guid> infos)
        {
            // Unknown guids are dropped, and only the rest are redrawn.
            List<Guid> guids = infos.Where(ContainsKey).ToList();
            if (BeforeLoadInfos != null) BeforeLoadInfos();
            foreach (Guid guid in guids)
                if (NodeChange != null)
                    NodeChange(this, new DataNodeChangeEvent(guid));
            if (AfterLoadInfos != null) AfterLoadInfos();
            InvalidateNode(this, guids);
        }

        public void StopSelections(object sender)
        {
            selectionStops++;
        }

        public void ResumeSelections(object sender)
        {
            // Never goes below zero, so an extra Resume is ignored.
            if (selectionStops > 0) selectionStops--;
        }

        public void InvalidateNode(object sender, IEnumerable<Guid> nodes)
        {
            if (NodesInvalidate != null)
                NodesInvalidate(sender, new NodesArgs(nodes));
        }

        public void DoneSomethingEmit(object sender)
        {
            if (DoneSomething != null)
                DoneSomething(sender, EventArgs.Empty);
        }

        /// <summary>
        /// Новый проект: корень, система и сегмент (типы из таблицы типов устройств, зарегистрированные плагином).
        /// </summary>
        public void NewProject(BuilderTypeEnum systemType)
        {
            if (BeforeLoadProject != null) BeforeLoadProject();
            // Clear must come before SetModelType and before the new nodes are passed to the
            // visitor.
            Clear();
            SetModelType(systemType);

            DevFactory factory = DevFactory.Instance;
            // Root, system and segment come from type 253 with subtypes 0, 1 and 2.
            CustomTreeNode newRoot = treeBuilder.AddNode(factory.GetCustomInfoKeyByTypeAndSubtype(ConfigurationDeviceType, 0, false));
            CustomTreeNode system = treeBuilder.AddNode(newRoot, string.Empty, factory.GetCustomInfoKeyByTypeAndSubtype(ConfigurationDeviceType, 1, false));
            // The system is attached before the visitor runs so it goes through with the root.
            newRoot.Nodes.Add(system);
            root = newRoot;
            Visitor.Run(this, root, DataManagerCommand.Add, this);

            // система наполняет новую конфигурацию сама (плагин: сегмент с его приборами), иначе - пустой сегмент
            ((Core.DeviceTypes.System)system.Info).CreateNewProject();
            // This checks the segment registry, so a segment the system created counts only once
            // registered.
            if (!segments.Any())
            {
                CustomTreeNode segment = treeBuilder.AddNode(system, string.Empty, factory.GetCustomInfoKeyByTypeAndSubtype(ConfigurationDeviceType, 2, false));
                AddNode(this, segment);
            }
            // System users are added after the segment exists.
            AddSystemUsers(system);
            if (AfterLoadProject != null) AfterLoadProject();
        }

        /// <summary>Загрузить проект из файла.</summary>
        public bool LoadProject(string fileName, BaseManagmentInfo mInfo)
        {
            string text = File.ReadAllText(fileName, Encoding.UTF8);
            // файл, который построитель дерева не прочтёт (не XML, корень не <file> конфигурации), открытую модель не трогает
            var doc = new XmlDocument { XmlResolver = null };
            try { doc.LoadXml(text); }
            catch (XmlException) { return false; }
            // A rejected file returns before the state, event or Clear, so the open model stays
            // intact.
            if (doc.DocumentElement.Name != "file")
                return false;
            // The order is: state, event, Clear, then builder type from the header, then load.
            SetState(this, DataModelStatus.Opening);
            if (BeforeLoadProject != null) BeforeLoadProject();
            Clear();
            SetModelType(ReadSystemType(doc));
            CustomTreeNode loaded;
            // The holder is disposed when the block ends, even if loading throws.
            using (ConfigModeSingle.GetHolder())
            {
                loaded = treeBuilder.LoadStructure(text, LoadingTypes.Loading, mInfo);
            }
            // The loaded root is detached from any parent it came with.
            if (loaded.Parent != null)
                loaded.Remove();
            root = loaded;
            Visitor.Run(this, root, DataManagerCommand.Add, this);
            if (AfterLoadProject != null) AfterLoadProject();
            return true;
        }

        /// <summary>Применить (открыть) построенный или загруженный проект: модель готова к работе.</summary>
        public void ApplyProject()
        {
            // NewProject and LoadProject leave the state alone. Only this sets Browse and rebuilds
            // views.
            SetState(this, DataModelStatus.Browse);
            RebuildTree(this);
        }

        /// <summary>Перестроить представления дерева.</summary>
        public void RebuildTree(object sender)
        {
            if (root != null && DataNew != null)
                DataNew(sender, new DataEvent(root.Guid, Guid.Empty, root.GetType()));
        }

        /// <summary>Сохранить проект в файл.</summary>
        public void SaveProject(string fileName, BaseManagmentInfo mInfo)
        {
            if (BeforeSaveProject != null) BeforeSaveProject(this, EventArgs.Empty);
            SaveProjectInRawFormat(fileName, mInfo);
            if (AfterSaveProject != null) AfterSaveProject(this, EventArgs.Empty);
        }

        /// <summary>Записать структуру проекта в файл, без событий сохранения.</summary>
        public void SaveProjectInRawFormat(string fileName, BaseManagmentInfo mInfo)
        {
            // modelType goes into the header, so a later load picks the same builder.
            var version = new FileVersion
            {
                BFVersion = "1",
                ProgrammType = Path.GetFileNameWithoutExtension(Application.ExecutablePath),
                ProgrammVersion = Application.ProductVersion,
                SystemType = modelType,
                SupportVersion = "1"
            };
            File.WriteAllText(fileName, treeBuilder.SaveStructure(root, version, mInfo), Encoding.UTF8);
        }

        #endregion

        #region Queries

        public IEnumerable<CustomTreeNode> GetPlanarDataModel()
        {
            // A live view of the registry, not a copy.
            return nodes.Values;
        }

        public BuilderTypeEnum GetModelType()
        {
            return modelType;
        }

        public TreeBuilder GetTreeBuilder()
        {
            return treeBuilder;
        }

        public CustomTreeNode GetNode(Guid guid)
        {
            CustomTreeNode node;
            return nodes.TryGetValue(guid, out node) ? node : null;
        }

        /// <summary>Узел сегмента segmentGuid, записанный в строке InfoID таблицы сегмента.</summary>
        public CustomTreeNode GetNode(Guid segmentGuid, int InfoID)
        {
            SegmentTreeNode segment = GetSegmentNode(segmentGuid);
            // Null when the segment is unknown or has no row InfoID.
            return segment != null && segment.IsContainsGuidFromID(InfoID) ? GetNode(segment.GetGuidFromID(InfoID)) : null;
        }

        public CustomTreeNode GetRootNode()
        {
            return root;
        }

        public List<CustomTreeNode> GetSegments()
        {
            return segments.Values.Cast<CustomTreeNode>().ToList();
        }

        public IEnumerable<Guid> GetGlobalPartiotionGroups()
        {
            return globalGroups.Keys.ToList();
        }

        public IEnumerable<KeyValuePair<Guid, GlobalPartitionGroupTreeNode>> GetGlobalPartiotionGroupsEnum()
        {
            return globalGroups;
        }

        /// <summary>Глобальная группа с номером, на который ссылается группа разделов сегмента.</summary>
        public GlobalPartitionGroupTreeNode GetGlobalGroupForPartGroup(LonPartitionGroupTreeNode node)
        {
            int number = node.PartitionGroupInfo.GlobalNumber;
            // The first group with that number, or null if none.
            return globalGroups.Values.FirstOrDefault(group => group.Info.Number == number);
        }

        /// <summary>Удалить глобальную группу, если на неё ссылалась только эта группа разделов.</summary>
        public void RemoveGlobalGroupIfLast(LonPartitionGroupTreeNode node)
        {
            GlobalPartitionGroupTreeNode global = GetGlobalGroupForPartGroup(node);
            if (global == null) return;
            int number = node.PartitionGroupInfo.GlobalNumber;
            // The global group is deleted only if no other registered partition group uses the
            // same global number.
            if (!nodes.Values.OfType<LonPartitionGroupTreeNode>().Any(group => group != node && group.PartitionGroupInfo.GlobalNumber == number))
                DeleteNode(this, global);
        }

        public CustomTreeNode GetNodeByNid(string nid)
        {
            CustomTreeNode node;
            return nid != null && nids.TryGetValue(nid, out node) ? node : null;
        }

        public bool AddNid(string nid, CustomTreeNode node)
        {
            // An existing nid is kept, and false is returned.
            if (NIDExists(nid)) return false;
            NIDRegister(nid, node);
            return true;
        }

        public bool DelNid(string nid)
        {
            return nids.Remove(nid);
        }

        public DataModelStatus GetState()
        {
            return state;
        }

        public void SetState(object sender, DataModelStatus newSatus)
        {
            // The event fires even when the state is unchanged.
            state = newSatus;
            if (DataModelStatusChanged != null)
                DataModelStatusChanged(sender, new ModelStatus(newSatus));
        }

        public HWServerData GetHWServerDataById(int serverID)
        {
            return GetHWServersData().FirstOrDefault(server => server.ID == serverID);
        }

        /// <summary>Серверы аппаратуры, которые знают узлы конфигурации.</summary>
        public IEnumerable<HWServerData> GetHWServersData()
        {
            // an info still held as loaded XML is not read here: reading it (a segment's HWServer) asks for the servers again
            return nodes.Values.Where(node => string.IsNullOrEmpty(node.LoadedData)).Select(node => node.Info)
                .OfType<IHWServerListRetreiver>().SelectMany(info => info.GetHWServersData()).ToList();
        }

        /// <summary>Журнал событий модель конфигурации не хранит: события сохраняет менеджер событий.</summary>
        public void SaveEvents(IEnumerable<CustomEventDescriptor> events)
        {
        }

        public IDictionary<string, int> GetParsers()
        {
            return parsers;
        }

        public void AddParser(string parserClassName, int ID)
        {
            // The same class name again replaces its ID.
            parsers[parserClassName] = ID;
        }

        public void Dispose()
        {
            // Registries and root are emptied before Destroy is raised.
            Clear();
            root = null;
            if (Destroy != null)
                Destroy(this, EventArgs.Empty);
        }

        #endregion

        #region Helpers

        private static IEnumerable<CustomTreeNode> Subtree(CustomTreeNode node)
        {
            var inspector = new TreeInspector(node);
            // Lazy: the tree is walked when the result is enumerated. Non-custom nodes are
            // skipped, but their descendants are not.
            while (inspector.GetNext())
                if (inspector.Current != null)
                    yield return inspector.Current;
        }

        private DataEvent NodeEvent(CustomTreeNode node)
        {
            // A null node gives empty guids and no type.
            return node == null ? new DataEvent(Guid.Empty, Guid.Empty) : new DataEvent(node.Guid, node.ParentGuid, node.GetType());
        }

        private void OnNodesAdded(object sender, CustomTreeNode node)
        {
            if (NodeAdd != null)
                NodeAdd(sender, new DataNodesAddEvent(Subtree(node).Select(n => new PairGuids(n.Guid, n.ParentGuid))));
            DoneSomethingEmit(sender);
        }

        /// <summary>
        /// Группа системных пользователей с корневым пользователем конфигурации (номер 2047, HWUser.RootMode),
        /// под которым программы входят в конфигурацию; тип пользователя - зарегистрированный плагином.
        /// </summary>
        private void AddSystemUsers(CustomTreeNode system)
        {
            DevFactory factory = DevFactory.Instance;
            // The first HWUser-derived type in enumeration order is used.
            string userKey = factory.GetCustomInfos().Where(p => typeof(HWUser).IsAssignableFrom(p.Value)).Select(p => p.Key).FirstOrDefault();
            CustomTreeNode group = treeBuilder.AddNode(system, string.Empty, SystemUserGroupKey);
            // Without a group or a user type, nothing is added, not even the group.
            if (group == null || userKey == null)
                return;
            CustomTreeNode user = treeBuilder.AddNode(group, string.Empty, userKey);
            // AddNode already assigned a number. It is overwritten with 2047, and RenameNode
            // refreshes the address.
            user.Info.Number = RootUserNumber;
            ((HWUser)user.Info).PasswordType = PasswordType.STATIC; // корневой пользователь - с цифровым паролем (HWUser.PasswordTypeRoot)
            user.RenameNode(user.CustomName, false);
            // The user is attached before the group is added, so one AddNode covers both.
            group.Nodes.Add(user);
            AddNode(this, group);
        }

        /// <summary>Ключ группы системных пользователей (SystemTreeNode строит для него SYSUserGroupTreeNode).</summary>
        private const string SystemUserGroupKey = "Группа системных пользователей";

        private const int RootUserNumber = 2047;

        private void SetModelType(BuilderTypeEnum type)
        {
            // The event fires only on a real change, but the builder is always recreated.
            if (ModelTypeChangingItem != null && type != modelType)
                ModelTypeChangingItem(type);
            modelType = type;
            // GUARD equals MshsSystemTreeBuilder, so it also gets the Mshs builder. Every other
            // type gets SystemTreeBuilder.
            treeBuilder = type == BuilderTypeEnum.MshsSystemTreeBuilder || type == BuilderTypeEnum.ArchiveBshs || type == BuilderTypeEnum.ArchiveMshs
                ? new MshsSystemTreeBuilder()
                : new SystemTreeBuilder();
        }

        /// <summary>Тип системы из заголовка файла (&lt;version&gt;&lt;stype&gt;).</summary>
        private BuilderTypeEnum ReadSystemType(XmlDocument doc)
        {
            XmlNodeList types = doc.GetElementsByTagName("stype");
            BuilderTypeEnum type;
            // A missing or unparsable <stype> keeps the current type. Enum.TryParse also accepts
            // numbers.
            return types.Count > 0 && Enum.TryParse(types[0].InnerText, out type) ? type : modelType;
        }

        private void Clear()
        {
            // The parsers and the last view mode survive Clear.
            nodes.Clear();
            segments.Clear();
            nids.Clear();
            globalGroups.Clear();
            selectedNode = null;
            root = null;
        }

        #endregion

        #region Events

        public event EventHandler<DataEvent> DataNew;
        [Obsolete]
        public event EventHandler Destroy;
        public event EventHandler<DataEvent> NodeEdit;
        public event EventHandler<DataNodesAddEvent> NodeAdd;
        public event EventHandler<DataEvent> NodeSelect;
        public event EventHandler<DataEvent> NodeLinksChanged;
        public event EventHandler<DataEvent> NodeChangeView;
        public event EventHandler<DataNodesDeleteEvent> BeforeNodeDelete;
        public event EventHandler<DataNodesDeleteEvent> AfterNodeDelete;
        public event ModelTypeChanging ModelTypeChangingItem;
        public event EventHandler<DataNodeChangeEvent> NodeChange;
        public event EventHandler<NodesArgs> NodesInvalidate;
        public event EventHandler<ModelStatus> DataModelStatusChanged;
        public event EventHandler<DoubleClickEvent> DoubleClickEmited;
        public event EventHandler DoneSomething;
        [Obsolete]
        public event EventHandler BeforeLoadProjectEvent;
        [Obsolete]
        public event EventHandler AfterLoadProjectEvent;
        public event Action BeforeLoadProject;
        public event Action AfterLoadProject;
        public event Action BeforeLoadInfos;
        public event Action AfterLoadInfos;
        public event EventHandler BeforeSaveProject;
        public event EventHandler AfterSaveProject;

        #endregion
    }
}
