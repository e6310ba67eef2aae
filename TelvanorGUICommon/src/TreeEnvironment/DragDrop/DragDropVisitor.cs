using System;
using System.Linq;
using System.Windows.Forms;
using Core.Common.Descriptions;
using Core.tree;
using Core.tree.Utils;
using Engine;
using Engine.Utils.TextGenerators;
using Telvanor.GUI.Common.Utility;

namespace Telvanor.GUI.Common.TreeEnvironment.DragDrop
{
    /// <summary>
    /// Базовый посетитель переноса мышью: посещает узел, на который бросили.
    /// Формы переопределяют Visit для узлов, принимающих перенос.
    /// </summary>
    public class DragDropVisitor : IVisitor<DragDropStrategy>
    {
        protected readonly DataController dataController;
        protected readonly ActionTreeContainerControl.VisitorGetter visitorGetter;
        protected readonly NodesList nodes;
        protected readonly int viewMode;
        private readonly NodeDeleter _nodeDeleter;

        /// <summary>
        /// With no getter, node list or deleter, RemoveNode does nothing and the view mode is 0.
        /// </summary>
        public DragDropVisitor()
            : this(ApplicationManager.Instance.GetDataController(), null, null, 0, null)
        {
        }

        public DragDropVisitor(DataController controller, ActionTreeContainerControl.VisitorGetter getter, NodesList nodesList, int viewMode, NodeDeleter remover)
        {
            dataController = controller;
            visitorGetter = getter;
            nodes = nodesList;
            this.viewMode = viewMode;
            _nodeDeleter = remover;
        }

        /// <summary>Переносить только узлы того же сегмента, что и узел-приёмник</summary>
        public virtual bool DragOnlyInsideSegment()
        {
            // The default is true; override it and return false to allow drops across segments.
            return true;
        }

        /// <summary>
        /// Перенос узла на самого себя или на своего потомка сделал бы цикл: отказ.
        /// </summary>
        protected void CheckCycle(DragDropStrategy context, CustomTreeNode target)
        {
            // Only dragged tree nodes are checked; other dragged objects never cause a cycle
            // error.
            foreach (var dragged in context.GetSpecificTypeEnumeration<CustomTreeNode>())
            {
                // Walks from the target itself up to the root, so dropping a node on itself or on
                // any descendant throws. Example: with A over B over C, dropping A on C checks C,
                // then B, then A, and throws at A.
                for (CustomTreeNode node = target; node != null; node = node.ParentNode)
                {
                    // Nodes are compared by Guid, not by reference, so a different tree element
                    // for the same node also counts as a cycle.
                    if (node.Guid == dragged.Guid)
                        throw new TreeEntityCycleException(string.Format(Localization.LocString.KeyToString("TREE_ENTITY_CYCLE"),
                                                                         TextDecorator.Run(dragged), TextDecorator.Run(target)));
                }
            }
        }

