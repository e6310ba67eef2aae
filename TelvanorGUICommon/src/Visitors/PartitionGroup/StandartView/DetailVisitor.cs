using System.Collections;
using System.Linq;
using System.Windows.Forms;
using Telvanor.GUI.Common.TreeEnvironment;
using Core;
using Core.DeviceTypes;
using Core.tree;
using Engine;
using Engine.Controls.Common;

// ReSharper disable once CheckNamespace
namespace Telvanor.GUI.Common.Visitors.PartitionGroup.StandartView
{
    /// <summary>
    /// Визитор предоставляет описание 
    /// для вкладки <c>"Detail"</c>, 
    /// в группе вкладок <c>"PartitionGroup"</c>.
    /// </summary>
    public class DetailVisitor : CommonControlVisitor
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="treeModel">Модель дерева.</param>
        /// <param name="nodes">Контейнер узлов.</param>
        /// <param name="control">Контроллер.</param>
        /// <param name="holder">Держатель визиторов.</param>
        public DetailVisitor(CommonTreeModel treeModel, NodesList nodes, DataController control, TreeHolder holder)
            : base(treeModel, nodes, control, holder)
        {
            // Режим вычисления дочерних узлов для раздела подключений 
            this.viewMode = (int)Consts.ViewModes.PartitionGroupsConfig;
        }

        /// <summary>
        /// Создать объект, формирующий 
        /// дочерние узлы для узла <paramref name="node"/> типа <see cref="RootTreeNode"/>.
        /// </summary>
        /// <param name="context">
        /// Объект, формирующий дочерние узлы для узла <paramref name="node"/>.</param>
        /// <param name="node">Узел дерева.</param>
        public override void Visit(TreeEntity context, RootTreeNode node)
        {
            // The root gets SkipNode rather than a node of its own in this tab.
            SkipNode(context, node);
        }

        /// <summary>
        /// Создать объект, формирующий 
        /// дочерние узлы для узла <paramref name="node"/> типа <see cref="SystemTreeNode"/>.
        /// </summary>
        /// <param name="context">
        /// Объект, формирующий дочерние узлы для узла <paramref name="node"/>.</param>
        /// <param name="node">Узел дерева.</param>
        public override void Visit(TreeEntity context, SystemTreeNode node)
        {
            // The system node is added so that the groups below hang under it.
            AddNewNode(context, node);
        }

        /// <summary>
        /// Создать объект, формирующий 
        /// дочерние узлы для узла <paramref name="node"/> типа <see cref="GlobalPartitionGroupTreeNode"/>.
        /// </summary>
        /// <param name="context">
        /// Объект, формирующий дочерние узлы для узла <paramref name="node"/>.</param>
        /// <param name="node">Узел дерева.</param>
        public override void Visit(TreeEntity context, GlobalPartitionGroupTreeNode node)
        {
            // Добавить узел группы разделов
            TreeEntity newContext = AddNewNode(context, node, false);

            // Для каждого раздела группы
            foreach (var partitionId in node.Info.GetRelatedElementsDown())
            {
                // Найти узел раздела
                var partition = controller.GetNode(this, partitionId);

                // Если это не узел - пропустить
                if (partition == null)
                    continue;

                // Обойти все узлы раздела
                foreach (var childId in partition.Info.GetRelatedElementsDown())
                {
                    // Related ids with no node in the controller give null and are skipped, both
                    // for partitions and for their children.
                    var child = controller.GetNode(this, childId);

                    // Если это не узел - пропустить
                    if (child == null)
                        continue;

                    // The partition itself is not visited here. Each of its related elements is
                    // dispatched to its own Visit overload, with the group's new context as
                    // parent.
                    child.AcceptVisitor<TreeEntity>(newContext, this);
                }
            }
        }

        /// <summary>
        /// Создать объект, формирующий 
        /// дочерние узлы для узла <paramref name="node"/> типа <see cref="SegmentControlTreeNode"/>.
        /// </summary>
        /// <param name="context">
        /// Объект, формирующий дочерние узлы для узла <paramref name="node"/>.</param>
        /// <param name="node">Узел дерева.</param>
        public override void Visit(TreeEntity context, SegmentControlTreeNode node)
        {
            // Сформировать узел
            AddNewNode(context, node, typeof(LonPartitionTreeNode));
        }

        /// <summary>
        /// Создать объект, формирующий 
        /// дочерние узлы для узла <paramref name="node"/> типа <see cref="SegmentDevTreeNode"/>.
        /// </summary>
        /// <param name="context">
        /// Объект, формирующий дочерние узлы для узла <paramref name="node"/>.</param>
        /// <param name="node">Узел дерева.</param>
        public override void Visit(TreeEntity context, SegmentDevTreeNode node)
        {
            // Сформировать узел
            AddNewNode(context, node, typeof(LonPartitionTreeNode));
        }

