/*
 * Builds a display tree of TreeEntity items from a tree of CustomTreeNode objects by double
 * dispatch. Run fetches a node from the DataController and makes it accept this visitor with a
 * null context. Each Visit overload, all empty here, may then call AddNewNode, SkipNode or
 * AddLinkedNodes to place the node and walk on into its children. A NodesList cache keyed by a
 * node Guid and its parent Guid is shared across the walk, so AddNewNode reuses a cached entity
 * rather than building a second one. Tree changes are wrapped in holder BeginUpdate/EndUpdate
 * pairs.
 */
using System;
using System.Drawing;

using Core;
using Core.Controls;
using Core.Common.Descriptions;
using Core.tree;
using Core.tree.Utils;

using Aga.Controls.Tree;

using Engine;
using Engine.Controls.Common;

using Core.Exceptions;

namespace Telvanor.GUI.Common.TreeEnvironment
{
    /// <summary>
    /// Базовый класс для работы с деревом
    /// </summary>
    public abstract partial class CommonControlVisitor : IVisitor<TreeEntity>, ITreeFormVisitor
    {
        /// <summary>
        /// Cache of entities already placed in the tree, keyed by (node Guid, parent Guid). Run
        /// replaces it, so every lookup and registration in AddNewNode goes to the cache passed to
        /// the latest Run.
        /// </summary>
        protected NodesList nodes;
        protected readonly DataController controller;
        protected readonly TreeHolder holder;
        /// <summary>
        /// Chooses the description visitor that produces node text in AddNewNode. This class never
        /// assigns it, so it keeps its default 0 unless a derived class sets it.
        /// </summary>
        protected int viewMode;
        protected readonly CommonTreeModel treeModel;
        protected readonly Core.Controls.ResourceManager resourceManager;

        protected CommonControlVisitor(CommonTreeModel treeModel, NodesList nodes, DataController control, 
            TreeHolder holder)
        {
            // Read once from the application singleton. AddNewNode checks it for null and then
            // leaves entities without an icon.
            resourceManager = ApplicationManager.Instance.GetResourceManager();
            this.treeModel = treeModel;
            this.nodes = nodes;
            controller = control;
            this.holder = holder;
        }
        
        #region ITreeFormVisitor Members

        public ITreeHolder GetHolder()
        {
            return holder;
        }

        #endregion
        /// <summary>
        /// Добавление потомка
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="newNode"></param>
        protected TreeEntity AddNewSibling(TreeEntity parent, CustomTreeNode newNode)
        {
            // Stays null, so the node goes to the tree root, when parent is null, when its Parent
            // is not a TreeEntity, or when that grandparent is not in the cache.
            TreeEntity parentEntity = null;
            if (parent != null)
                if (parent.Parent is TreeEntity)
                {
                    // The grandparent is looked up by its own Guid and ParentGuid, the same key
                    // AddNewNode registers entities under, so the new node lands beside parent
                    // rather than under it.
                    Guid pguid = (parent.Parent as TreeEntity).ParentGuid;

					if (nodes.ContainsNode((parent.Parent as TreeEntity).Guid, pguid))
                       	parentEntity = nodes.GetNode((parent.Parent as TreeEntity).Guid, pguid);
                }
            return AddNewNode(parentEntity, newNode);
        }

        
        /// <summary>
        /// Добавление узла с корректной установкой связи "родитель-потомок"
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="newNode"></param>
        protected TreeEntity AddNewNode(TreeEntity parent, CustomTreeNode newNode)
        {
            // Adds with recursion on, so the node's whole subtree is visited too.
            return AddNewNode(parent, newNode, true);
        }

        /// <summary>
        /// Добавление узла с родителем
        /// </summary>
        protected TreeEntity AddNewNode(TreeEntity parent, CustomTreeNode newNode, params Type[] allowParents)
        {
            // Adds only when parent is non-null and its CustomNode type equals or derives from one
            // of allowParents. With a null parent or an empty list, the method returns null and
            // adds nothing.
            foreach (var type in allowParents)
            {
                if (parent != null &&
                    (parent.CustomNode.GetType() == type ||
                    parent.CustomNode.GetType().IsSubclassOf(type)))
                {
                    // Passing a literal true resolves to the bool overload, so children are
                    // visited as well.
                    return AddNewNode(parent, newNode, true);
                }
            }
            return null;
        }