        /// <summary>
        /// Спрашивает, перенести ли узел, уже привязанный к другому элементу.
        /// </summary>
        /// <param name="title">Что переносят</param>
        /// <param name="node">Переносимый узел</param>
        /// <param name="mode">Режим отображения, в котором показать узлы</param>
        /// <param name="from">Где узел сейчас</param>
        /// <param name="to">Куда переносят</param>
        /// <returns>Пользователь согласился</returns>
        protected bool ShowMoveForm(string title, CustomTreeNode node, int mode, CustomTreeNode from, string to)
        {
            string text = string.Format("{0} \"{1}\" уже в \"{2}\". Перенести в \"{3}\"?",
                                        title, NodeText(node, mode), NodeText(from, mode), to);
            // Only the Yes button gives true.
            return Core.MessageBox.Show(text, title, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
        }

        protected bool ShowMoveForm(string title, CustomTreeNode node, int mode, CustomTreeNode from, CustomTreeNode to)
        {
            return ShowMoveForm(title, node, mode, from, NodeText(to, mode));
        }

        protected bool ShowMoveForm(string title, CustomTreeNode node, FormAction action, CustomTreeNode from, string to)
        {
            return ShowMoveForm(title, node, viewMode, from, to);
        }

        protected bool ShowMoveForm(string title, CustomTreeNode node, FormAction action, CustomTreeNode from, CustomTreeNode to)
        {
            return ShowMoveForm(title, node, viewMode, from, to);
        }

        /// <summary>Текст узла в режиме отображения (как в дереве этого режима)</summary>
        private static string NodeText(CustomTreeNode node, int mode)
        {
            var visitor = DescriptionVisitorHolder.GetVisitor(mode);
            if (visitor != null)
            {
                // The context starts from the node's parent; the visitor fills NodeText if it has
                // text for this mode.
                var context = new DescriptionContext(node.ParentNode);
                node.AcceptVisitor(context, visitor);
                if (context.NodeText != null)
                    return context.NodeText.ToString();
            }
            // Used when the mode has no description visitor or when that visitor left NodeText
            // null.
            return TextDecorator.Run(node);
        }

        /// <summary>Убирает узел из-под родителя в дереве формы (команда удаления режима формы)</summary>
        protected void RemoveNode(Guid nodeGuid, Guid parentGuid)
        {
            // Does nothing when no deleter was given, as with the parameterless constructor.
            if (_nodeDeleter != null)
                _nodeDeleter(nodeGuid, parentGuid, true);
        }

        /// <summary>Убирает узел из всех мест, где он показан в дереве формы</summary>
        protected void RemoveNode(CustomTreeNode node)
        {
            // If there is no node list or it does not know this node, only the node's own
            // ParentGuid is used.
            if (nodes == null || !nodes.ContainsNode(node.Guid))
            {
                RemoveNode(node.Guid, node.ParentGuid);
                return;
            }
            // A node can be shown under several parents, and it is removed from each of them. The
            // list is copied first, so the removals cannot change what the loop walks over.
            foreach (var entity in nodes.GetNodes(node.Guid).ToList())
                RemoveNode(node.Guid, entity.ParentGuid);
        }

        /// <summary>
        /// The base Visit methods only reject cycles and accept nothing. An override that takes the
        /// drop should call CheckCycle before it changes the tree, or a node could end up under its
        /// own descendant.
        /// </summary>
        public virtual void Visit(DragDropStrategy context, RootTreeNode node)
        {
            CheckCycle(context, node);
        }

        public virtual void Visit(DragDropStrategy context, SystemTreeNode node)
        {
            CheckCycle(context, node);
        }

        public virtual void Visit(DragDropStrategy context, SegmentTreeNode node)
        {
            CheckCycle(context, node);
        }

        public virtual void Visit(DragDropStrategy context, SegmentControlTreeNode node)
        {
            CheckCycle(context, node);
        }

        public virtual void Visit(DragDropStrategy context, SegmentDevTreeNode node)
        {
            CheckCycle(context, node);
        }

        public virtual void Visit(DragDropStrategy context, StreletcExpanderTreeNode node)
        {
            CheckCycle(context, node);
        }

        public virtual void Visit(DragDropStrategy context, RropTrailTreeNode node)
        {
            CheckCycle(context, node);
        }

        public virtual void Visit(DragDropStrategy context, StreletcRouterTreeNode node)
        {
            CheckCycle(context, node);
        }

        public virtual void Visit(DragDropStrategy context, StreletcSensorTreeNode node)
        {
            CheckCycle(context, node);
        }

        public virtual void Visit(DragDropStrategy context, StreletcTrailTreeNode node)
        {
            CheckCycle(context, node);
        }

        public virtual void Visit(DragDropStrategy context, StreletcPartitionTreeNode node)
        {
            CheckCycle(context, node);
        }

        public virtual void Visit(DragDropStrategy context, LonPartitionTreeNode node)
        {
            CheckCycle(context, node);
        }

        public virtual void Visit(DragDropStrategy context, RelayOutputNode node)
        {
            CheckCycle(context, node);
        }

        public virtual void Visit(DragDropStrategy context, LonPartitionGroupTreeNode node)
        {
            CheckCycle(context, node);
        }

        public virtual void Visit(DragDropStrategy context, GlobalPartitionGroupTreeNode node)
        {
            CheckCycle(context, node);
        }

        public virtual void Visit(DragDropStrategy context, RelayGroupTreeNode node)
        {
            CheckCycle(context, node);
        }

        public virtual void Visit(DragDropStrategy context, AlertZoneTreeNode node)
        {
            CheckCycle(context, node);
        }

        public virtual void Visit(DragDropStrategy context, HWUserGroupTreeNode node)
        {
            CheckCycle(context, node);
        }

        public virtual void Visit(DragDropStrategy context, HWUserTreeNode node)
        {
            CheckCycle(context, node);
        }

        public virtual void Visit(DragDropStrategy context, SYSUserGroupTreeNode node)
        {
            CheckCycle(context, node);
        }

        public virtual void Visit(DragDropStrategy context, Bshes8PartitionTreeNode node)
        {
            CheckCycle(context, node);
        }

        public virtual void Visit(DragDropStrategy context, Bshes8TrailTreeNode node)
        {
            CheckCycle(context, node);
        }

        public virtual void Visit(DragDropStrategy context, BSLChildTreeNode node)
        {
            CheckCycle(context, node);
        }

        public virtual void Visit(DragDropStrategy context, BSLPartitionTreeNode node)
        {
            CheckCycle(context, node);
        }

        public virtual void Visit(DragDropStrategy context, BR3PartitionTreeNode node)
        {
            CheckCycle(context, node);
        }

        public virtual void Visit(DragDropStrategy context, BR3TrailTreeNode node)
        {
            CheckCycle(context, node);
        }

        public virtual void Visit(DragDropStrategy context, BR3RelayNode node)
        {
            CheckCycle(context, node);
        }

        public virtual void Visit(DragDropStrategy context, StartPartitionTreeNode node)
        {
            CheckCycle(context, node);
        }

        public virtual void Visit(DragDropStrategy context, StartTrailTreeNode node)
        {
            CheckCycle(context, node);
        }

        public virtual void Visit(DragDropStrategy context, StartSigLineDevTreeNode node)
        {
            CheckCycle(context, node);
        }

        public virtual void Visit(DragDropStrategy context, StartRelayNode node)
        {
            CheckCycle(context, node);
        }

        public virtual void Visit(DragDropStrategy context, ExtinguisherZoneTreeNode node)
        {
            CheckCycle(context, node);
        }

        public virtual void Visit(DragDropStrategy context, StrelecRROPAlertRelay node)
        {
            CheckCycle(context, node);
        }

        public virtual void Visit(DragDropStrategy context, LineS1TreeNode node)
        {
            CheckCycle(context, node);
        }
    }
}