        /// <summary>
        /// Создать объект, формирующий 
        /// дочерние узлы для узла <paramref name="node"/> типа <see cref="StreletcExpanderTreeNode"/>.
        /// </summary>
        /// <param name="context">
        /// Объект, формирующий дочерние узлы для узла <paramref name="node"/>.</param>
        /// <param name="node">Узел дерева.</param>
        public override void Visit(TreeEntity context, StreletcExpanderTreeNode node)
        {
            // Сформировать узел
            AddNewNode(context, node, typeof(LonPartitionTreeNode));
        }

        /// <summary>
        /// Создать объект, формирующий 
        /// дочерние узлы для узла <paramref name="node"/> типа <see cref="RropTrailTreeNode"/>.
        /// </summary>
        /// <param name="context">
        /// Объект, формирующий дочерние узлы для узла <paramref name="node"/>.</param>
        /// <param name="node">Узел дерева.</param>
        public override void Visit(TreeEntity context, RropTrailTreeNode node)
        {
            // Сформировать узел
            AddNewNode(context, node, typeof(LonPartitionTreeNode));
        }

        /// <summary>
        /// Создать объект, формирующий 
        /// дочерние узлы для узла <paramref name="node"/> типа <see cref="StreletcRouterTreeNode"/>.
        /// </summary>
        /// <param name="context">
        /// Объект, формирующий дочерние узлы для узла <paramref name="node"/>.</param>
        /// <param name="node">Узел дерева.</param>
        public override void Visit(TreeEntity context, StreletcRouterTreeNode node)
        {
            // Сформировать узел
            AddNewNode(context, node, typeof(LonPartitionTreeNode));
        }

        /// <summary>
        /// Создать объект, формирующий 
        /// дочерние узлы для узла <paramref name="node"/> типа <see cref="BSLChildTreeNode"/>.
        /// </summary>
        /// <param name="context">
        /// Объект, формирующий дочерние узлы для узла <paramref name="node"/>.</param>
        /// <param name="node">Узел дерева.</param>
        public override void Visit(TreeEntity context, BSLChildTreeNode node)
        {
            // Сформировать узел
            AddNewNode(context, node, typeof(LonPartitionTreeNode));
        }

        /// <summary>
        /// Создать объект, формирующий 
        /// дочерние узлы для узла <paramref name="node"/> типа <see cref="StreletcPartitionTreeNode"/>.
        /// </summary>
        /// <param name="context">
        /// Объект, формирующий дочерние узлы для узла <paramref name="node"/>.</param>
        /// <param name="node">Узел дерева.</param>
        public override void Visit(TreeEntity context, StreletcPartitionTreeNode node)
        {
            // Если это не лонная плата - выйти
            if (!(context.CustomNode is LonPartitionTreeNode))
                return;

            // Получить всех потомков, в данном разделе, без разветвителей
            var childs = node.Info.GetRelatedElementsDown()
                .Select(e => controller.GetNode(this, e))
                .Where(e => e != null);

            // Проверочная переменная
            int count = 0;

            //Для каждого дочернего узла
            foreach (var child in childs)
                if (!child.Info.HasOwnSubinputs(out count))
                    // Слияние нескольких конфигураций в одну, 
                    // вычисляем все дочерние узлы для раздела подключений
                    AddNewNode(context, child);
        }

        /// <summary>
        /// Создать объект, формирующий 
        /// дочерние узлы для узла <paramref name="node"/> типа <see cref="BSLPartitionTreeNode"/>.
        /// </summary>
        /// <param name="context">
        /// Объект, формирующий дочерние узлы для узла <paramref name="node"/>.</param>
        /// <param name="node">Узел дерева.</param>
        public override void Visit(TreeEntity context, BSLPartitionTreeNode node)
        {
            // Если это сегмент - выйти
            if (context.CustomNode is SegmentDevTreeNode)
                return;

            // Для каждого узла
            foreach (CustomTreeNode child in node.ParentNode.Nodes)
                // Если это не дочерняя плата - пропустить
                if (!(child is BSLChildTreeNode))
                    continue;
                else
                {
                    // Получить информацию об узле БШЭС
                    var bslInfo = child.Info as BSLChildPlugClass;

                    // Если информации нет - пропустить
                    if (bslInfo == null)
                        continue;
                    
                    // Номер локального раздела БШЭС
                    if (bslInfo.LocalPartition == node.Info.Number)
                        AddNewNode(context, child);
                }
        }