        /// <summary>
        /// Добавление нового узла
        /// </summary>
        /// <param name="parent">контейнер (родитель нового узла)</param>
        /// <param name="newNode">Новый узел</param>
        /// <param name="recoursive">Рекурсивное добавление узлов</param>
        protected TreeEntity AddNewNode(TreeEntity parent, CustomTreeNode newNode, bool recoursive)
        {
            // Paired with EndUpdate in the finally block, so the update is closed even when
            // description, logging or a child visit throws. Recursive calls through child visits
            // open further nested pairs.
            holder.BeginUpdate();
            try
            {
                #region Захват узла
                var parntTemp = parent;
                Guid parentGuid = Guid.Empty;
                if (parntTemp != null)
                {
                    // For a root-level add, both Guids stay Empty, matching the Empty ParentGuid
                    // that root entities are registered with below.
                    parentGuid = parntTemp.Guid;
                }

                Guid parentParentGuid = Guid.Empty;
                if (parent != null)
                {
                    parentParentGuid = parent.ParentGuid;
                }
                #endregion

                /*
                 * Проверям, существует ли уже узел с заданным id и guid родителя:
                 * если да - оставляем в покое, если нет - вставляем.
                 */
                bool isExistsInNodes = nodes.ContainsNode(newNode.Guid, parentGuid);
                TreeEntity realParentNodeEntity;
                if (isExistsInNodes)
                {
                    // For a cached entity, its actual tree parent is read so that parent's own
                    // ParentGuid can be compared with the grandparent the caller implies.
                    realParentNodeEntity = nodes.GetNode(newNode.Guid, parentGuid).Parent as TreeEntity;
                }
                else
                {
                    realParentNodeEntity = null;
                }
                bool isNotNull = realParentNodeEntity != null;
                // Example: the caller adds G under P, whose ParentGuid is A. If the cached (G, P)
                // entity's tree parent has ParentGuid B, isChanged is true and a fresh entity is
                // built. If it is A, the cached entity is reused.
                bool isChanged = isNotNull && realParentNodeEntity.ParentGuid != parentParentGuid;

                bool isNotExists = !nodes.ContainsNode(newNode.Guid, parentGuid);
                

                TreeEntity newNodeEntity;
                
                /* ЕСЛИ:
                 *      узел больше не в потомке своего исходного родителя
                 *      или узла не существует, создадим его!
                 */
                if (isExistsInNodes == false 
                    || (isExistsInNodes && isChanged) 
                    || isNotExists)
                {
                    // Preparing node text
                    DescriptionContext descContext = new DescriptionContext(parent != null ? parent.CustomNode : null);
                    // The description visitor chosen by viewMode writes the display text into
                    // descContext, with the parent's CustomNode (null at root) as context.
                    newNode.AcceptVisitor(
                        descContext,
                        DescriptionVisitorHolder.GetVisitor(viewMode)
                    );
                    
                    // Attach node
                    try
                    {
                        // A null text counts as a configuration error. The exception is caught
                        // just below and logged, and the entity falls back to text from
                        // NodeTextGenerator.FirstKey, so the node is still added.
                        if (descContext.NodeText == null)
                            throw new CommonControlVisitorException(newNode, viewMode);

                        newNodeEntity = new TreeEntity(newNode, descContext.NodeText);
                    }
                    catch (CommonControlVisitorException e)
                    {
                        ApplicationManager.Instance.GetLogger().Error("Обнаружена проблема в конфигурации!", e);
                        newNodeEntity = new TreeEntity(newNode, Engine.Utils.TextGenerators.NodeTextGenerator.FirstKey(newNode));
                    }
                    // The icon is requested by the node's image key, with 16 as the size argument.
                    if (resourceManager != null)
                        newNodeEntity.Image = resourceManager.GetIcon(newNode.NodeImageKey, 16);

                    // Attach to parent
                    if (parent != null)
                    {
                        // The entity is attached to its visual parent and given parent.Guid as
                        // ParentGuid. That is the same parentGuid used for the lookup above, so
                        // the cache key matches.
                        parent.Nodes.Add(newNodeEntity);
                        newNodeEntity.ParentGuid = parent.Guid;
                    }
                    else
                    {
                        treeModel.Nodes.Add(newNodeEntity);
                        newNodeEntity.ParentGuid = Guid.Empty;
                    }
                    // Подключаем к списку узлов
                    nodes.AddNode(newNodeEntity.Guid, newNodeEntity.ParentGuid, newNodeEntity);
                }
                else
                {
                    // Reuse path: no new text or icon is made. Children are still visited below,
                    // so children that are not yet cached get attached to the existing entity.
                    newNodeEntity = nodes.GetNode(newNode.Guid, parentGuid);
                }

                // Перебираем дочерние узлы
                if (recoursive)
                {
                    // Each child picks its own Visit overload with the new entity as context. That
                    // overload decides whether the child is added, skipped or ignored.
                    foreach (CustomTreeNode n in newNode.Nodes)
                        try
                        {
                            // An UndefNodeException skips only that child. Any other exception
                            // leaves the method after EndUpdate runs.
                            n.AcceptVisitor(newNodeEntity, this);
                        }
                        catch (UndefNodeException)
                        {
                            //ошибка в конфигурации - пропускаем узел
                        }
                }
                return newNodeEntity;
            }
            finally
            {
                holder.EndUpdate();
            }
        }

        /// <summary>
        /// Пропуск узла при построении дерева
        /// </summary>
        protected void SkipNode(TreeEntity parent, CustomTreeNode skippedNode)
        {
            // No entity is made for skippedNode. Its children are visited with the same parent, so
            // they appear one level higher. Unlike AddNewNode, this opens no update pair and
            // catches nothing.
            foreach (CustomTreeNode n in skippedNode.Nodes)
                n.AcceptVisitor(parent, this);
        }

