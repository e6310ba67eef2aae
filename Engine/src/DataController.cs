/*
 * Wraps the tree data model with the operations the rest of the engine calls. These are lookups of
 * segments, devices, users, partitions and relay groups by Guid or number, adding and deleting
 * nodes, selection, project load, save and import, and user login. Tree changes are grouped in
 * counted transactions: the outermost StartTransaction saves the model state and snapshots the
 * project to a temporary raw file, and nested starts only raise the count. The matching
 * CommitTransaction, or a RollbackTransaction, ends it, restores the saved state and deletes the
 * snapshot. Most lookups scan a segment node's direct children; a few walk a whole subtree with
 * TreeInspector. Applying a project and setting the current user go together: except on the
 * adapter path, applying goes through user selection, which may create a default user group and
 * user when none authorize.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Aga.Controls.Tree;
using Telvanor.Configuration;
using Core;
using Core.Common;
using Core.Commands;
using Core.Commands.Params;
using Core.ConfigCreation;
using Core.Controls;
using Core.DeviceTypes;
using Core.Events;
using Core.Logger;
using Core.Managment;
using Core.tree;
using Core.tree.TreeBuilders;
using Core.tree.Utils;
using DataManager;
using DataManager.Events;
using DataManager.Utils;
using Core.Exceptions;
using Engine.Commands;
using Engine.Dialogs;
using Engine.Exceptions;
using Engine.Utils;
using Engine.Utils.Compression;
using Localization;
using Engine.Utils.TextGenerators;
using MessageBox = Core.MessageBox;

/// <summary>
/// Модель данных дерева
/// </summary>
namespace Engine
{
    /// <summary>
    /// Контроллер над маленькой иерархической базой данных. 
    /// </summary>
    public partial class DataController
    {
        #region Fields

        /// <summary>
        /// Static, so one value is shared by every DataController instance; in this code it is only
        /// read and written through the AutoAuthData property.
        /// </summary>
        static IAuthData autoAuthData;
        
        /// <summary>
        /// Filled in the constructor with an as-cast of the given IDataModel, so the model passed
        /// in must be a DataModel: any other type leaves this null and every call below would fail
        /// on it.
        /// </summary>
        readonly DataManager.DataModel dataModel;
        
        /// <summary>
        /// Taken from the application manager at construction; used to log a transaction type
        /// mismatch, a missing default user and already present nodes met during import.
        /// </summary>
        readonly Logger logger;

        // Состояние модели данных.
        bool needAutorization;
               
        /// <summary>
        /// Type of the open transaction, or None when none is open. The add and delete methods
        /// compare against it so that a call made inside a matching or Import transaction joins it
        /// instead of opening its own.
        /// </summary>
        TransactionType currTransactionType;
        /// <summary>
        /// Nesting depth of StartTransaction calls. The snapshot and model state are set only when
        /// it becomes 1, and EndTransaction runs only when a commit brings it back to 0 or a
        /// rollback forces it there.
        /// </summary>
        int transactionCount;
        /// <summary>
        /// Path of the temporary raw-format project written at the outermost transaction start, or
        /// null when none was written because the tree had no root; RollbackTransaction reloads
        /// from it.
        /// </summary>
        string transactionSnapshot;
        /// <summary>
        /// Model state read at the outermost transaction start; EndTransaction puts the model back
        /// into it, whether the transaction was committed or rolled back.
        /// </summary>
        DataModelStatus stateBeforeTransaction;
        
        /// <summary>
        /// Starts at the Standart2 view value and is overwritten by every SelectNode and
        /// ReSelectNode call, even when the requested node turns out to be unknown.
        /// </summary>
        int lastSelectedView = (int)ManagmentView.Standart2;
        
        /// <summary>
        /// Set by LoadProject, SaveProject and SaveProjectInRawFormat, cleared to an empty string
        /// by NewProject; ReloadProject refuses to reload while it is null or empty.
        /// </summary>
        string lastOpenedfileName;

        /// <summary>
        /// Raised when ReloadProject cannot log in again with the stored credentials, and when
        /// ReloadInfo touches a node whose info is a system user.
        /// </summary>
        public event Action NeedAuthorization;

        protected virtual void OnNeedAuthorization()
        {
            // The delegate is copied to a local first, so a handler removed by another thread
            // between the null check and the call cannot make the invocation run on null.
            Action handler = NeedAuthorization;
            
            if (handler != null)
            {
                handler.Invoke();
            }
        }

        #endregion

        #region Constructor

        
        /// <summary>
        /// Subscribes to the model's DataNew event so that each time the model signals new data,
        /// the model is asked to select a null node with view mode -1 on behalf of this controller.
        /// </summary>
        public DataController(IDataModel model)
        {
            logger = ApplicationManager.Instance.GetLogger();
            dataModel = model as DataModel;

            model.DataNew += (o, e) =>
                                 {
                                     dataModel.SelectNode(this, null, -1);
                                 };
        }

        #endregion

        #region Properties

        /// <summary>Файл, из которого открыт (в который сохранен) проект.</summary>
        public string LastOpenedFileName
        {
            get { return lastOpenedfileName; }
        }

        /// <summary>
        /// Cleared by a successful login in SetCurrentUser(string, byte[], ApplicationType); while
        /// it stays set, ImportSegment logs in the user whose credentials were entered during the
        /// import.
        /// </summary>
        public bool NeedAutorization
        {
            get { return needAutorization; }
            set { needAutorization = value; }
        }
        
        #endregion

        #region Public methods

        /// <summary>
        /// Возвращает корневой узен дерева (ту самую пустоту с которой все начинается )
        /// </summary>
        /// <param name="sender"> объект отправляющий запрос</param>
        /// <returns></returns>
        public CustomTreeNode GetRootNode(object sender)
        {
            // The sender argument is not used here; the root node comes straight from the model.
            return dataModel.GetRootNode();
        }

        /// <summary>
        /// Возвращает узел КСС по его Guid
        /// </summary>
        /// <param name="sender"> объект отправляющий запрос</param>
        /// <param name="segmentGuid"> утидентификатор </param>
        /// <returns></returns>
        public SegmentControlTreeNode GetSegmentControllerNode(object sender, Guid segmentGuid)
        {
            // The Guid must name a SegmentTreeNode; an unknown Guid or any other node type gives
            // null before the children are searched.
            DeviceTreeNode segmentTreeNode = dataModel.GetNode(segmentGuid) as DeviceTreeNode;
            if (segmentTreeNode == null || !(segmentTreeNode is SegmentTreeNode))
                return null;
            CustomTreeNode contrl = null;
            // Only direct children are scanned, and the first SegmentControlTreeNode found is
            // returned; a segment without one gives null.
            foreach (CustomTreeNode tmpnode in segmentTreeNode.Nodes)
                if (tmpnode is SegmentControlTreeNode)
                {
                    contrl = tmpnode; break;
                }

            return contrl as SegmentControlTreeNode;
        }
        
        /// <summary>
        /// Возвращает узел КСС по уид узла КСС
        /// </summary>
        /// <param name="nodeId"></param>
        /// <returns></returns>
        public SegmentControlTreeNode GetSegmentControllerNode(Guid nodeId)
        {
            // Accepts the Guid of any node inside a segment: the node's Segment reference leads to
            // the segment, whose direct children are then searched as in the overload above. An
            // unknown node, or a node with no segment, gives null.
            CustomTreeNode node = GetNode(this, nodeId);
            if (node == null)
                return null;
            if (node.Segment == null)
                return null;
            DeviceTreeNode segmentTreeNode = dataModel.GetNode(node.Segment.Guid) as DeviceTreeNode;
      
            if (segmentTreeNode == null || !(segmentTreeNode is SegmentTreeNode))
                return null;
            CustomTreeNode contrl = null;
            foreach (CustomTreeNode tmpnode in segmentTreeNode.Nodes)
                if (tmpnode is SegmentControlTreeNode)
                {
                    contrl = tmpnode; break;
                }

            return contrl as SegmentControlTreeNode;
        }
        
        /// <summary>
        /// Возвращает узел по уиду
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="guid"></param>
        /// <returns></returns>
        public CustomTreeNode GetNode(object sender, Guid guid)
        {
            return dataModel.GetNode(guid);
        }

        /// <summary>
        /// Looks a node up by the Guid of its segment node plus an info id; the matching itself is
        /// done by the model.
        /// </summary>
        public CustomTreeNode GetNode(object sender, Guid segmentNodeGuid, int InfoID)
        {
            return dataModel.GetNode(segmentNodeGuid, InfoID);
        }

        /// <summary>
        /// Возвращает узел описывающий изделие
        /// </summary>
        /// <returns></returns>
        public SystemTreeNode GetSystemTreeNode()
        {
            // Only the root's direct children are searched; the first SystemTreeNode is returned,
            // or null when there is none.
            CustomTreeNode root = dataModel.GetRootNode();
            return root.Nodes.OfType<SystemTreeNode>().FirstOrDefault();
        }
        
        /// <summary>
        /// Добавляет группу нового типа в дерево
        /// </summary>
        /// <param name="sender">Отправитель событий</param>
        /// <param name="guid">Уникальный идентификатор родительского узла</param>
        /// <param name="name">Имя узла</param>
        /// <param name="key">Ключ выбора типа узла</param>
        /// <param name="count">Количество узлов.</param>
        /// <returns>Добавленный узел.</returns>
        public List<CustomTreeNode> AddNodes(object sender, Guid guid, string name, string key, int count)
        {
            // The result holds only nodes actually created; an unknown parent Guid gives an empty
            // list before any transaction is opened.
            List<CustomTreeNode> result = new List<CustomTreeNode>();
            CustomTreeNode nodeToAdd = dataModel.GetNode(guid);
            if (nodeToAdd == null)
                return result;

            #region Транзакция

            // A new Add transaction is opened only when no Add or Import transaction is open and
            // the model is not in the New state that NewProject sets while building. commit
            // records that this call owns the transaction and must close it.
            bool commit = false;
            if (currTransactionType != TransactionType.Add && currTransactionType != TransactionType.Import)
                if (dataModel.GetState() != DataModelStatus.New)
                {
                    commit = true;
                    StartTransaction(sender, TransactionType.Add);
                }

            try
            {
                // Each of the count iterations asks the tree builder for one node and skips a null
                // result. The two caught exceptions show a message box and the loop continues, so
                // if the builder throws on every attempt after the third, count 5 returns 3 nodes
                // and shows the warning twice.
                for (int i = 0; i < count; i++)
                {
                    try
                    {
                        CustomTreeNode node = GetTreeBuilder().AddNode(nodeToAdd, name, key);
                        if (node != null)
                        {
                            result.Add(node);
                            // The address is set before the node is handed to the model, so the
                            // model's add already sees the node with its network address.
                            SetAddres(node.Info as DeviceCustomInfo);
                            dataModel.AddNode(sender, node);
                        }
                    }
                    catch (MaxElementCountExceededException e)
                    {
                        MessageBox.Show(e.Message, LocString.KeyToString("About"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    catch (InvalidNumberException e)
                    {
                        MessageBox.Show(e.Message, LocString.KeyToString("can_not_add_node_title"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }

                }
            }
            finally
            {
                // Runs even when an uncaught exception leaves the loop, so a transaction opened by
                // this call is always counted down; a transaction of the caller is left alone.
                if (commit)
                    CommitTransaction(sender);
            }
            return result;
            #endregion
        }
        
        /// <summary>
        /// Добавим узел в дерево.
        /// </summary>
        /// <param name="guid">Guid узла родителя.</param>
        /// <param name="name">Имя узла.</param>
        /// <param name="info">Информация хранимая в узле (Обычно эта информация определяется автоматически).</param>
        public CustomTreeNode AddNode(object sender, Guid guid, string name, BaseCustomInfo info)
        {
            // Returns null when the parent Guid is unknown or the builder creates nothing for the
            // given info.
            CustomTreeNode cutTreeNode = null;

            #region Транзакция

            // Same ownership rule as in AddNodes: only a call that opened the Add transaction
            // commits it.
            bool commit = false;
            if (currTransactionType != TransactionType.Add && currTransactionType != TransactionType.Import)
                if (dataModel.GetState() != DataModelStatus.New)
                {
                    commit = true;
                    StartTransaction(sender, TransactionType.Add);
                }
            try
            {
                CustomTreeNode nodeToAdd = dataModel.GetNode(guid);
                if (nodeToAdd != null)
                {
                    // The builder makes the node under the parent from the given info. The
                    // preparing visitor then runs in CreateNewNode mode before the address is set
                    // and the model is told of the new node.
                    cutTreeNode = GetTreeBuilder().AddNode(nodeToAdd, name, info);
                    if (cutTreeNode != null)
                    {
                        // узел нового объекта: его вложенные объекты (шлейфы, разделы, реле прибора) создаются вместе с ним
                        NodePreparingVisitor.Run(nodeToAdd, cutTreeNode, LoadingTypes.CreateNewNode, GetTreeBuilder());
                        SetAddres(cutTreeNode.Info as DeviceCustomInfo);
                        dataModel.AddNode(sender, cutTreeNode);
                    }
                }
            }
            finally
            {
                if (commit)
                    CommitTransaction(sender);
            }
            #endregion

            return cutTreeNode;
        }

       /// <summary>
       /// Unlike the other add overloads, parent lookup and node building happen inside the model,
       /// which also receives the predicate; this method only wraps that call in the Add
       /// transaction rule.
       /// </summary>
       public void AddNode(object sender, Guid guid, string name, string key, Func<CustomTreeNode, bool> func)
       {
            #region Транзакция

            bool commit = false;
            if (currTransactionType != TransactionType.Add && currTransactionType != TransactionType.Import)
                if (dataModel.GetState() != DataModelStatus.New)
                {
                    commit = true;
                    StartTransaction(sender, TransactionType.Add);
                }
            try
            {
                dataModel.AddNode(sender, guid, name, key, func);
            }
            finally
            {
                if (commit)
                    CommitTransaction(sender);
            }
            #endregion
       }
       
        /// <summary>
        /// Удалим узел из дерева.
        /// </summary>
        /// <param name="guid">Guid узла.</param>
        public void DeleteNode(object sender, Guid guid)
        {
            #region Транзакция
            // A Delete transaction is opened unless one of type Delete or Import is already open;
            // unlike adding, the New model state does not suppress it.
            bool commit = false;
            if (currTransactionType != TransactionType.Delete)
                if (currTransactionType != TransactionType.Import)
                {
                    commit = true;
                    StartTransaction(sender, TransactionType.Delete);
                }
            try
            {
                CustomTreeNode node = dataModel.GetNode(guid);
                if (node != null)
                {
                    // The application manager closes the node's adapter before the node is removed
                    // from the model; an unknown Guid skips both steps.
                    ApplicationManager.Instance.CloseAdapter(node);
                    dataModel.DeleteNode(sender, node);
                }
            }
            finally
            {
                if (commit)
                    CommitTransaction(sender);
            }
            #endregion
        }

        /// <summary>
        /// Unknown Guids are skipped silently. The rest are collected as TypedGuid values (Guid
        /// plus runtime node type) and removed in one model call.
        /// </summary>
        public void DeleteNodes(object sender, ICollection<Guid> guids)
        {
            #region Транзакция
            bool commit = false;
            if (currTransactionType != TransactionType.Delete)
                    if (currTransactionType != TransactionType.Import)
                    {
                        commit = true;
                        StartTransaction(sender, TransactionType.Delete);
                    }
            try
            {
                System.Collections.Generic.List<TypedGuid> guidsToDelete = new List<TypedGuid>();
                {
                    // CloseAdapter is called only for the first node found, not once per node in
                    // the collection.
                    bool isNeedClose = false;
                    foreach (Guid guid in guids)
                    {
                        CustomTreeNode node = dataModel.GetNode(guid);
                        if (node != null)
                        {
                            if (isNeedClose == false)
                            {
                                    ApplicationManager.Instance.CloseAdapter(node);
                                isNeedClose = true;
                            }
                            guidsToDelete.Add(new TypedGuid(node.Guid, node.GetType()));
                        }
                    }
                }
                // Runs even when no Guid resolved, in which case the model receives an empty list.
                dataModel.DeleteNodes(sender, guidsToDelete);
            }
            finally
            {
                if (commit)
                    CommitTransaction(sender);
            }
            #endregion
        }

        /// <summary>
        /// Удаление узла из всех групп 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="nodesGuids"></param>
        /// <param name="ViewMode"></param>
        /// <param name="SilentMode"></param>
        public void DeleteNode(object sender, ICollection<PairGuids> nodesGuids, int ViewMode, bool SilentMode)
        {
            // Only the first pair's NodeGuid decides the command: DevFactory lists Remove commands
            // for that node's info type and view mode, and the first one, if it is a RemoveNode,
            // processes the whole collection. An empty collection, unknown first node, empty
            // command list or a command of another type returns without action.
            if (nodesGuids.Count == 0)
                return;
            var enumerator = nodesGuids.GetEnumerator();
            enumerator.MoveNext();
            CustomTreeNode node = dataModel.GetNode(enumerator.Current.NodeGuid);
            if (node != null)
            {
                List<Guid> guids = DevFactory.Instance.GetCommandsFromCustomInfo(node.Info.GetType(), CommandType.Remove, ViewMode);
                if (guids.Count == 0)
                    return;
                RemoveNode command = DevFactory.Instance.GetCommand(guids[0]) as RemoveNode;
                if (command == null)
                    return;
                command.SilentMode = SilentMode;
                command.ProcessCommand(nodesGuids, new BaseParams());
            }
        }

        /// <summary>
        /// Возвращает последний режим вывода дерева (на экране или при отладке , возможно есть и другие)
        /// </summary>
        public int GetLastSelectedViewMode()
        {
            return lastSelectedView;
        }
        
        /// <summary>
        /// Грузит свойства выбраного узла в Grid на главной форме
        /// </summary>
        public void SelectNode(object sender, Guid guid, int viewMode)
        {
            // The view mode is stored even when the Guid is unknown and nothing is selected.
            lastSelectedView = viewMode;
            CustomTreeNode node = dataModel.GetNode(guid);
            if (node == null)
                return;

            // Selecting the node that is already selected only switches its view when the mode
            // differs and fires no new selection; e.g. mode 2 for a selected node whose info holds
            // mode 1 calls ChangeView, while mode 1 again does nothing.
            if (dataModel.GetSelectedNode() != null && dataModel.GetSelectedNode().Guid == node.Guid)
            {
                if (node.Info.ViewMode != viewMode)
                    dataModel.ChangeView(sender, node, viewMode);
                return;
            }
            
            // For a new selection the mode is written to the node's info and the address
            // recomputed before the model selects the node.
            node.Info.ViewMode = viewMode;
            SetAddres(node.Info as DeviceCustomInfo);
            dataModel.SelectNode(sender, node, viewMode);
           
        }
        
        /// <summary>
        /// перерисовка окна свойств (Grid)
        /// </summary>
        /// <param name="sender">Объект генерирующий событие</param>
        /// <param name="guid">GUID объекта</param>
        /// <param name="viewMode">Змен вывда информации режим отладки, или статика, либо все </param>
        public void ReSelectNode(object sender, Guid guid, int viewMode)
        {
            // Guid.Empty means no node: the model is asked to select null. A non-empty unknown
            // Guid returns without touching the selection. Unlike SelectNode, a node that is
            // already selected is selected again.
            lastSelectedView = viewMode;
            CustomTreeNode node = null;
            if (guid != Guid.Empty)
            {
                node = dataModel.GetNode(guid);
                if (node == null)
                    return;
            }
            dataModel.SelectNode(sender, node, viewMode);
        }
        

        /// <summary>
        /// Узел отредактировали , Собьтие приходит их грида 
        /// </summary>
        public void NodeEdited(object sender, Guid guid)
        {
            // The address is recomputed first, so the model's edit notification follows a
            // refreshed address; the node's current name goes along with it.
            CustomTreeNode node = dataModel.GetNode(guid);
            if (node == null)
                return;
            
            SetAddres(node.Info as DeviceCustomInfo);
            dataModel.NodeEdited(sender, guid, node.Info.Name);
        }

        /// <summary>
        /// Задает сетевой адресс источнику
        /// </summary>
        /// <param name="info">Источник</param>
        public void SetAddres(DeviceCustomInfo info)
        {
            // Null infos and infos other than LonDevice, Segment or System are left without a new
            // address.
            if (info == null )
                return;

            if (info is LonDevice || info is Segment || info is Core.DeviceTypes.System)
            {
                
                // An info that implements IMultipleAddress gets one address per index from 0 to
                // GetCount()-1, each built by the network adapter from the info and the index;
                // e.g. a count of 2 sets indices 0 and 1. Any other info gets a single address in
                // Addres.
                IMultipleAddress multiple = info as IMultipleAddress;

                if (multiple != null)
                    for (int i = 0; i < multiple.GetCount(); i++)
                        multiple.SetAddreses(i, ApplicationManager.Instance.GetNetworkAdapter().CreateAddres(info, i));
                else
                    info.Addres = ApplicationManager.Instance.GetNetworkAdapter().CreateAddres(info);
            }
        }
        
        /// <summary>
        /// ? нужно для менеджера , смотрит на изменение связей
        /// </summary>
        public void NodeLinksChange(object sender ,Guid guid , IEnumerable<Guid> reason)
        {
            // An unknown node Guid ends the call; otherwise the reason Guids go to the model
            // unchanged.
            CustomTreeNode node = dataModel.GetNode(guid);
            if (node == null )
                return; 
                dataModel.NodeLinksChange(guid, reason);
        }

        public void RenameNode(object sender, Guid guid)
        {
            CustomTreeNode node = dataModel.GetNode(guid);
            if (node == null )
                return;

            DeviceCustomInfo info = node.Info as DeviceCustomInfo;

            if (info == null)
                return;
        }
        
        public void RebuildTree(object sender)
        {
            dataModel.RebuildTree(sender);
        }
		
		public void InvalidateNode ( object sender, IEnumerable<Guid> nodes )
		{
			dataModel.InvalidateNode(sender, nodes);
		}
        /// <summary>
        /// Only forwards the Guid to the model, which emits its double-click event.
        /// </summary>
        public void DoubleClick(object sender, Guid nodeGuid)
        {
            dataModel.DoubleClickEmit(sender, nodeGuid);
        }

        /// <summary>
        /// The segment's hardware user groups are searched before every system user group, so a
        /// segment user shadows a system user with the same number; null when neither has it.
        /// </summary>
        public HWUserTreeNode GetUserById(object sender, Guid segmentGuid, int userNumber)
        {
            // segmentGuid must name a SegmentTreeNode, because GetHWUserGroups reads the segment's
            // children without a null check.
            foreach (HWUserGroupTreeNode segmentUserGoup in GetUserGroups(sender, segmentGuid))
                foreach (HWUserTreeNode segmentUser in segmentUserGoup.Nodes)
                {
                    if (segmentUser.UserInfo.Number == userNumber)
                        return segmentUser;
                }

            foreach (SYSUserGroupTreeNode sysGroup in GetSysUserGroups(sender))
                foreach (HWUserTreeNode sysUser in sysGroup.Nodes)
                    if (sysUser.UserInfo.Number == userNumber)
                        return sysUser;

            return null;
        }

        /// <summary>
        /// Checks only hardware user groups that are direct children of the model's segments, in
        /// segment order; system users are not searched by this overload.
        /// </summary>
        public HWUserTreeNode GetUserById(int userNumber)
        {

            foreach (var segment in dataModel.GetSegments())
                foreach (CustomTreeNode child in segment.Nodes)

                    if (child is HWUserGroupTreeNode)

                        foreach (HWUserTreeNode user in child.Nodes)

                            if (user.UserInfo.Number == userNumber)
                                return user;
            


            return null;
        }

        /// <summary>
        /// Возвращает список пользователей КСС 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="segmentGuid"> </param>
        /// <returns></returns>
        public List<CustomTreeNode> GetUsers(object sender, Guid segmentGuid)
        {
            // Flattens the users of the segment's hardware user groups in group order, then user
            // order; the Guid must name a SegmentTreeNode.
            SegmentTreeNode segment = dataModel.GetNode(segmentGuid) as SegmentTreeNode;
            List<CustomTreeNode> allUsers = new List<CustomTreeNode>();
            foreach (HWUserGroupTreeNode userGroup in GetHWUserGroups(segment))
                foreach (HWUserTreeNode user in userGroup.Nodes)
                    allUsers.Add(user);
            return allUsers;
        }

        /// <summary>
        /// Возвращает список системных пользователей
        /// </summary>
        /// <param name="sender"> </param>
        /// <param name="groupGuid"> система (не КСС)</param>
        /// <returns></returns>
        public List<CustomTreeNode> GetSysUsers(object sender, Guid groupGuid)
        {
            // The Guid must name a SYSUserGroupTreeNode, and every child is cast to HWUserTreeNode
            // by the foreach.
            List<CustomTreeNode> nodeList = new List<CustomTreeNode>();
            SYSUserGroupTreeNode group = GetNode(this, groupGuid) as SYSUserGroupTreeNode;
            foreach (HWUserTreeNode node in group.Nodes)
                nodeList.Add(node);
            return nodeList;
        }

        /// <summary>
        /// Возвращает список системных пользователей - для всех групп
        /// </summary>
        /// <param name="sender"> </param>
        /// <returns></returns>
        public List<CustomTreeNode> GetSysUsers(object sender)
        {
            // Concatenates the users of every system user group in group order; NewProject takes
            // the first of this list and ApplyProject searches it for number 2047.
            List<CustomTreeNode> result = new List<CustomTreeNode>();
            foreach (SYSUserGroupTreeNode sysGroup in GetSysUserGroups(this))
                result.AddRange(GetSysUsers(this, sysGroup.Guid));
            return result;
        }
        /// <summary>
        /// По группе пользователей и номер группы
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="segmentGuid"></param>
        /// <param name="groupNumber"></param>
        /// <returns></returns>
        public HWUserGroupTreeNode GetUserGroup(object sender, Guid segmentGuid, int groupNumber)
        {
            // Matches on the group info's Number among the segment's direct children; the first
            // match is returned, null if none.
            SegmentTreeNode segment = dataModel.GetNode(segmentGuid) as SegmentTreeNode;
            foreach (CustomTreeNode node in segment.Nodes)
                if (node is HWUserGroupTreeNode && node.Info.Number == groupNumber)
                    return node as HWUserGroupTreeNode;
            return null;
        }

        /// <summary>
        /// Возвращает список групп пользователей КСС
        /// </summary>
        /// <param name="sender"> </param>
        /// <param name="segmentGuid"> уникальный идентификатор КСС</param>
        public List<CustomTreeNode> GetUserGroups(object sender, Guid segmentGuid)
        {
            SegmentTreeNode segment = dataModel.GetNode(segmentGuid) as SegmentTreeNode;
            return GetHWUserGroups(segment);
        }

        /// <summary>
        /// Возвращает список групп системных пользователей
        /// </summary>
        /// <param name="sender">Объект отправляющий запрос</param>
        public List<CustomTreeNode> GetSysUserGroups(object sender)
        {
            List<CustomTreeNode> result = new List<CustomTreeNode>();
            // System user groups are looked for only among the children of the root's first child
            // (Nodes[0]), so the root must have at least one child.
            foreach (CustomTreeNode node in dataModel.GetRootNode().Nodes[0].Nodes)
            {
                if (!(node is SYSUserGroupTreeNode))
                    continue;
                
                result.Add(node);
            }
            return result;
        }

        /// <summary>
        /// Группы системных пользователей
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="number"></param>
        /// <returns></returns>
        public SYSUserGroupTreeNode GetSysUserGroup(object sender, Int32 number)
        {
            // Filters the system user groups by info Number; null when none has that number.
            return GetSysUserGroups(sender).Where(x => x.Info.Number == number).Select(x => x as SYSUserGroupTreeNode)
                .FirstOrDefault();
        }

        /// <summary>
        /// Keeps only direct HWUserGroupTreeNode children; a null segment throws here when its
        /// Nodes are read.
        /// </summary>
        private static List<CustomTreeNode> GetHWUserGroups(SegmentTreeNode segment)
        {
            List<CustomTreeNode> result = new List<CustomTreeNode>();
            foreach (CustomTreeNode node in segment.Nodes)
            {
                if (!(node is HWUserGroupTreeNode))
                    continue;
                result.Add(node as HWUserGroupTreeNode);
            }
            return result;
        }

        public IEnumerable<Guid> GetGlobalPartiotionGroups()
        {
            return dataModel.GetGlobalPartiotionGroups();
        }

        /// <summary>
        /// Finds the smallest number from 1 up that no global partition group uses by walking the
        /// numbers in ascending order: result moves past each number equal to it and stops at the
        /// first gap. E.g. numbers 1, 2, 4 move result to 2, then 3, then 4 exceeds 3 and 3 is
        /// returned; numbers 2, 3 return 1 at once; no groups return 1.
        /// </summary>
        public int GetNextFreeGlobalPartGroupNumber()
        {
            var globalGroups = dataModel.GetGlobalPartiotionGroupsEnum();
         
            var numbers  = globalGroups.Select(x => x.Value.Info.Number).OrderBy(x => x).ToArray();

            int result = 1;

            if (!numbers.ArrayAny())
                return result;
            
            foreach (var number in numbers)
            {
                if (number > result)
                    break;

                result++;
            }

            return result;
        }

        /// <summary>
        /// Зоны тушения, связанные с сегментом
        /// </summary>
        /// <param name="nodeId">Идентифкатор узла сегмента</param>
        /// <returns></returns>
        public List<CustomTreeNode> GetPartitionGroupsBySegment(Guid nodeId)
        {
            // Any node Guid is accepted and its Segment used; the node must exist, since Segment
            // is read without a null check. Only direct LonPartitionGroupTreeNode children of the
            // segment are returned.
            var list = new List<CustomTreeNode>();

            CustomTreeNode segment = GetNode(this, nodeId).Segment;

            if (segment != null)
                foreach (CustomTreeNode node in segment.Nodes)
                    if (node is LonPartitionGroupTreeNode)
                        list.Add(node);

            return list;
        }

        /// <summary>
        /// Неиндикаторные зоны тушения, связанные с сегментом.
        /// </summary>
        /// <param name="nodeId"></param>
        /// <returns></returns>
        public List<CustomTreeNode> GetIndicatedPartitionGroupsBySegment(Guid nodeId)
        {
            // Groups whose indicated type is NoIndication are left out; the rest keep the
            // segment's order.
            LonPartitionGroupTreeNode node;

            var list = new List<CustomTreeNode>();

            foreach (LonPartitionGroupTreeNode groupNode in GetPartitionGroupsBySegment(nodeId))
            {
                node = groupNode;
                
                if (node.GetIndicatedType() == IndicatedType.NoIndication)
                    continue;

                list.Add(node);
            }

            return list;
        }
        /// <summary>
        /// Контролируемые элементы на сегменте
        /// </summary>
        /// <param name="nodeId"></param>
        /// <returns></returns>
        public List<CustomTreeNode> GetPartitionsBySegment(Guid nodeId)
        {
            // Same lookup as GetPartitionGroupsBySegment, keeping direct LonPartitionTreeNode
            // children instead; the node Guid must exist.
            var list = new List<CustomTreeNode>();

            CustomTreeNode segment = GetNode(this, nodeId).Segment;
            if (segment != null)
                foreach (CustomTreeNode node in segment.Nodes)
                    if (node is LonPartitionTreeNode)
                        list.Add(node);

            return list;
        }
        /// <summary>
        /// Группа контролируемых элементов 
        /// </summary>
        /// <param name="partitionTreeNode">(описывает 1 элемент)</param>
        /// <returns></returns>
        public IEnumerable<CustomTreeNode> GetPartitionGroupsByPartitionNode(LonPartitionTreeNode partitionTreeNode)
        {
            var node = partitionTreeNode;

            // Resolves each upward relation of the partition's info; unknown Guids become null and
            // are dropped by OfType together with nodes of other types. The result is a finished
            // list, not a deferred query.
            return
                node.Info.GetRelatedElementsUp().Select(x => GetNode(this, x)).OfType<LonPartitionGroupTreeNode>().Cast<CustomTreeNode>()
                    .ToList();
        }

        /// <summary>
        /// Группа индикаторов => Групповой уровень 
        /// </summary>
        /// <param name="partitionTreeNode"></param>
        public IEnumerable<CustomTreeNode> GetGlobalPartitionGroupsByPartitionNode(LonPartitionTreeNode partitionTreeNode)
        {
            // Goes two levels up: from the partition to each related group, then to that group's
            // first upward relation. A group without one yields Guid.Empty and is skipped, only
            // GlobalPartitionGroupTreeNode results are kept, and two groups under the same global
            // group add it twice.
            List<CustomTreeNode> fireZoneTreeNodes = new List<CustomTreeNode>();
            foreach (var group in partitionTreeNode.Info.GetRelatedElementsUp())
            {
                var zoneNode = GetNode(this, group);
                var globalGroupNodeGuid = zoneNode.Info.GetRelatedElementsUp().FirstOrDefault();
                if (globalGroupNodeGuid == Guid.Empty)
                    continue;

                var globalGroupNode = GetNode(this, globalGroupNodeGuid);
                if (globalGroupNode is GlobalPartitionGroupTreeNode)
                    fireZoneTreeNodes.Add(globalGroupNode);
            }
            return fireZoneTreeNodes;
        }

        /// <summary>
        /// Возвращает номер зоны(группы) неиндикаторной зоны тушения по номеру регистратора.
        /// </summary>
        /// <param name="segmentGuid">Сегмент</param>
        /// <param name="partitionNumber">Номер регистратора</param>
        /// <returns></returns>
        public List<LonPartitionGroupTreeNode> GetPartitionGroupsByPartitionNumber(Guid segmentGuid, int partitionNumber)
        {
            // The partition is first found by number among the segment's management partitions; an
            // unknown number gives an empty list. Then every direct LonPartitionGroupTreeNode
            // child whose downward relations hold that partition's Guid is added.
            List<LonPartitionGroupTreeNode> partitionGroupTreeNodes = new List<LonPartitionGroupTreeNode>();
            var segment = dataModel.GetNode(segmentGuid);
            var partitionNode = GetPartitionByPartitionNumber(segmentGuid, partitionNumber);
            if (partitionNode == null)
                return partitionGroupTreeNodes;
            var partitionGuid = partitionNode.Guid;
            foreach (CustomTreeNode node in segment.Nodes)
            {
                if (node is LonPartitionGroupTreeNode)
                    foreach (Guid guid in node.Info.GetRelatedElementsDown())
                    {
                        if (partitionGuid == guid)
                            partitionGroupTreeNodes.Add((LonPartitionGroupTreeNode)GetNode(null, node.Guid));
                    }
            }
            return partitionGroupTreeNodes;
        }

        
        public List<CustomTreeNode> GetPartitionGroups()
        {
            // Collects direct LonPartitionGroupTreeNode children of every segment, in segment
            // order.
            List<CustomTreeNode> list = new List<CustomTreeNode>();
            List<CustomTreeNode> segments = dataModel.GetSegments();
            foreach (CustomTreeNode segment in segments)
                foreach (CustomTreeNode node in segment.Nodes)
                    if (node is LonPartitionGroupTreeNode)
                        list.Add(node);
            return list;
        }

        public List<CustomTreeNode> GetLonPartitions(SegmentTreeNode segment)
        {
            // Direct LonPartitionTreeNode children of the given segment; a null segment throws.
            var list = new List<CustomTreeNode>();

            foreach (CustomTreeNode node in segment.Nodes)

                if (node is LonPartitionTreeNode)
                    list.Add(node);

            return list;
            
        }

        /// <summary>
        /// Возвращает список локальных элементов и расширителей 
        /// </summary>
        /// <returns></returns>
        public List<CustomTreeNode> GetManagmentPartitions(Guid segmentGuid)
        {
            // An unknown Guid gives an empty list. Otherwise TreeInspector walks the whole subtree
            // under the node, and each node that passes the type test against the builder's
            // management partition types is added once, the break ending the type loop.
            var segment = GetNode(this, segmentGuid);
            List<CustomTreeNode> list = new List<CustomTreeNode>();
            if (segment == null)
                return list;
            List<Type> managmentPartitionTypes = this.GetTreeBuilder().GetManagmentPartitionTypes();
            TreeInspector treeInspector = new TreeInspector(segment);
            while (treeInspector.GetNext())
            {
                CustomTreeNode curr = treeInspector.Current;
                foreach (Type managmentPartitionType in managmentPartitionTypes)
                    if (curr.GetType() == managmentPartitionType || managmentPartitionType.IsSubclassOf(curr.GetType()))
                    {
                        list.Add(curr);
                        break;
                    }
            }
              return list;
        }
        /// <summary>
        /// Возвращает контролируемый элемента по уникальному идентификатору сегмента и коду элемента
        /// </summary>
        public PositionatingTreeNode GetPartitionByPartitionNumber(Guid segmentGuid, int partitionNumber)
        {
            // The first management partition whose info Number equals partitionNumber is returned,
            // cast to PositionatingTreeNode; null when none matches.
            foreach (CustomTreeNode node in GetManagmentPartitions(segmentGuid))
            {
                if (node.Info.Number != partitionNumber)
                    continue;
                var managmentPartition = (PositionatingTreeNode)node;
                return managmentPartition;
            }
            return null;
        }

        /// <summary>
        /// Возвращает список кодов  элементов, входящих в группу
        /// </summary>
        /// <param name="groupGuid"> guid группы</param>
        /// <returns></returns>
        public List<CustomTreeNode> GetPartitionsByPartitionGroup(Guid groupGuid)
        {
            // A global group is first expanded to the groups below it; a segment-level
            // LonPartitionGroupTreeNode is used as it is, and any other node type gives an empty
            // list. Every downward relation of those groups is then resolved and only
            // LonPartitionTreeNode results are kept.
            var list = new List<CustomTreeNode>();
            var childrenElements = new List<CustomTreeNode>();
            var groupNode = GetNode(this,groupGuid);
            if (groupNode is GlobalPartitionGroupTreeNode)
                foreach (Guid guid in groupNode.Info.GetRelatedElementsDown())
                    childrenElements.Add(GetNode(this, guid));
            else if (groupNode is LonPartitionGroupTreeNode)
                childrenElements.Add(groupNode);

            foreach (CustomTreeNode childArea in childrenElements)
                foreach (Guid guid in childArea.Info.GetRelatedElementsDown())
                {
                    CustomTreeNode fireZone = GetNode(this, guid);
                    if (fireZone is LonPartitionTreeNode)
                        list.Add(fireZone);
                }
            return list;
        }
        
        public LonPartitionGroupTreeNode GetPartitionGroupByPartitionGroupNumber(Guid segmentGuid, int partitionGroupNumber)
        {
            // The segment Guid must resolve, since its children are read without a null check;
            // children without info are skipped.
            CustomTreeNode segment = dataModel.GetNode(segmentGuid);
            foreach (CustomTreeNode node in segment.Nodes)
            {
                if (node is LonPartitionGroupTreeNode)
                    if (node.Info != null && node.Info.Number == partitionGroupNumber)
                        return node as LonPartitionGroupTreeNode;
                
            }
            return null;
        }

        public OutputGroupTreeNode GetRelayGroupByRelay(RelayOutputNode Relay)
        {
            // Finds the relay's segment through its tree node, then returns the direct
            // OutputGroupTreeNode child whose Number equals the RelayGroup stored in the relay's
            // info; null when the segment is missing or no group matches.
            SegmentTreeNode segment = GetNode(this, Relay.Guid).Segment as SegmentTreeNode;
            if (segment == null)
                return null;
            foreach (CustomTreeNode node in segment.Nodes)
            {
                if (node is OutputGroupTreeNode)
                    if (node.Info != null && node.Info.Number == Relay.GetRelayInfo().RelayGroup)
                        return node as OutputGroupTreeNode;

            }
            return null;
        }
        /// <summary>
        /// Возвращает группу реле по номеру
        /// </summary>
        public CustomTreeNode GetRelayGroupByNumber(Guid segmentGuid, int number)
        {
            // Null when the Guid does not name a SegmentTreeNode or no output group child has that
            // Number.
            SegmentTreeNode segment = GetNode(this, segmentGuid) as SegmentTreeNode;
            if (segment == null)
                return null;
            foreach (CustomTreeNode node in segment.Nodes)
            {
                if (node is OutputGroupTreeNode)
                    if (node.Info != null && node.Info.Number == number)
                        return node as OutputGroupTreeNode;
            }
            return null;
        }

        public List<OutputGroupTreeNode> GetRelayGroups(object sender, Guid segmentGuid)
        {
            // Unlike the other relay group lookups, any node is accepted here and its direct
            // OutputGroupTreeNode children are returned; an unknown Guid gives an empty list.
            var list = new List<OutputGroupTreeNode>();
            CustomTreeNode node = GetNode(this, segmentGuid);
            if (node == null)
                return list;
            foreach (CustomTreeNode subnode in node.Nodes)
                if (subnode is OutputGroupTreeNode)
                    list.Add((OutputGroupTreeNode)subnode);
            return list;
        }

        public List<CustomTreeNode> GetExtinguisherZones(Guid segmentGuid)
        {
            // Guid.Empty returns an empty list before any lookup. Any other Guid may name any node
            // of the segment but must exist, because Segment is read without a null check.
            var list = new List<CustomTreeNode>();
           
            if (segmentGuid == Guid.Empty)
                return list;
            var segment = GetNode(this, segmentGuid).Segment;
            if (segment == null)
                return list;

            foreach (CustomTreeNode node in segment.Nodes)
                if (node is ExtinguisherZoneTreeNode)
                    list.Add(node);
            return list;
        }

        public CustomTreeNode GetExtinguisherZoneByPartitionGroupNumber(Guid segmentGuid, int number)
        {
            // Returns the first extinguisher zone of the segment whose info Number equals number,
            // or null.
            var zones = GetExtinguisherZones(segmentGuid);
            foreach (CustomTreeNode node in zones)
                if (node.Info.Number == number)
                    return node;
            return null;
        }

        /// <summary>
        /// Исключим данное устройство из всех групп пожаротушения сегмента
        /// </summary>
        /// <param name="nodeId">GUID устройства удаляемого из всех зон тушения</param>
        public void RemoveFromPartition(Guid nodeId)
        {
            // Nothing happens for an unknown Guid or a node that is not a DeviceTreeNode.
            DeviceTreeNode node = GetNode(this, nodeId) as DeviceTreeNode;
            if (node == null)
                return;
            var list = GetPartitionsBySegment(node.SegmentGuid);
            // Only the first partition of the segment whose Number equals the device's
            // PartitionNumber is handled. Its child link to the device is removed, the device's
            // PartitionNumber becomes -1 and the model is told that the partition was edited, with
            // an empty name.
            foreach (CustomTreeNode current in list)
            {
                var subLonNode = current as LonPartitionTreeNode;
                if (subLonNode == null || subLonNode.Info.Number != node.GetDeviceInfo().PartitionNumber)
                    continue;
                CustomPartition checkLink = subLonNode.PartitionInfo;
                checkLink.RemoveChildLink(subLonNode, node);
                node.GetDeviceInfo().PartitionNumber = -1;
                dataModel.NodeEdited(this, subLonNode.Guid, string.Empty);
                break;
            }
        }
        
        /// <summary>
        /// Группы реле по сегменту
        /// </summary>
        /// <param name="nodeId"></param>
        /// <returns></returns>
        public List<CustomTreeNode> GetRelayGroupsBySegment(Guid nodeId)
        {
            var list = new List<CustomTreeNode>();

            // Direct OutputGroupTreeNode children of the node's segment; the node Guid must exist.
            CustomTreeNode segment = GetNode(this, nodeId).Segment;
            if (segment != null)
                foreach (CustomTreeNode node in segment.Nodes)
                    if (node is OutputGroupTreeNode)
                        list.Add(node);

            return list;
        }
        
        
        private List<CustomTreeNode> GetManagmentOutputGroups(CustomTreeNode segment)
        {
            // TreeInspector walks the whole subtree, and a node is kept when its type equals one
            // of the builder's management output group types or derives from one; the break adds
            // each node once.
            List<Type> managmentOutputTypes = this.GetTreeBuilder().GetManagmentOutputGoupTypes();
            List<CustomTreeNode> list = new List<CustomTreeNode>();
            TreeInspector treeInspector = new TreeInspector(segment);
            while (treeInspector.GetNext())
            {
                CustomTreeNode curr = treeInspector.Current;
                foreach (Type managmentPartitionType in managmentOutputTypes)
                    if (curr.GetType() == managmentPartitionType || curr.GetType().IsSubclassOf(managmentPartitionType))
                    {
                        list.Add(curr);
                        break;
                    }
            }
            return list;
        }

        public List<CustomTreeNode> GetOutputGroups(Guid segmentGuid)
        {
            return GetManagmentOutputGroups(GetNode(this, segmentGuid));
        }
        /// <summary>
        /// Возвращает список групп выходов КСС.
        /// </summary>
        public List<CustomTreeNode> GetOutputGroups()
        {
            // Walking from the root collects the output groups under every segment of the tree.
            return GetManagmentOutputGroups(GetRootNode(this));
        }

        /// <summary>
        /// Возвращает список всех КСС верхнего уровня, входящих в систему.
        /// </summary>
        public List<CustomTreeNode> GetSegments(object sender, Guid NotUsed)
        {
            // The Guid argument is ignored and every segment known to the model is returned;
            // callers that pass a system Guid, such as SetCryptoMode and IsNewSystem, get all
            // segments too.
            return dataModel.GetSegments();
        }

        /// <summary>
        /// Возвращает список уникальных идентификаторов КСС относящихся к пользователю
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="userGuid">Уникальный идентификатор пользователя. (В случае отсутствия будут возвращены идентификаторы всех сегментов)</param>
        public List<Guid> GetSegmentsForUser(object sender, Guid userGuid)
        {
            // Adapter and replicator models return every segment whatever the user. Otherwise the
            // user's parent info must be an HWUserGroup, or the list stays empty.
            List<Guid> result = new List<Guid>();

            // под отдельным адаптером - список верхнего уровня сегментов - а так - те сегменты где есть такие пользователи 
            if (dataModel.GetModelType() == BuilderTypeEnum.Adapter)
            {
                result.AddRange(GetSegments(this, Guid.Empty).Select(x => x.Guid));
                return result;
            }

            // под репликатором - все сегменты верхнего уровня
            if (dataModel.GetModelType() == BuilderTypeEnum.Repplicator)
            {
                result.AddRange(GetSegments(this, Guid.Empty).Select(x => x.Guid));
                return result;
            }

            
            CustomTreeNode user = GetNode(this, userGuid);
            if (user == null)
                return result;
            HWUserGroup group = user.ParentNode.Info as HWUserGroup;
            if (group == null)
                return result;
            // A user in a system group numbered 1 gets every segment, and a user in a hardware
            // group numbered 1 gets only the segment it belongs to. Any other user gets each
            // segment holding at least one of its group's allowed partitions or, failing that,
            // allowed relay groups.
            foreach (CustomTreeNode segment in dataModel.GetSegments())
            {
                if (user.ParentNode is SYSUserGroupTreeNode && group.Number == 1)
                    result.Add(segment.Guid);
                else if (user.ParentNode is HWUserGroupTreeNode && group.Number == 1 && user.SegmentGuid == segment.Guid)
                    result.Add(segment.Guid);
                else if (group.AllowPartitions.Any(i => GetNode(this, i.Guid) !=null && GetNode(this, i.Guid).SegmentGuid == segment.Guid)) 
                        result.Add(segment.Guid);
                else if (group.AllowRelayGroups.Any(i => GetNode(this, i.Guid).SegmentGuid == segment.Guid))
                        result.Add(segment.Guid);
            }
            return result;
        }
        
        /// <summary>
        /// Возвращает КСС по номеру домена и номеру сегмента.
        /// </summary>
        /// <param name="domenNumber">Номер домена</param>
        /// <param name="segmentNumber">Номер сегмента</param>
        /// <returns>Возвращает КСС по номеру домена и номеру сегмента.</returns>
        public CustomTreeNode GetSegment(object sender, int domenNumber, int segmentNumber)
        {
            // A segment is identified by the pair of its parent's Number and its own Number: e.g.
            // domain 2, segment 5 matches the first segment numbered 5 whose parent node is
            // numbered 2. Segments without a CustomTreeNode parent or without device infos are
            // skipped.
            List<CustomTreeNode> segments = dataModel.GetSegments();
            foreach (CustomTreeNode segment in segments)
            {
                CustomTreeNode parentNode = segment.Parent as CustomTreeNode;
                if (parentNode == null)
                    continue;
                var domenInfo = parentNode.Info as DeviceCustomInfo;
                var segmentInfo = segment.Info as DeviceCustomInfo;
                if (domenInfo == null || segmentInfo == null ||
                    domenInfo.Number != domenNumber || segmentInfo.Number != segmentNumber)
                    continue;
                return segment;
            }
            return null;
        }
        
        /// <summary>
        /// Открывает транзакцию.
        /// </summary>
        /// <param name="transactionType">Тип транзакции(добавление и т.д).</param>
        public void StartTransaction(object initiator, TransactionType transactionType)
        {
            // Opening a transaction of another type while one is open is only logged: the type is
            // overwritten and the count still rises, so the outermost commit ends both levels.
            if (currTransactionType != TransactionType.None && currTransactionType != transactionType)
                logger.Error(string.Format("Попытка открытия транзакции типа {0} при закрытии типа {1}", currTransactionType.ToString(), transactionType.ToString()));
            currTransactionType = transactionType;
            // Nested starts only raise the count. E.g. DeleteNode inside an AddNode transaction
            // opens a nested Delete: the count becomes 2 and the type Delete, while the snapshot
            // and model state from the Add start stay; the two commits then bring the count back
            // to 0.
            transactionCount++;
            if (transactionCount == 1)
                TakeTransactionSnapshot();
            if (transactionCount == 1)
                switch (transactionType)
                {
                    case TransactionType.Add:
                        dataModel.SetState(initiator, DataModelStatus.Add);
                        break;
                    case TransactionType.Search:
                        dataModel.SetState(initiator, DataModelStatus.Search);
                        break;
                    case TransactionType.Import:
                        dataModel.SetState(initiator, DataModelStatus.Import);
                        break;
                    case TransactionType.Delete:
                        dataModel.SetState(initiator, DataModelStatus.Delete);
                        break;
                    // Any other type, None included, throws ArgumentOutOfRangeException when it
                    // would open the outermost transaction.
                    default:
                        throw new ArgumentOutOfRangeException("initiator");
                }

        }

        /// <summary>
        /// Закрывает транзакцию: сделанные в ней изменения остаются.
        /// </summary>
        public void CommitTransaction(object initiator)
        {
            // A commit without an open transaction is ignored; only the commit that brings the
            // count back to 0 ends the transaction and restores the saved state.
            if (transactionCount == 0)
                return;
            transactionCount--;
            if (transactionCount == 0)
                EndTransaction(initiator);
        }

        /// <summary>
        /// Отменяет транзакцию: дерево возвращается к состоянию на ее начало.
        /// </summary>
        public void RollbackTransaction(object initiator)
        {
            // Drops every nesting level at once, whatever the depth. The project is reloaded from
            // the snapshot with the application's management info and applied again, then the
            // transaction ends; without a snapshot only the saved state is restored.
            if (transactionCount == 0)
                return;
            transactionCount = 0;
            if (transactionSnapshot != null)
            {
                dataModel.LoadProject(transactionSnapshot, ApplicationManager.Instance.ManagmentInfo);
                dataModel.ApplyProject();
            }
            EndTransaction(initiator);
        }

        /// <summary>Запоминает дерево на начало транзакции (во временном файле проекта).</summary>
        void TakeTransactionSnapshot()
        {
            // The state is saved before the snapshot so EndTransaction can restore it. The
            // snapshot is a raw-format project in a new temporary file from Path.GetTempFileName,
            // skipped when the tree has no root.
            stateBeforeTransaction = dataModel.GetState();
            transactionSnapshot = null;
            if (dataModel.GetRootNode() == null)
                return;
            transactionSnapshot = Path.GetTempFileName();
            dataModel.SaveProjectInRawFormat(transactionSnapshot, ApplicationManager.Instance.ManagmentInfo);
        }

        void EndTransaction(object initiator)
        {
            // Resets the type, deletes the temporary snapshot file and returns the model to the
            // state it had when the outermost transaction opened.
            currTransactionType = TransactionType.None;
            if (transactionSnapshot != null)
                File.Delete(transactionSnapshot);
            transactionSnapshot = null;
            dataModel.SetState(initiator, stateBeforeTransaction);
        }

		/// <summary>
		/// Дает статус модели данных
		/// </summary>
		public DataModelStatus GetDataModelState ()
		{
			return dataModel.GetState();
        }

		public void Reselect ( object sender )
		{
			// Selects the currently selected node again with the model's last view mode.
			dataModel.SelectNode (sender, dataModel.GetSelectedNode(), dataModel.GetLastSelectedViewMode() );
		}
		
        /// <summary>
        /// Обновляет адреса всех устройств на однотипные - как в базе данных ; снятие необходимости обновления адресов 
        /// </summary>
        public void RefreshDevicesAddresses()
        {
            // For each device directly under each segment, NodeEdited recomputes and announces its
            // address, then IsNeedSetAddress is set on its info. Every such device info must be a
            // LonDevice, because the cast has no check.
            foreach (var segment in GetSegments(this , Guid.Empty ))
                foreach (var dev in GetDevices(this, segment.Guid))
                {
                    NodeEdited(this, dev.Guid);    
                    ((LonDevice) dev.Info).IsNeedSetAddress=true;
                }
        }


		/// <summary>
		/// Дает тип модели данных (норм или под адаптером)
		/// </summary>
		public BuilderTypeEnum GetDataModelType ()
		{
			return dataModel.GetModelType();
        }

        /// <summary>
        /// Возвращает список устройств КСС 
        /// </summary>
        /// <param name="sender">Объект отправляющий запрос</param>
        /// <param name="segmentGuid">Уникальный идентификатор КСС(папка сегментов)</param>
        public List<CustomTreeNode> GetDevices(object sender, Guid segmentGuid)
        {
            // Only direct DeviceTreeNode children of the node are returned; an unknown Guid gives
            // an empty list.
            List<CustomTreeNode> list = new List<CustomTreeNode>();
            CustomTreeNode node = dataModel.GetNode(segmentGuid);
            if (node == null)
                return list;
            foreach (CustomTreeNode current in node.Nodes)
                if (current is DeviceTreeNode)
                    list.Add(current as DeviceTreeNode);
            return list;
        }
        /// <summary>
        /// Установка крипторежима
        /// </summary>
        /// <param name="sender">отправитель</param>
        /// <param name="systemNodeGuid">Guid системы </param>
        /// <param name="mode">True - крипторежим</param>
        public void SetCryptoMode(object sender, Guid systemNodeGuid, bool mode)
        {
            // GetSegments ignores the Guid, so DropProgrammed is called on every direct device of
            // every segment in the model.
            var segments = GetSegments(sender, systemNodeGuid);
            foreach (CustomTreeNode segment in segments)
            {
                foreach (DeviceTreeNode device in GetDevices(sender, segment.Guid))
                {
                    device.DropProgrammed();
                }
            }
            
        }

        /// <summary>
        /// Все ли устройства  "командные" - то есть nDevid равен 0x7f
        /// </summary>
        /// <param name="segmentGuid"> guid сегмента</param>
        /// <returns></returns>
        public bool SegmentWasProgrammed(Guid segmentGuid)
        {
            // True only when every direct device carries the WasProgrammed flag; a segment without
            // devices, or an unknown Guid, gives true.
            DeviceTreeNode node;
            foreach (DeviceTreeNode tmpNode in GetDevices(this, segmentGuid))
            {
                node = tmpNode;
                if ((node.State & TreeNodeState.WasProgrammed) == TreeNodeState.WasProgrammed)
                    continue;
                return false;
            }
            return true;
        }


        /// <summary>
        /// Методы устанавливают дату и системного пользователя для узлов что прошли событие 
        /// Сделаны для того что бы статусный бар писал когда узег последний раз прошел программирование 
        /// когда прочитали . 
        /// </summary>
        /// <param name="sender"> Отправитель </param>
        /// <param name="ksgGuid"> guid КСС</param>
        public void WasProgrammedKsg(object sender, Guid ksgGuid)
        {
            // Two passes. First, each global partition group is marked programmed when every node
            // below it by relation carries WasProgrammed, success being reset after each group.
            // Then, if every segment controller except the one named by ksgGuid already has
            // WasProgrammed, all users of all system user groups are marked programmed.
            bool success = true;
            IEnumerable<Guid> partitonGroupGuids = GetGlobalPartiotionGroups();
            foreach (Guid guid in partitonGroupGuids)
            {
                CustomTreeNode node = GetNode(this, guid);

                var nodeGuids = node.Info.GetRelatedElementsDown();
                foreach (Guid zoneGuid in nodeGuids)
                {
                    // The check stops at the first member without the flag; a group with no
                    // members counts as fully programmed.
                    if ((GetNode(this, zoneGuid).State & TreeNodeState.WasProgrammed) != TreeNodeState.WasProgrammed)
                    {
                        success = false;
                        break;
                    }
                }
                if (success)
                    node.Programmed();
                success = true;
            } 
            foreach (CustomTreeNode segment in GetSegments(this, Guid.Empty))
            {
                var ksg = GetSegmentControllerNode(this, segment.Guid);
                if (ksg.Guid != ksgGuid && (ksg.State & TreeNodeState.WasProgrammed) != TreeNodeState.WasProgrammed)
                {
                    success = false;
                    break;
                }
            }

            if (success == false)
                return;
            foreach (SYSUserGroupTreeNode groupTreeNode in GetSysUserGroups(this))
                foreach (var node in groupTreeNode.Nodes)
                    ((CustomTreeNode)node).Programmed();
        }

        public void WasReadedKsg(object sender, Guid ksgGuid)
        {
            // Runs the same global partition group pass as WasProgrammedKsg, marking each group
            // whose members all carry WasProgrammed.
            bool success = true;
            IEnumerable<Guid> partitonGroupGuids = GetGlobalPartiotionGroups();
            foreach (Guid guid in partitonGroupGuids)
            {
                CustomTreeNode node = GetNode(this, guid);

                var nodeGuids = node.Info.GetRelatedElementsDown();
                foreach (Guid zoneGuid in nodeGuids)
                {
                    if ((GetNode(this, zoneGuid).State & TreeNodeState.WasProgrammed) != TreeNodeState.WasProgrammed)
                    {
                        success = false;
                        break;
                    }
                }
                if (success)
                    node.Programmed();
                success = true;
            }
            foreach (CustomTreeNode segment in GetSegments(this, Guid.Empty))
            {
                var ksg = GetSegmentControllerNode(this, segment.Guid);
                if (ksg.Guid != ksgGuid && (ksg.State & TreeNodeState.WasProgrammed) != TreeNodeState.WasProgrammed)
                {
                    success = false;
                    break;
                }
            }
        }
        
        public void ChangeAdapter(object sender, Guid adapterGuid)
        {
            try
            {
                // The adapter node leads to its segment. When the event startup manager has a
                // state reader for that segment, the model is told the segment node was edited
                // with its current text; with no reader nothing happens.
                CustomTreeNode adapterNode = dataModel.GetNode(adapterGuid);
                DeviceTreeNode node = (DeviceTreeNode)dataModel.GetNode(adapterNode.SegmentGuid);
                var reader = ApplicationManager.Instance.GetEventStartupManager().GetStateReader(node.SegmentGuid);
                if (reader == null)
                    return;
                dataModel.NodeEdited(sender, node.Guid, node.Text);
            }
            catch (Exception)
            {
                MessageBox.Show(LocString.KeyToString("Change adapter error"), LocString.KeyToString("can_not_add_node_title"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        
        /// <summary>
        /// Счетчик количества ( . )
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="infoType"></param>
        /// <returns></returns>
        public IModelCounter GetCounter(Guid guid, Type infoType)
        {
            // Delegates to Counters with an info type filter; the overload below passes null as
            // the type.
            return Counters.GetCounter(dataModel, guid, infoType);
        }

        public IModelCounter GetCounter(Guid guid)
        {
            return Counters.GetCounter(dataModel, guid, null);
        }

        public CustomTreeNode GetNodeCounter(Guid guid)
        {
            return Counters.GetNodeCounter(dataModel, guid);
        }

        public CustomTreeNode GetNodeCounter(Guid guid, Type infoType)
        {
            return Counters.GetNodeCounter(dataModel, guid, infoType);
        }
       
        
        /// <summary>
        /// Collects the nodes that belong to a local partition. For each supported partition kind
        /// the parent container is scanned for children of the matching element type whose
        /// LocalPartition equals the partition's Number. E.g. a BR3 partition numbered 3 under a
        /// SegmentDevTreeNode yields that node's BR3TrailTreeNode children with LocalPartition 3.
        /// </summary>
        public static ICollection<CustomTreeNode> GetPartitionElements(LocalPartitionTreeNode part)
        {
            var list = new List<CustomTreeNode>();
            
            if (part is Bshes8PartitionTreeNode)
            {
                SegmentDevTreeNode segment =  part.ParentNode as SegmentDevTreeNode;
                if (segment == null)
                    return list;
                foreach (TreeNode node in segment.Nodes)
                    if (node is Bshes8TrailTreeNode && ((Bshes8TrailTreeNode)node).GetDeviceInfo().LocalPartition == part.Info.Number)
                        list.Add(node as Bshes8TrailTreeNode);
            }
            else
                if (part is StreletcPartitionTreeNode)
                {
                    // Streletc partitions sit under an expander node rather than a segment device,
                    // so the expander's children are scanned; a parent of another type gives an
                    // empty list.
                    StreletcExpanderTreeNode strl = part.ParentNode as StreletcExpanderTreeNode;
                    if (strl == null)
                        return list;
                    foreach (TreeNode node in strl.Nodes)
                        if (node is StreletcSensorTreeNode && ((StreletcSensorTreeNode)node).GetDeviceInfo().LocalPartition == part.Info.Number)
                            list.Add(node as StreletcSensorTreeNode);
                }
            else
                    if (part is BSLPartitionTreeNode)
                    {
                        SegmentDevTreeNode segment = part.ParentNode as SegmentDevTreeNode;
                        if (segment == null)
                            return list;
                        foreach (TreeNode node in segment.Nodes)
                            if (node is BSLChildTreeNode &&
                                ((BSLChildTreeNode) node).GetDeviceInfo().LocalPartition == part.Info.Number)
                                list.Add(node as BSLChildTreeNode);
                    }
            else
                        if (part is BR3PartitionTreeNode)
                        {
                            SegmentDevTreeNode segment = part.ParentNode as SegmentDevTreeNode;
                            if (segment == null)
                                return list;
                            foreach (TreeNode node in segment.Nodes)
                                if (node is BR3TrailTreeNode && ((BR3TrailTreeNode)node).GetDeviceInfo().LocalPartition == part.Info.Number)
                                    list.Add(node as BR3TrailTreeNode);
                        }
            // Other partition kinds, and parents of the wrong type, leave the list empty.
            return list;
        }

        public TreeBuilder GetTreeBuilder()
        {
            return dataModel.GetTreeBuilder();
        }

        public void DoneSomething(object sender)
        {
            dataModel.DoneSomethingEmit(sender);
        }

        /// <summary>
        /// A NID counts as present when the model's NID index maps it to a node.
        /// </summary>
        public bool IsContainsNid(object sender, string nid)
        {
            return dataModel.GetNodeByNid(nid) != null;
        }

        public CustomTreeNode GetNode(object sender, string nid)
        {
            return dataModel.GetNodeByNid(nid);
        }

        public void DeleteNid(object sender, string nid)
        {
            // A missing NID is left alone. Otherwise the model must report the removal as done and
            // the NID must no longer resolve afterwards, or a plain Exception is thrown.
            if (dataModel.GetNodeByNid(nid) == null)
                return;

            if (!dataModel.DelNid(nid))
                throw new Exception();

            if (dataModel.GetNodeByNid(nid) != null)
                throw new Exception();

        }

        public void SetNid(object sender, string nid, CustomTreeNode node)
        {
            // A NID may map to one node only: registering one that is already present throws, and
            // so does a registration the model did not keep.
            if (dataModel.GetNodeByNid(nid) != null)
                throw new Exception();

            dataModel.AddNid(nid, node);

            if (dataModel.GetNodeByNid(nid) == null)
                throw new Exception();
        }

        public void CheckNID(CustomTreeNode currNode, byte[] nidArray)
        {
            // The NID bytes are turned into the string key of the index. If that key belongs to a
            // different node, the user sees a duplicate message naming that node and an Exception
            // stops the caller; a key owned by currNode itself passes.
            string nid = Utils.Arrays.ArrayToString(nidArray);
            if (IsContainsNid(this, nid))
            {
                CustomTreeNode node = GetNode(this, nid);
                if (currNode != node)
                {
                    string message = string.Format(LocString.KeyToString("NIDDuplicatedFormat"), nid, TextDecorator.Run(node));
                    MessageBox.Show(message, LocString.KeyToString("can_not_add_node_title"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    throw new Exception();
                }
            }
        }
        
        /// <summary>
        /// Проверяет, является ли сегмент новым.(без нумерации устройств в БД)
        /// </summary>
        /// <param name="segmentGuid">Уникальный идентификатор сегмента</param>
        /// <returns></returns>
        public  bool IsNewSegment(object sender, Guid segmentGuid)
        {
            // True when every direct device has a state of exactly None, with no flags at all; a
            // segment without devices counts as new.
            return GetDevices(this, segmentGuid).All(b => b.State == TreeNodeState.None);
        }

        /// <summary>
        /// Проверяет, является ли изделие новым.(без нумерации устройств в БД)
        /// </summary>
        /// <param name="systemGuid">Уникальный идентификатор КСС верхнего уровня</param>
        /// <returns></returns>
        public bool IsNewSystem(object sender, Guid systemGuid)
        {
            // GetSegments ignores the Guid, so every segment in the model is tested, each through
            // its own SegmentGuid.
            return GetSegments(this, systemGuid).All(b => IsNewSegment(this, b.SegmentGuid));
        }

        /// <summary>
        /// Проверяет, есть ли в дереве КСС, для которых не осуществлен вызов "Сохранить в БД".
        /// </summary>
        public bool IsNotSavedSystem(object sender)
        {
            // True while no device of any segment has a positive DatabaseID; one device above 0
            // makes it false, and no segments at all give true.
            return GetSegments(sender, Guid.Empty).All(segment => GetDevices(this, segment.Guid).All(device => device.DatabaseID <= 0));
        }

        /// <summary>
        /// Возвращает текущий выбранный в дереве узел.
        /// </summary>
        public CustomTreeNode GetSelectedNode()
        {
            return dataModel.GetSelectedNode();
        }

        /// <summary>
        /// Пересчитывает положение индикатора при смене масштаба и вида отображения
        /// </summary>
        private static void Reposition(IndicatedTreeNode indicatedNode, int oldZoom, ManagmentView oldView, int newZoom, ManagmentView newView)
        {
            // Rescales a stored position from the zoom and view it was saved with to the
            // application's current ones, the arithmetic being in ToolBoxUtils.RefreshLocation.
            // Standart2 halves the zoom on either side: scaledZoom is newZoom halved for a new
            // Standart2 view, and factor is 0.5 for an old one. E.g. zoom 100 in Standart2 to zoom
            // 100 in another view passes scaledZoom 100 and factor 0.5.
            double scaledZoom = newZoom;
            if (newView == ManagmentView.Standart2)
                scaledZoom *= 0.5;
            double factor = 1d;
            if (oldView == ManagmentView.Standart2)
                factor = 0.5;
            // The cast requires every IndicatedTreeNode handed to this method to be a
            // PositionatingTreeNode.
            PositionatingTreeNode positioned = (PositionatingTreeNode)indicatedNode;
            Point location = ToolBoxUtils.RefreshLocation(new Point(positioned.left, positioned.top), oldZoom, newZoom, (int)scaledZoom, factor);
            positioned.top = location.Y;
            positioned.left = location.X;
        }

        /// <summary>
        /// Импорт сегментов
        /// </summary>
        /// <param name="fileName">Название файла</param>
        /// <param name="systemGuid">Уникальный идентификатор изделия</param>
        /// <param name="appType"> Тип приложения (репликатор, адаптер, нормальный?)</param>
        /// <param name="needToDropProgreaamed">true - для записи признака снятия признака Программировано с импортированных устройств (в случае совпадения типа изделия в файле с текущим типом изделия)</param>
        public List<CustomTreeNode> ImportSegment(string fileName, Guid systemGuid, ApplicationType appType, out Boolean needToDropProgreaamed)
        {
            string text;
            // Returns null on any rejection or error and the list of attached segments on success.
            // The out flag is set only when the file's system number differs and the user chooses
            // to continue.
            needToDropProgreaamed = false;
            var empty = new List<CustomTreeNode>();

            try
            {
                // Three readings are tried in turn: the stream decrypted, decompressed and decoded
                // as UTF-16, then the whole text decrypted as a string, then the raw text as it
                // is. Position is reset to 0 because the first attempt may have consumed part of
                // the stream.
                using (var fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                {
                    try
                    {
                        var stream = Cryptographer.Decrypt(fileStream, "IMPORT_KEY_PLACEHOLDER");
                        var buff = Compressor.DecompressData(stream);
                        text = Encoding.Unicode.GetString(buff);
                    }
                    catch (Exception)
                    {
                        fileStream.Position = 0;
                        using (var streamReader = new StreamReader(fileStream))
                        {
                            string buff = streamReader.ReadToEnd();
                            try
                            {
                                text = Cryptographer.Decrypt(buff, "IMPORT_KEY_PLACEHOLDER");
                            }
                            catch (Exception)
                            {
                                text = buff;
                            }
                        }
                    }
                }
                // BuilderTypeCheck throws DifferentSystemTypeException when the file's system type
                // differs from the open model's. That exception, and any read or XML error, is
                // logged with its own message and the import ends with null.
                text = this.BuilderTypeCheck(text);

            }
            catch (DifferentSystemTypeException e)
            {
                ApplicationManager.Instance.GetLogger().Error(LocString.KeyToString("importErrorDifferentType"), e, true);
                return null;
            }
            catch (Exception e)
            {
                ApplicationManager.Instance.GetLogger().Error(LocString.KeyToString("importErrorOfOperation") +
                                              Environment.NewLine + "Filename: " + fileName, e, true);
                return null;
            }

            TreeNode tmp_res = new CustomTreeNode();

            // The holder from ConfigModeSingle is held for the whole build of the imported tree
            // and disposed on every return path by the using block.
            using (ModeHolder mode = ConfigModeSingle.GetHolder())
            {
                try
                {
                    var node = GetNode(this, systemGuid);
                    var systemInfo = node.Info as Core.DeviceTypes.System;
                    var currMngInfo = new Core.Managment.BaseManagmentInfo();
                    var appMngInfo = ApplicationManager.Instance.ManagmentInfo;
                    // The file is loaded into a separate tree; currMngInfo is passed to the load
                    // and later compared with the application's management info to decide which
                    // positions to rescale.
                    tmp_res = GetTreeBuilder().LoadStructure(text, LoadingTypes.Loading, currMngInfo );
                    // Compares the Number of the file's first top node with that of the current
                    // tree's first node. On a mismatch the user may stop (null) or continue, which
                    // sets needToDropProgreaamed.
                    if (((CustomTreeNode)tmp_res.Nodes[0]).Info.Number != ((CustomTreeNode)((TreeNode)GetRootNode(this)).Nodes[0]).Info.Number)
                    {
                       
                        string message = string.Format(LocString.KeyToString("differentSystemNumber"),
                                                       ((CustomTreeNode)tmp_res.Nodes[0]).Info.Number);
                        DialogResult result = MessageBox.Show(message, LocString.KeyToString("About"), MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                        if (result == DialogResult.No)
                        {
                            return null;
                        }
                        needToDropProgreaamed = true;
                    }
                    var userNodes = new List<BaseCustomInfo>();

                    // The infos of all HWUserTreeNode nodes anywhere in the file tree are gathered
                    // first; they are the only accounts TryGetUsersInfo accepts for the import
                    // login.
                    foreach (CustomTreeNode childnode in tmp_res.Nodes)
                    {
                        var enumerator = new TreeInspector(childnode);
                        while (enumerator.GetNext())
                            if (enumerator.Current is HWUserTreeNode)
                               userNodes.Add(enumerator.Current.Info);
                    }
                    
                    foreach (CustomTreeNode ksgNode in tmp_res.Nodes)
                    {
                        var ksgNodeInfo = ksgNode.Info as Core.DeviceTypes.System;
                        string ksgCheckMessage= string.Empty;
                        // Crypto check against the current system: with crypto on, a file node
                        // that also has it on is refused; with crypto off, a file node that
                        // differs is refused. So the import passes only when the file's node has
                        // crypto off.
                        if (systemInfo.IsCryptoEnable)
                        {
                            if (systemInfo.IsCryptoEnable == ksgNodeInfo.IsCryptoEnable)
                            {
                                ksgCheckMessage = string.Format(LocString.KeyToString("CryptoMessage"));
                            }
                        }
                        else if (systemInfo.IsCryptoEnable != ksgNodeInfo.IsCryptoEnable)
                            {
                            ksgCheckMessage = string.Format(LocString.KeyToString("CryptoMessage"));
                            }
                        if (!string.IsNullOrEmpty(ksgCheckMessage))
                        {
                            MessageBox.Show(ksgCheckMessage, LocString.KeyToString("can_not_add_node_title"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return null;
                        }

                        // The file's segments are the direct children whose Guid equals their own
                        // SegmentGuid, so only segment roots are picked.
                        var segments = new List<CustomTreeNode>();
                        foreach (CustomTreeNode node1 in ksgNode.Nodes)
                        {
                            if (node1.Guid == node1.SegmentGuid)
                            segments.Add(node1);
                        }

                        // Indexes the current tree's devices by the code of their IImportWirelEx
                        // info, leaving out codes 0 and -1. Two current devices with the same code
                        // make Add throw, and the outer catch turns that into a null result.
                        var dic = new Dictionary<int, CustomTreeNode>();
                        foreach (CustomTreeNode sys in GetSegments(this, Guid.Empty))
                            foreach (CustomTreeNode segment in GetDevices(this, sys.Guid))
                            {
                                var node1 = segment.Info as IImportWirelEx;
                                if (node1 != null && node1.GetCode() != 0 && node1.GetCode() != -1)
                                    dic.Add(((IImportWirelEx) segment.Info).GetCode(), segment);
                            }
                        // An imported device whose code matches an existing one stops the import.
                        // The message names the file, the code shifted right by 8 bits in four hex
                        // digits, the existing device and, when present, the linked file name;
                        // e.g. code 0x012345 shows as 0123.
                        foreach (CustomTreeNode segment in segments )
                        {
                            foreach (TreeNode childN in segment.Nodes)
                            {
                                var device = (CustomTreeNode)childN;
                                if (device.Info is IImportWirelEx)   
                                {
                                    var wirless = device.Info as IImportWirelEx;
                                        if (dic.ContainsKey(wirless.GetCode()))
                                        {
                                            string msg;
                                            if (string.IsNullOrEmpty(wirless.GetFileName()))
                                                msg = string.Format( LocString.KeyToString("IncorrectConfigurationFileStrFormatWithoutConfigFileLink"),
                                                    fileName,
                                                    string.Format("{0:X4}", wirless.GetCode() >> 8),
                                                    TextDecorator.Run(dic[wirless.GetCode()])); 
                                            else
                                            {
                                            msg=string.Format(
                                               LocString.KeyToString("IncorrectConfigurationFileStrFormat"),
                                                fileName,
                                                string.Format("{0:X4}", wirless.GetCode() >> 8), 
                                                wirless.GetFileName(),
                                                 TextDecorator.Run(dic[wirless.GetCode()]));
                                            }
                                            MessageBox.Show(msg , LocString.KeyToString("can_not_add_node_title"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                                            return null;
                                        }
                                    }
                                }
                            }
                        
                        // The login dialog is shown only after the file checks; a failed or
                        // cancelled login ends the import with null.
                        string tempUserMessage = string.Empty;
                        string tempUserPasswd = string.Empty;
                        if (!TryGetUsersInfo(userNodes, out tempUserMessage, out tempUserPasswd))
                            return null;
                        //Проверка ограничения количества сегментов в системе.
                        int segmentCount = GetSegments(this, Guid.Empty).Count;
                        int nodeCount = segments.Count;
                        // Existing plus imported segments are checked against 254. Above it, the
                        // user is told how many more fit (254 minus the existing count, e.g. 250
                        // existing gives 4) and may still continue with Yes.
                        if (segmentCount + nodeCount > 254)
                        {
                            string message = string.Format(LocString.KeyToString("MaxSegmentCountExceededMessage"), 254, 254 - segmentCount);
                            DialogResult result = MessageBox.Show(message, LocString.KeyToString("About"), MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                            if (result == DialogResult.No)
                                return null;
                        }
                        // Maps each non-zero GlobalNumber met in imported partition groups to the
                        // Guid of the first group that carried it; it is shared by all segments of
                        // this file node.
                        var globalParitionGroups = new Dictionary<int, Guid>();
                        foreach (SegmentTreeNode segment in segments)
                        {
                            // A new segment number is taken from the current system node for each
                            // segment; -1 stops the import.
                            int number = node.GetNewNumber(((CustomTreeNode)segment).Info.GetType(), node);
                            if (number == -1)
                                return null;
                           
                            // A segment whose Guid is already in the tree is logged and skipped;
                            // the else branch rebinds and attaches the rest.
                            var ansNode = GetNode(this, ((CustomTreeNode) segment).Guid);
                            if (ansNode != null) 
                                logger.Error(LocString.KeyToString("alreadyContainNode"), true, segment.Text);
                            else
                            {
                                ((CustomTreeNode)segment).ParentGuid = systemGuid;
                                // модель подвешивает узел к его ParentNode: сегмент уходит из дерева файла в систему
                                ((TreeNode)segment).Remove();
                                ((CustomTreeNode)segment).ParentNode = node;
                                ((CustomTreeNode)segment).Info.Number = number;
                            
                                ((CustomTreeNode)segment).ReInitWeights();
                                //переинициализируем гуиды, номера, родственников для узлов нового сегмента
                                var currIt = new TreeInspector((CustomTreeNode)segment);
                                    // Every node of the segment, the segment itself included, is
                                    // bound to the current system and to this segment and renamed
                                    // from its custom name. LonDevice infos are marked imported,
                                    // keep their old address in OldAddres and are flagged to get a
                                    // new address.
                                    while (currIt.GetNext())
                                    {
                                        currIt.Current.System = (Core.tree.SystemTreeNode)node;
                                        currIt.Current.SystemGuid = node.Guid;
                                        currIt.Current.Segment = segment;
                                        currIt.Current.SegmentGuid = ((CustomTreeNode)segment).Guid;

                                        currIt.Current.RenameNode(currIt.Current.CustomName, false);

                                        var lonInfo = currIt.Current.Info as LonDevice;
                                        if (lonInfo != null)
                                        {
                                            lonInfo.WasImported = true;
                                            lonInfo.OldAddres = lonInfo.Addres;
                                            lonInfo.IsNeedSetAddress = true;
                                        }
                                        
                                        // The first group met with a given non-zero GlobalNumber
                                        // records its Guid and has its GlobalNumber set to -1.
                                        // Later groups with that number read the recorded group's
                                        // current GlobalNumber from the model and copy it.
                                        if (currIt.Current is LonPartitionGroupTreeNode)
                                        {
                                            var partInfo = (CustomPartitionGroup)currIt.Current.Info;
                                            if (partInfo.GlobalNumber != 0)
                                            {
                                                if (!globalParitionGroups.ContainsKey(partInfo.GlobalNumber))
                                                {
                                                    globalParitionGroups.Add(partInfo.GlobalNumber, currIt.Current.Guid);
                                                    partInfo.GlobalNumber = -1;
                                                }
                                                else
                                                {
                                                    var info = GetNode(this, globalParitionGroups[partInfo.GlobalNumber]).Info as CustomPartitionGroup;
                                                    partInfo.GlobalNumber = info.GlobalNumber;
                                                }

                                           }
                                            
                                        }
                                      
                                        // Positions of indicated nodes are rescaled only for the
                                        // four indicated types below, and only when the file's
                                        // zoom or view for that kind differs from the
                                        // application's.
                                        var indicatedTreeNode = currIt.Current as IndicatedTreeNode;
                                        
                                        if (indicatedTreeNode != null)
                                        {
                                            if (indicatedTreeNode.GetIndicatedType() == IndicatedType.LonPartition)
                                            {
                                                    if (currMngInfo.ZoomPartitions != appMngInfo.ZoomPartitions || currMngInfo.ViewPartitions != appMngInfo.ViewPartitions )
                                                        Reposition(indicatedTreeNode, currMngInfo.ZoomPartitions, currMngInfo.ViewPartitions,
                                                                   appMngInfo.ZoomPartitions, appMngInfo.ViewPartitions);
                                            }
                                            
                                            if (indicatedTreeNode.GetIndicatedType() == IndicatedType.LonPartitionGroup)
                                            {
                                            
                                                    if (currMngInfo.ZoomGroupPartitions != appMngInfo.ZoomGroupPartitions || currMngInfo.ViewGroupPartitions != appMngInfo.ViewGroupPartitions)
                                                        Reposition(indicatedTreeNode, currMngInfo.ZoomGroupPartitions, currMngInfo.ViewGroupPartitions,
                                                                   appMngInfo.ZoomGroupPartitions, appMngInfo.ViewGroupPartitions);
                                            
                                            }

                                            if (indicatedTreeNode.GetIndicatedType() == IndicatedType.LonRelayGroup)
                                            {
                                                    if (currMngInfo.ZoomGroupRelay != appMngInfo.ZoomGroupRelay || currMngInfo.ViewGroupRelay != appMngInfo.ViewGroupRelay)
                                                        Reposition(indicatedTreeNode, currMngInfo.ZoomGroupRelay, currMngInfo.ViewGroupRelay,
                                                                   appMngInfo.ZoomGroupRelay, appMngInfo.ViewGroupRelay);
                                            }
                                            
                                            if (indicatedTreeNode.GetIndicatedType() == IndicatedType.ExtinguisherGroup)
                                            {
                                                
                                                    if (currMngInfo.ZoomExtinguishers != appMngInfo.ZoomExtinguishers || currMngInfo.ViewExtinguishers != appMngInfo.ViewExtinguishers)
                                                        Reposition(indicatedTreeNode, currMngInfo.ZoomExtinguishers, currMngInfo.ViewExtinguishers,
                                                                   appMngInfo.ZoomExtinguishers, appMngInfo.ViewExtinguishers);
                                            }
                                        }
                                    }
                                // The segment goes into the model only after all its nodes have
                                // been rebound; FixVisitor then runs over it.
                                dataModel.AddNode(this, (CustomTreeNode)segment);
                                empty.Add((CustomTreeNode)segment);
                                DataManager.FixVisitor fixVisitor = new FixVisitor(dataModel);
                                ((CustomTreeNode)segment).AcceptVisitor<CustomTreeNode>(null, fixVisitor);
                                // If the imported segment names an adapter, and another segment
                                // already uses the same adapter name and HWServer, the imported
                                // segment's adapter node and name are cleared, leaving it without
                                // an adapter.
                                string adapterGuidInString = ((DeviceTreeNode) segment).GetDeviceInfo().AdapterName;
                                if (!String.IsNullOrEmpty(adapterGuidInString))
                                {
                                    foreach (SegmentTreeNode segNode in GetSegments(this, Guid.Empty))
                                    {
                                        if (segNode.Guid == ((CustomTreeNode) segment).Guid)
                                            continue;
                                        Segment segInfo = (Segment)((CustomTreeNode)segment).Info;
                                        Segment segInfoNode = (Segment)(segNode.Info);
                                        if (segInfo.AdapterName==segInfoNode.AdapterName && segInfo.HWServer==segInfoNode.HWServer)
                                        {
                                            segInfo.SetAdapterNode(Guid.Empty);
                                            segInfo.AdapterName = null;
                                        }
                                    }
                                }
                            }


                        }
                        // While authorization is pending, the credentials typed during the import
                        // become the current user.
                        if (NeedAutorization)
                            SetCurrentUser(tempUserMessage, tempUserPasswd, appType);
                    }
                }
                catch (Exception)
                {
                    // Any exception while building or attaching ends the import with null;
                    // segments already added to the model by then stay there.
                    return null;
                }
            }
            return empty;
        }



        /// <summary>
        /// Нужно для фиксиации необходимости регистрации адресов для адаптера 
        /// (например при откючении сегмента от адаптера , адрес менятся - и прогр мбыть автоматической )
        /// помечаются два класса - информации , и родители 
        /// </summary>
        /// <param name="node"></param>
        public void FixModel(CustomTreeNode node)
        {
            // Runs FixVisitor over the node's subtree, the same pass ImportSegment applies to each
            // imported segment.
            DataManager.FixVisitor fixIDs = new FixVisitor(dataModel);
            node.AcceptVisitor<CustomTreeNode>(null, fixIDs);
        }

        private string BuilderTypeCheck(string text)
        {
            // Two file layouts are recognized by the second top node. With the first constant's
            // name, one element named by the second constant holds the type in its Value
            // attribute, firesys when missing; without exactly one such element the text passes
            // unchecked. A node named file with exactly one stype element gives the type as text.
            // A different type throws; an unknown layout returns null.
            XmlDocument doc = new XmlDocument();
            // With no resolver set, loading does not fetch external DTDs or entities named in the
            // text.
            doc.XmlResolver = null;
            doc.LoadXml(text);
            // SYS modelInfo
            string modelguid = "20d1cf00-761a-11df-a69e-0002e3e4dbbc";
            // The second top-level node, which for a file that opens with an XML declaration is
            // the root element.
            XmlNode modelBuilderNode = doc.FirstChild.NextSibling;
            if (modelBuilderNode.Name == modelguid)
            {
                string buildtypeguid = "1474dce0-77bb-11df-a69e-0002e3e4dbbc";
                XmlNodeList buildtypenodes = doc.GetElementsByTagName(buildtypeguid);
                if (buildtypenodes.Count == 1)
                {
                    BuilderTypeEnum buildType = BuilderTypeEnum.firesys;
                    if (buildtypenodes[0].Attributes["Value"] != null)
                        buildType = (BuilderTypeEnum) Enum.Parse(typeof (BuilderTypeEnum),
                                                                 buildtypenodes[0].Attributes["Value"].Value);
                    if (dataModel.GetModelType() != buildType)
                        throw new DifferentSystemTypeException();
                    return text;
                }
                return text;
            }
            // конфигурация, которую записывает программа: <file><version><stype>тип изделия</stype>
            XmlNodeList stype = doc.GetElementsByTagName("stype");
            if (modelBuilderNode.Name == "file" && stype.Count == 1)
            {
                if (dataModel.GetModelType() != (BuilderTypeEnum)Enum.Parse(typeof(BuilderTypeEnum), stype[0].InnerText))
                    throw new DifferentSystemTypeException();
                return text;
            }
            return null;
        }
        
        #region Работа с COM портом

        /// <summary>
        /// Дает адаптер по его номеру , который используется для работы с резервами 
        /// </summary>
        /// <param name="serverID">Сетевой номер сервера</param>
        /// <returns>Данные адаптера</returns>
        public HWServerData GetHWServerDataById ( int serverID )
		{
			return dataModel.GetHWServerDataById(serverID);
		}

		/// <summary>
		/// Дает список адаптеров, с иформацонной инкапсуляцией
		/// </summary>
		/// <returns>Данные адаптеров</returns>
		public IEnumerable<HWServerData> GetHWServersData()
		{
			return dataModel.GetHWServersData();
		}

        /// <summary>
        /// Временная печать
        /// </summary>
        /// <param name="sender">Источник</param>
        /// <returns>Ставит печать</returns>
        public SelectionStopHolder GetStopSelectionsHolder(object sender)
        {
            // Selections stop for the sender as soon as the holder is created; use it in a using
            // block so that Dispose resumes them.
            return new SelectionStopHolder(sender, dataModel);
        }
        /// <summary>
        /// Pairs StopSelections in the constructor with ResumeSelections in Dispose for the same
        /// sender; disposing twice calls ResumeSelections twice.
        /// </summary>
        public class SelectionStopHolder : IDisposable
        {
            private readonly object sender;
            private readonly IDataModel model;

            public SelectionStopHolder(object sender, IDataModel model)
            {
                this.sender = sender;
                this.model = model;

                model.StopSelections(sender);
            }

            public void Dispose()
            {
                model.ResumeSelections(sender);
            }
        }
        #endregion
        
        public static IAuthData AutoAuthData
        {
            get { return autoAuthData; }
            set { autoAuthData = value; }
        }
        
        /// <summary>
        /// Загружает проект.
        /// </summary>
        /// <param name="fileName">Файл проекта.</param>
        public bool LoadProject(string fileName, BaseManagmentInfo mInfo)
        {
            // The file name is stored before loading, so LastOpenedFileName and ReloadProject use
            // it even when the load returns false. The project is only loaded here; applying it
            // and logging in happen in ApplyProject.
            LoggerSingleton.Instance.Logger.Info(string.Format("Начало загрузки проекта из файла {0}", fileName));
            lastOpenedfileName = fileName;
            bool res = dataModel.LoadProject(fileName, mInfo);
            LoggerSingleton.Instance.Logger.Info("Завершение загрузки проекта. Результат {0} состояние модели данных {1}", res, dataModel.GetState());
            return res;
        }
        
        /// <summary>
        /// Перечитывает последний открытый проект
        /// </summary>
        public bool ReloadProject()
        {
            // Reloads the last file with the application's management info, then applies it again
            // with the current user's stored name and password. If these no longer log in,
            // NeedAuthorization is raised and false returned, even when the load succeeded.
            if (String.IsNullOrEmpty(lastOpenedfileName))
                return false;
            bool res = dataModel.LoadProject(lastOpenedfileName, ApplicationManager.Instance.ManagmentInfo);
            bool authorized = ApplyProject(Telvanor.Configuration.Configuration.Instance.CurrentUser.GetUserName(), Telvanor.Configuration.Configuration.Instance.CurrentUser.GetUserPassword(),
                                  ApplicationManager.Instance.ApplicationType);

            if (!authorized)
                OnNeedAuthorization();

            return authorized ? res : false;
        }

        private bool IsInfoAffectsCurrentUser(IEnumerable<Guid> guids)
        {
            // True as soon as one Guid names a node whose info is an HWUser marked IsSystemUser;
            // every Guid must resolve to a node.
            foreach (var guid in guids)
            {
                var node = this.GetNode(this, guid);
                var hwuser = node.Info as HWUser;

                if (hwuser != null && hwuser.IsSystemUser)
                    return true;
            }

            return false;
        }

        public void ReloadInfo(IEnumerable<Guid> infos)
        {
            // The model reloads the infos first; NeedAuthorization is raised afterwards only if
            // one of them is a system user.
            dataModel.ReloadInfo(infos);

            if (IsInfoAffectsCurrentUser(infos))
                OnNeedAuthorization();
        }
        
        /// <summary>
        /// Создает новый проект.
        /// </summary>
        public void NewProject(BuilderTypeEnum systemType, ApplicationType appType)
        {
            // Clears the last file name so ReloadProject refuses until a save. The model stays in
            // New state while the project is built, which makes the add methods skip their own
            // transactions, and is set back to None in finally even when creation fails.
            lastOpenedfileName = String.Empty;
            try
            {
                dataModel.SetState(this, DataModelStatus.New);
                dataModel.NewProject(systemType);
                
                // Replicator and adapter models get a built-in user with replicator rights and
                // Guid.Empty; any other model logs in the first system user of the new tree.
                if (GetDataModelType() == BuilderTypeEnum.Repplicator)

                    Telvanor.Configuration.Configuration.Instance.CurrentUser =
                        new ApplicationUser(0, @"Repplicator", new byte[0], UserRights.Repplicator) { Guid = Guid.Empty };
                
                else if (GetDataModelType() == BuilderTypeEnum.Adapter)

                    Telvanor.Configuration.Configuration.Instance.CurrentUser =
                        new ApplicationUser(0, @"Repplicator", new byte[0], UserRights.Repplicator) { Guid = Guid.Empty };

                else
                
                    SetCurrentUser(GetSysUsers(this).First() as HWUserTreeNode , appType);

            }
            finally
            {
                dataModel.SetState(this , DataModelStatus.None);
            }
        }

        /// <summary>
        /// Сохраняет проект в файл.
        /// </summary>
        /// <param name="fileName">Файл проекта.</param>
        /// <param name="mInfo"> Информация о местонахождении сети элементов в дереве (элементов визуализации) </param>
        public void SaveProject(string fileName, BaseManagmentInfo mInfo)
        {
            lastOpenedfileName = fileName;
            dataModel.SaveProject(fileName, mInfo);
        }
        
        /// <summary>
        /// Сохраняет проект в файл в необработанном формате.
        /// </summary>
        /// <param name="fileName">Путь к файлу.</param>
        /// <param name="mInfo"></param>
        public void SaveProjectInRawFormat(string fileName, BaseManagmentInfo mInfo)
        {
            lastOpenedfileName = fileName;
            dataModel.SaveProjectInRawFormat(fileName, mInfo);
        }

        /// <summary>
        /// Есть ли авторизация
        /// </summary>
        public bool AutorisationType()
        {
            // Adapter models never need a login. Replicator models need one when the first segment
            // has a hardware user numbered 31. Other models need one whenever any system user
            // exists.
            if (GetDataModelType() == BuilderTypeEnum.Adapter)
                return false;
            if (GetDataModelType() == BuilderTypeEnum.Repplicator)
            {
                var users = GetUsers(this, GetSegments(this, Guid.Empty).First().Guid);
                return users.Any(x => (x as HWUserTreeNode).UserInfo.Number == 31);
            }
            return GetSysUsers(this).Count > 0;
        }

        /// <summary>
        /// Строка - описание типа сегмента , используется для формирования заголовка при печати 
        /// </summary>
        public string GetSystemDescription()
        {
            return TextDecorator.Run(GetSystemTreeNode() as CustomTreeNode);
        }

        
        public void ApplyProject(ApplicationType appType)
        {
            // Applies the project without credentials. Adapter and replicator models apply it and
            // set a built-in user with an empty name and replicator rights.
            LoggerSingleton.Instance.Logger.Info(@"Применение проекта. Состояние модели данных {0}" , dataModel.GetState());
            bool res = true;
            try
            {
                if (GetDataModelType() == BuilderTypeEnum.Adapter)
                {
                    dataModel.ApplyProject();
                    Telvanor.Configuration.Configuration.Instance.CurrentUser =
                        new ApplicationUser(0, "", new byte[0], UserRights.Repplicator) { Guid = Guid.Empty };
                    return;
                }
                
                if (GetDataModelType() == BuilderTypeEnum.Repplicator)
                {
                    dataModel.ApplyProject();
                    Telvanor.Configuration.Configuration.Instance.CurrentUser =
                        new ApplicationUser(0, "", new byte[0], UserRights.Repplicator) { Guid = Guid.Empty };
                    return;
                }
                // Other models must contain a system user numbered 2047, which is made current
                // before the project is applied; without it a TerminateApplicationException is
                // thrown.
                HWUserTreeNode loginedUser = GetSysUsers(this).FirstOrDefault(x => x.Info.Number == 2047) as HWUserTreeNode;
                if (loginedUser == null)
                {
                    logger.Fatal("Не найден пользователь");
                    throw new TerminateApplicationException();
                }
                SetCurrentUser(loginedUser, appType);
                dataModel.ApplyProject();
            }
            catch (Exception e)
            {
                    res = false;
                    LoggerSingleton.Instance.Logger.Error(@"Ошибка при применении проекта", e);
                    throw;
            }
            finally
            {
                LoggerSingleton.Instance.Logger.Info(@"Завершено применение проекта. Результат {0}. Состояние модели данных {1}", res, dataModel.GetState());
            }
        }
       
        public bool ApplyProject(string login, string password, ApplicationType appType)
        {
            // Only adapter models skip the login here; replicator models go through SetCurrentUser
            // like the rest. A failed login returns false before the project is applied.
            LoggerSingleton.Instance.Logger.Info(@"Применение проекта для пользователя {0}. Состояние модели данных {1}", login, dataModel.GetState());
            bool res = true;
            try
            {
                if (GetDataModelType() == BuilderTypeEnum.Adapter)
                {
                    dataModel.ApplyProject();
                    Telvanor.Configuration.Configuration.Instance.CurrentUser =
                        new ApplicationUser(0, "", new byte[0], UserRights.Repplicator) { Guid = Guid.Empty };
                    return true;
                }
                else
                
                    if (!SetCurrentUser(login, password, appType))
                        return false;

                dataModel.ApplyProject();
                return true;
            }
            catch (Exception e)
            {
                res = false;
                LoggerSingleton.Instance.Logger.Error(@"Ошибка при применении проекта", e);
                throw;
            }
            finally
            {
                LoggerSingleton.Instance.Logger.Info(@"Завершено применение проекта. Результат {0}. Состояние модели данных {1}", res, dataModel.GetState());
            }
        }

        /// <summary>
        /// Авторизация пользователя (применение проекта) - проектируешь как работаешь в 
        /// проектировании - для снятия визуализации - функций которума не нужны  
        /// применить настройки - просто применяет настройки для пользователя
        /// 
        /// </summary>
        public bool ApplyProject(string login, byte[] password, ApplicationType appType)
        {
            // Same as the string overload, except that the password is already six bytes and
            // replicator models also skip the login.
            LoggerSingleton.Instance.Logger.Info(@"Применение проекта для пользователя {0}. Состояние модели данных {1}", login, dataModel.GetState());
            bool res = true;
            try
            {
                if (GetDataModelType() == BuilderTypeEnum.Adapter)
                {
                    dataModel.ApplyProject();
                    Telvanor.Configuration.Configuration.Instance.CurrentUser =
                        new ApplicationUser(0, "", new byte[0], UserRights.Repplicator) { Guid = Guid.Empty };
                    return true;
                }
                else if (GetDataModelType() == BuilderTypeEnum.Repplicator)
                {
                    dataModel.ApplyProject();
                    Telvanor.Configuration.Configuration.Instance.CurrentUser =
                        new ApplicationUser(0, "", new byte[0], UserRights.Repplicator) { Guid = Guid.Empty };
                    return true;
                }
                else if (!SetCurrentUser(login, password, appType))
                    return false;
                    
                
                dataModel.ApplyProject();
                return true;
            }
            catch (Exception e)
            {
                res = false;
                LoggerSingleton.Instance.Logger.Error(@"Ошибка при применении проекта", e);
                throw;
            }
            finally
            {
                LoggerSingleton.Instance.Logger.Info(@"Завершено применение проекта. Результат {0}. Состояние модели данных {1}", res, dataModel.GetState());
            }
        }

        /// <summary>
        /// Устанавливает текущего пользователя.
        /// </summary>
        /// <param name="login">Логин пользователя.</param>
        /// <param name="password">Пароль пользователя.</param>
        /// <param name="appType">Тип приложения. Если передается тип приложения как "Программа" и у пользователя нет прав на запуск программы, то пользователь не выставляется</param>
        public bool SetCurrentUser(string login, string password, ApplicationType appType)
        { 
            // Turns a password of up to six digits into the six-byte form stored for users: each
            // digit becomes one byte with its value, unused bytes stay 0xFF; e.g. "42" gives 4, 2,
            // FF, FF, FF, FF. Logins over 16 characters, passwords over 6 characters or any
            // non-digit character return false.
            if (password.Length > 6 || !String.IsNullOrEmpty(login) && login.Length > 16)
                return false;

            byte[] pass = new byte[6];
            for (int i = 0; i < 6; i++)
                pass[i] = 0xff;
            int index = 0;
            foreach (char c in password)
            {
                byte temp;
                if (!Byte.TryParse(Convert.ToString(c) , out temp))
                {
                    return false;
                }
                pass[index++] = Byte.Parse(Convert.ToString(c));
            }
            return SetCurrentUser(login, pass, appType);
        }

        public bool SetCurrentUser(string login, byte[] password, ApplicationType appType)
        {
            // Adapter models accept any credentials without touching the current user.
            if (GetDataModelType() == BuilderTypeEnum.Adapter)
               return true;
            
            // Decides below whether an authorizing user already exists or a default group and user
            // must first be created.
            bool auth = AutorisationType(); // Нужна ли вообще авторизация
            if (GetDataModelType() == BuilderTypeEnum.Repplicator)
            {
                if (!auth)
                {
                    // The group is taken from the first segment's hardware user groups. When there
                    // is none, the programmer runs the command with this Guid on the segment
                    // controller with AddParams count 1, and the first system user group is used;
                    // any failure becomes MaxElementCountExceededException.
                    var segment = this.GetSegments(this, Guid.Empty).First();
                    CustomTreeNode group = GetUserGroups(this, segment.Guid).ListFirstOrDefault();
                    if (group == null)
                    {
                        try
                        {
                            ApplicationManager.Instance.GetProgrammer().Run(new Guid("bea34046-0df0-45fe-849d-65b4fe2b6f04"), GetSegmentControllerNode(this, segment.Guid).Guid, new AddParams("", 1));
                            group = GetSysUserGroups(this).First();
                        }
                        catch (Exception e)
                        {
                            throw new MaxElementCountExceededException(string.Empty, e);
                        }
                    }
                    HWUserTreeNode user;
                    try
                    {
                        ApplicationManager.Instance.GetProgrammer().Run(new Guid("199040c5-72bd-4132-ae01-c0d0f84d98bd"),
                            group.Guid, new AddParams("",1));
                        // The new user is the first segment user still in state None with
                        // PasswordType DISABLED. Its group then gets configuration rights, so the
                        // user passes the configurator check in SetCurrentUser(node).
                        user = GetUsers(this, segment.Guid).First(x => x.State == TreeNodeState.None && ((HWUserTreeNode)x).UserInfo.PasswordType == PasswordType.DISABLED) as HWUserTreeNode;
                        (group.Info as HWUserGroup).ConfigEnable = true;

                    }
                    catch (Exception e)
                    {
                        throw new MaxElementCountExceededException(string.Empty, e);
                    }
                    try
                    {
                        // The user gets number 31, which AutorisationType looks for, a fixed
                        // six-byte password and a name rebuilt by RenameNode.
                        user.UserInfo.Number = 31;
                        user.UserInfo.PasswordType = 0;
                        user.UserInfo.Password = new byte[] {0x01, 0x01, 0x01, 0x01, 0xFF, 0xFF};
                        user.RenameNode(string.Empty, false);
                        GetSegmentControllerNode(this, segment.Guid).State &= ~TreeNodeState.WasProgrammed; // для того, чтобы не происходило поитного программирования 
                        var retVal= SetCurrentUser(user, appType);
                        return retVal;
                    }
                    catch
                    {
                        return false;
                    }
                    finally
                    {
                        // The project is applied in finally, whether or not the new user could be
                        // made current.
                        dataModel.ApplyProject();
                    }
                }
                if (password.Length > 6 || !String.IsNullOrEmpty(login) && login.Length > 16)
                    return false;
                int number;
                // Replicator logins are user numbers only, so a non-numeric login fails. A user
                // with no stored password matches six 0xFF bytes, which is what an empty password
                // string becomes.
                if (Int32.TryParse(login, out number))
                    foreach (HWUserTreeNode user in GetUsers(this, GetSegments(this, Guid.Empty).First().Guid))
                        if (user.UserInfo.Number == number)
                            if (Utils.Arrays.Equal(password, user.UserInfo.Password == null ? new byte[] { 0xff, 0xff, 0xff, 0xff, 0xff, 0xff } : user.UserInfo.Password) &&
                                SetCurrentUser(user, appType))
                            {
                                NeedAutorization = false;
                                return true;
                            } 
               
                return false;

            }

            // Other models with no system users: a system group is taken or created, one user is
            // added to it, given a fixed password and the localized login, and logged in.
            if (!auth)
            {
                CustomTreeNode group = null;
                HWUserTreeNode user = null;
                try
                {
                    group = GetSysUserGroups(this).ListFirstOrDefault();
                    if (group == null)
                    {
                        // Runs the command with this Guid on the system node with AddParams count
                        // 1 when no system user group exists; a failure becomes
                        // MaxElementCountExceededException.
                        ApplicationManager.Instance.GetProgrammer().Run(new Guid("51272274-9a01-38e4-aa63-337bb471d1c6"), GetSystemTreeNode().Guid, new AddParams("", 1));
                        group = GetSysUserGroups(this).First();
                    }
                }
                catch (Exception e)
                {
                    throw new MaxElementCountExceededException(string.Empty, e);
                }
                try
                {
                    ApplicationManager.Instance.GetProgrammer().Run(new Guid("d4b43a3a-bffb-481a-92c5-2bf23e7a1767"), group.Guid, new AddParams(string.Empty, 1));
                    // This branch runs only when there were no system users, so the first system
                    // user is the one just added; its group gets configuration rights.
                    user = GetSysUsers(this).First() as HWUserTreeNode;
                    (group.Info as HWUserGroup).ConfigEnable = true;
                }
                catch (Exception e)
                {
                    throw new MaxElementCountExceededException(string.Empty, e);
                }
                try
                {
                    user.UserInfo.PasswordType = 0;
                    user.UserInfo.Password = new byte[] { 0x01, 0x01, 0x01, 0x01, 0xFF, 0xFF };
                    user.UserInfo.Login = LocString.KeyToString("UserLoqinFIO");
                    foreach (var segment in dataModel.GetSegments())
                    {
                        GetSegmentControllerNode(this, segment.Guid).State &= ~TreeNodeState.WasProgrammed; // для того, чтобы не происходило поитного программирования 
                    }
                    return SetCurrentUser(user, appType);
                }
                catch
                {
                    return false;
                }
                finally
                {
                    // As in the replicator branch, the project is applied whether or not the login
                    // succeeded.
                    dataModel.ApplyProject();
                }
            }

            // A numeric login is matched only against user numbers, any other login against login
            // names, so "5" never matches a user whose login text is "5". The first user whose
            // password bytes match and who passes the rights check becomes current.
            if (password.Length > 6 || !String.IsNullOrEmpty(login) && login.Length > 16)
                return false;
            bool result = false;
            int parserNumber;
            if (Int32.TryParse(login, out parserNumber))
            {
                foreach (HWUserTreeNode user in GetSysUsers(this))
                    if (user.UserInfo.Number == parserNumber && Utils.Arrays.Equal(password, user.UserInfo.Password) && SetCurrentUser(user, appType))
                    {
                        result = true;
                        break;
                    }
            }
            else
            {
                foreach (HWUserTreeNode user in GetSysUsers(this))
                    if (user.UserInfo.Login == login && Utils.Arrays.Equal(password, user.UserInfo.Password) && SetCurrentUser(user, appType))
                    {
                        result = true;
                        break;
                    }
            }
            if (result == false)
                return false;
            // A successful login clears NeedAutorization, which stops ImportSegment from logging
            // in again.
            NeedAutorization = false;
            return true;
        }

        /// <summary>
        /// Авторизация по узлу (из БД) - установка текущего пользователя , типа 
        /// </summary>
        public bool SetCurrentUser(HWUserTreeNode node, ApplicationType appType)
        {
            // The parent node's info must be an HWUserGroup. Every user gets Filter rights, plus
            // Configuration when the group's ConfigEnable is set.
            HWUser user = node.UserInfo;
            HWUserGroup group = ((CustomTreeNode)node).ParentNode.Info as HWUserGroup;
            UserRights rights = UserRights.Filter;
            if (group.ConfigEnable)
                rights |= UserRights.Configuration;
            // A configurator application refuses a user without Configuration rights and leaves
            // the current user unchanged.
            if (appType == ApplicationType.Configurator && (rights & UserRights.Configuration) != UserRights.Configuration)
                return false;
            Telvanor.Configuration.Configuration.Instance.CurrentUser =
                new ApplicationUser(user.Number, user.Login, user.Password, rights) { Guid = ((CustomTreeNode)node).Guid };
            return true;
        }

		/// <summary>
		/// Дает текущего пользователя
		/// </summary>
		public HWUserTreeNode GetCurrentUser ()
		{
			// Resolves the stored user Guid back to a tree node; null when it names no
			// HWUserTreeNode.
			return GetNode(this , Telvanor.Configuration.Configuration.Instance.CurrentUser.GetUserGuid())  as HWUserTreeNode;
		}

        /// <summary>
        /// Запрашивает логин и пароль и проверяет их по списку пользователей (до трех попыток)
        /// </summary>
        private bool TryGetUsersInfo(List<BaseCustomInfo> users, out string login, out string password)
        {
            // Shows the login form up to three times and checks each entry against the given user
            // infos: by number when the login is numeric, by login name otherwise, with the
            // password made into six bytes as in SetCurrentUser. Cancel, No to a retry or a third
            // failure give false; the out values keep the last entry.
            login = string.Empty;
            password = string.Empty;
            bool cond = AutorisationType();
           for (int i = 0; i < 3; i++)
                if (cond == true)
                {
                    DialogResult result;
                    using (AutorisationForm form = new AutorisationForm())
                    {
                        if (form.ShowDialog() == DialogResult.Cancel)
                            break;
                        login = form.Login;
                        password = form.Password;
                    }
                    byte[] passwordArray = new byte[6];
                    for (int j = 0; j < 6; j++)
                        passwordArray[j] = 0xff;
                    int index = 0;
                    foreach (char c in password)
                        passwordArray[index++] = byte.Parse(Convert.ToString(c));
                    int parserNumber;
                    if (Int32.TryParse(login, out parserNumber))
                    {
                        foreach (HWUser user in users)
                            if (user.Number == parserNumber && Utils.Arrays.Equal(user.Password, passwordArray))
                                return true;
                    }
                    else
                    {
                        foreach (HWUser user in users)
                            if (user.Login == login && Utils.Arrays.Equal(user.Password, passwordArray))
                                return true;
                    }
                    // After the third failed attempt (i == 2) the user is told that authorization
                    // failed and no retry is offered.
                    if (i == 2)
                    {
                        MessageBox.Show(LocString.KeyToString("AuthorizationFailedAppStoped"),
                            LocString.KeyToString("can_not_add_node_title"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        break;
                    }
                    result = MessageBox.Show(LocString.KeyToString("AuthorizationFailedRetry"),
                        LocString.KeyToString("can_not_add_node_title"), MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    if (result == DialogResult.No)
                        break;
                }
            return false;
        }

        #region Работа с событиями

        /// <summary>
        /// Сохраняет конфигурацию с добавленными обработчиками событий.
        /// </summary>
        public void SaveEvents(ICollection<CustomEventDescriptor> events)
        {
            // Nothing is saved while no device has a database ID, as reported by IsNotSavedSystem.
            if (IsNotSavedSystem(this))
                return;
            dataModel.SaveEvents(events);
        }

        /// <summary>
        /// Дает список парсеров для пользователя.
        /// </summary>
        /// <returns>Список парсеров.</returns>
        public IDictionary<string, int> GetParsers()
        {
            // The map from parser name to id comes straight from the model.
            return dataModel.GetParsers();
        }

        /// <summary>
        /// Добавляет парсер.
        /// </summary>
        /// <param name="parserClassName">Имя класса парсера (обработчика событий).</param>
        /// <param name="ID">Идентификатор парсера.</param>
        public void AddParser(string parserClassName, int ID)
        {
            // The parser class name and its id are passed to the model unchanged.
            dataModel.AddParser(parserClassName,ID);
        }

        #endregion

        #endregion
    }
}