        /// <summary>
        /// Создать объект, формирующий 
        /// дочерние узлы для узла <paramref name="node"/> типа <see cref="BR3PartitionTreeNode"/>.
        /// </summary>
        /// <param name="context">
        /// Объект, формирующий дочерние узлы для узла <paramref name="node"/>.</param>
        /// <param name="node">Узел дерева.</param>
        public override void Visit(TreeEntity context, BR3PartitionTreeNode node)
        {
            // Если это сегмент - выйти
            if (context.CustomNode is SegmentDevTreeNode)
                return;

            // Siblings under the same parent are matched by Info.Number, and other BR3 partitions,
            // this node included, are skipped. Example: partition 3 collects every non-BR3 sibling
            // whose number is 3.
            IEnumerator nodes = node.ParentNode.Nodes.GetEnumerator();
            while (nodes.MoveNext())
            {
                // Every sibling must be a CustomTreeNode, or this cast throws.
                var child = (CustomTreeNode) nodes.Current;

                // Если это раздел БР3 - пропустить
                if (child is BR3PartitionTreeNode)
                    continue;

                // Если номер совпадает с номером раздела
                if (child.Info.Number == node.Info.Number)
                    AddNewNode(context, child);
            }
        }

        /// <summary>
        /// Создать объект, формирующий 
        /// дочерние узлы для узла <paramref name="node"/> типа <see cref="StartPartitionTreeNode"/>.
        /// </summary>
        /// <param name="context">
        /// Объект, формирующий дочерние узлы для узла <paramref name="node"/>.</param>
        /// <param name="node">Узел дерева.</param>
        public override void Visit(TreeEntity context, StartPartitionTreeNode node)
        {
            // Если это сегмент - выйти
            if (context.CustomNode is SegmentDevTreeNode)
                return;

            // Для каждого потомка
            foreach (var e in node.Info.GetRelatedElementsDown())
            {
                // Найти узел по глобальному идентификатору
                var child = controller.GetNode(this, e);

                // Если это не узел - пропустить
                if (child == null)
                    continue;

                // Слияние нескольких конфигураций в одну, 
                // вычисляем все дочерние узлы для раздела подключений
                AddNewNode(context, child);
            }
        }

        /// <summary>
        /// Создать объект, формирующий 
        /// дочерние узлы для узла <paramref name="node"/> типа <see cref="LonPartitionTreeNode"/>.
        /// </summary>
        /// <param name="context">
        /// Объект, формирующий дочерние узлы для узла <paramref name="node"/>.</param>
        /// <param name="node">Узел дерева.</param>
        public override void Visit(TreeEntity context, LonPartitionTreeNode node)
        {
            // Partitions are shown only under a global partition group context, and a null context
            // or any other parent adds nothing. Once added, the partition's linked nodes go under
            // its new context.
            if (context == null)
                return;
            // Если родитель не разделдля ГРАН
            if (!(context.CustomNode is GlobalPartitionGroupTreeNode))
                return;

            // Слияние нескольких конфигураций в одну, 
            // Добавить узел для раздела подключений
            TreeEntity newContext = AddNewNode(context, node);

            // Добавить дочерние узлы узла
            AddLinkedNodes(newContext, node);
        }

        /// <summary>
        /// Создать объект, формирующий 
        /// дочерние узлы для узла <paramref name="node"/> типа <see cref="Bshes8PartitionTreeNode"/>.
        /// </summary>
        /// <param name="context">
        /// Объект, формирующий дочерние узлы для узла <paramref name="node"/>.</param>
        /// <param name="node">Узел дерева.</param>
        public override void Visit(TreeEntity context, Bshes8PartitionTreeNode node)
        {
            // Если родительский узел - не локальный раздел
            if (!(context.CustomNode is LonPartitionTreeNode))
                return;
            // Каждый дочерний узел
            foreach (TreeNode child in node.ParentNode.Nodes)
                // Если это не следовая плита - пропустить
                if (!(child is Bshes8TrailTreeNode))
                    continue;
                else
                {
                    // Получить информацию об узле БШЭС
                    var bsesInfo = ((Bshes8TrailTreeNode) child).Info as DeviceCustomInfo;

                    // Если информации нет - пропустить
                    if (bsesInfo == null)
                        continue;

                    // Номер локального раздела БШЭС
                    if (bsesInfo.LocalPartition == node.Info.Number)
                        AddNewNode(context, (CustomTreeNode) child);
                }
        }
    }
}