        /// <summary>
        /// Добавление связей для узла
        /// </summary>
        protected void AddLinkedNodes(TreeEntity parent, CustomTreeNode node)
        {
            holder.BeginUpdate();
            try
            {
                // Nodes whose Info does not implement ILinkedInfo have no links. Returning inside
                // try still runs EndUpdate.
                ILinkedInfo linkedInfo = node.Info as ILinkedInfo;
                if (linkedInfo == null)
                    return;

                foreach (Guid l in linkedInfo.GetChildEntities())
                {
                    // Each linked Guid is resolved through the controller and unresolved ones are
                    // skipped. The rest are visited with parent as context, so they are placed as
                    // its children if their overload adds them.
                    CustomTreeNode ltn = controller.GetNode(this, l);
                    if (ltn == null)
                        continue;

                    ltn.AcceptVisitor(parent, this);
                }
            }
            finally
            {
                holder.EndUpdate();
            }
        }

        #region IVisitor<TreeEntity> Members
        /// <summary>
        /// Every overload is empty here, so a node type gets no tree entry, and its subtree is not
        /// walked, unless a derived class overrides its Visit.
        /// </summary>
        public virtual void Visit(TreeEntity context, RootTreeNode node) { }

        public virtual void Visit(TreeEntity context, SystemTreeNode node) { }

        public virtual void Visit(TreeEntity context, SegmentTreeNode node) { }

        public virtual void Visit(TreeEntity context, SegmentControlTreeNode node) { }

        public virtual void Visit(TreeEntity context, SegmentDevTreeNode node) { }

        public virtual void Visit(TreeEntity context, StreletcExpanderTreeNode node) { }

        public virtual void Visit(TreeEntity context, RropTrailTreeNode node) { }

        public virtual void Visit(TreeEntity context, StreletcRouterTreeNode node) { }

        public virtual void Visit(TreeEntity context, StreletcSensorTreeNode node) { }

        public virtual void Visit(TreeEntity context, StreletcTrailTreeNode node) { }

        public virtual void Visit(TreeEntity context, StreletcPartitionTreeNode node) { }

        public virtual void Visit(TreeEntity context, LonPartitionTreeNode node) { }

        public virtual void Visit(TreeEntity context, RelayOutputNode node) { }

        public virtual void Visit(TreeEntity context, LonPartitionGroupTreeNode node) { }

        public virtual void Visit(TreeEntity context, GlobalPartitionGroupTreeNode node) { }

        public virtual void Visit(TreeEntity context, RelayGroupTreeNode node) { }

        public virtual void Visit(TreeEntity context, AlertZoneTreeNode node) { }

        public virtual void Visit(TreeEntity context, HWUserGroupTreeNode node) { }

        public virtual void Visit(TreeEntity context, HWUserTreeNode node) { }

        public virtual void Visit(TreeEntity context, Bshes8PartitionTreeNode node)
        {
        }

        public virtual void Visit(TreeEntity context, Bshes8TrailTreeNode node)
        {
        }

        public virtual void Visit(TreeEntity context, BSLChildTreeNode node)
        {
        }

        public virtual void Visit(TreeEntity context, BSLPartitionTreeNode node)
        {
        }

        public virtual void Visit(TreeEntity context, BR3PartitionTreeNode node)
        {
        }

        public virtual void Visit(TreeEntity context, BR3TrailTreeNode node)
        {
        }

        public virtual void Visit(TreeEntity context, BR3RelayNode node)
        {
        }

        public virtual void Visit(TreeEntity context, StartPartitionTreeNode node)
        {
        }

        public virtual void Visit(TreeEntity context, StartTrailTreeNode node)
        {
        }

        public virtual void Visit(TreeEntity context, StartSigLineDevTreeNode node)
        {
        }

        public virtual void Visit(TreeEntity context, StartRelayNode node)
        {
        }

        public virtual void Visit(TreeEntity context, ExtinguisherZoneTreeNode node)
        {
        }

        public virtual void Visit(TreeEntity context, SYSUserGroupTreeNode node)
        {
        }

        public virtual void Visit(TreeEntity context, StrelecRROPAlertRelay node)
        {
        }

        public virtual void Visit(TreeEntity context, LineS1TreeNode node)
        {
        }        
#endregion
        #region ITreeFormVisitor Members
        public virtual void Run(NodesList nodesCache, Guid nodeId)
        {
            nodes = nodesCache;
            // The node is visited with a null context, so if its overload adds it through
            // AddNewNode, it becomes a root entry of treeModel.
            CustomTreeNode node = controller.GetNode(this, nodeId);
            if (node != null)
                node.AcceptVisitor(null, this);
        }

        public virtual string GetViewname()
        {
            // An empty name is returned unless a derived class overrides this.
            return String.Empty;
        }
        #endregion
    }
}
