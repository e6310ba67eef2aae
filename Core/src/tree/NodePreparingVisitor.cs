namespace Core.tree
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;

    using Core.Exceptions;
    using Core.tree.TreeBuilders;
    using Core.tree.Utils;

    using Localization;

    /// <summary>
    ///     Класс, предварительно обрабатывающий узлы дерева
    /// </summary>
    public sealed partial class NodePreparingVisitor : IVisitor<CustomTreeNode>
    {
        /// <summary>
        ///     Тип загрузки
        /// </summary>
        private LoadingTypes m_Type;

        /// <summary>
        ///     Билдер дерева
        /// </summary>
        private TreeBuilder m_TreeBuilder;

        /// <summary>
        ///     Единственный экземпляр класса
        /// </summary>
        private static NodePreparingVisitor instance;

        /// <summary>
        ///     Отбор инициализатора сигнального реле
        /// </summary>
        private static readonly Func<InfoDataInitializer, bool> s_TrackDeviceFilter = o => o.Number == 8 && o.Key == "TrackDevice";

        /// <summary>
        ///     Получение экземпляра класса
        /// </summary>
        /// <param name="type">
        ///     Тип загрузки интфы
        /// </param>
        /// <param name="builder">
        ///     Строитель
        /// </param>
        /// <returns>
        ///     Экземпляр <see cref="T:Core.tree.NodePreparingVisitor" />
        /// </returns>
        private static NodePreparingVisitor InstanceCreator(LoadingTypes type, TreeBuilder builder)
        {
            // One instance is shared by every Run call; it is created on the first call and reused
            // afterwards.
            if (instance == null)
            {
                instance = new NodePreparingVisitor(type, builder);
            }

            // Type and builder are reassigned on every call, not only on creation, so a reused
            // instance works with the values of the current Run rather than those of the first
            // one.
            instance.CreatorSetter(type, builder);

            return instance;
        }

        /// <summary>
        ///     Сеттер класса
        /// </summary>
        /// <param name="type">
        ///     Тип загрузки
        /// </param>
        /// <param name="builder">
        ///     Строитель
        /// </param>
        private void CreatorSetter(LoadingTypes type, TreeBuilder builder)
        {
            m_Type = type;
            m_TreeBuilder = builder;
        }

        /// <summary>
        ///     Запуск подготовки
        /// </summary>
        /// <param name="ParentNode">The Родительский узел</param>
        /// <param name="NewNode">The Новый узел</param>
        /// <param name="Type">
        ///     Тип загрузки
        /// </param>
        /// <param name="TreeBuilder">
        ///     Строитель дерева
        /// </param>
        public static void Run(CustomTreeNode ParentNode, CustomTreeNode NewNode, LoadingTypes Type, TreeBuilder TreeBuilder)
        {
            // Only UndefNodeException is swallowed, and the run then returns quietly.
            // ArgumentNullException and Exception thrown by PrepareNode still reach the caller.
            try
            {
                NewNode.AcceptVisitor(ParentNode, InstanceCreator(Type, TreeBuilder));
            }
            catch (UndefNodeException)
            {
                return;
            }
        }


        /// <summary>
        /// Обработка узла.
        /// </summary>
        /// <param name="parent">Узел.</param>
        /// <param name="init">Правила.</param>
        /// <exception cref="T:System.ArgumentNullException">
        ///    Исключение, возникающее при не найденном инит параметре ноды.
        /// </exception> 
        /// <exception cref="T:System.Exception">
        ///    Исключение, возникающее при служебных ошибках.
        /// </exception>
        private void PrepareNode(CustomTreeNode parent, InfoDataInitializer init)
        {
            // A null initializer is rejected before anything is created or attached, so the parent
            // stays unchanged. The FixNode path reaches this with null when nothing matches the
            // TrackDevice filter.
            if (init == null)
            {
                throw new ArgumentNullException("NoInitParamInNodeException");
            }

            // The node class is looked up in the factory by InfoType. A null result means the
            // factory does not know the type, and it is reported with InfoType in the localized
            // message.
            CustomTreeNode node = DevFactory.Instance.GetNodeInstanceForInfo(init.InfoType);
            if (node == null)
            {
                throw new Exception(string.Format(LocString.KeyToString("NoTypeFoundInInitsException"), init.InfoType));
            }

            // The info is built from the key the factory maps to InfoType and is bound to the new
            // node before it is attached.
            BaseCustomInfo info = InfoCreator.CreateByType(DevFactory.Instance.GetKeyByCustomInfoType(init.InfoType), node);

            // The new node copies the parent, system and segment references together with their
            // guids, so each child resolves to the same system and segment as its parent.
            node.Info = info;
            node.ParentNode = parent;
            node.ParentGuid = parent.Guid;
            node.System = parent.System;
            node.SystemGuid = parent.SystemGuid;
            node.Segment = parent.Segment;
            node.SegmentGuid = parent.SegmentGuid;
            // The initializer runs after the inherited fields are set, so it can read them, and
            // any of them it assigns overrides the copied value.
            init.DataSetter(node);

            // The node is attached before the rename, so RenameNode runs with the node already
            // inside parent.Nodes.
            parent.Nodes.Add(node);
            node.RenameNode(node.CustomName, false);
        }

        /// <summary>
        /// Creates one child for each initializer returned by the node's own info; an empty
        /// sequence adds no children. A failure on one initializer stops the loop, and the children
        /// added before it stay attached.
        /// </summary>
        private void PrepareNode(CustomTreeNode parent)
        {
            if (parent == null)
            {
                throw new ArgumentNullException("NoParentInSubNodesPreparingException");
            }

            BaseCustomInfo info = parent.Info;
            // Here the sub-infos are requested for the node's own info, whereas the FixNode branch
            // of the expander visit passes the parent's info.
            IEnumerable<InfoDataInitializer> subInfos = info.GetSubInfos(info);
            foreach (InfoDataInitializer init in subInfos)
            {
                PrepareNode(parent, init);
            }
        }




        /// <summary>
        /// Пробежка по ноде схемы
        /// </summary>
        /// <param name="context">
        /// Узел родителя
        /// </param>
        /// <param name="node">
        /// Узел схемы
        /// </param>
        public void Visit(CustomTreeNode context, RootTreeNode node)
        {
            // Sub-nodes are created only for a newly created node; for any other loading type this
            // visit does nothing.
            if (m_Type == LoadingTypes.CreateNewNode)
            {
                PrepareNode(node);
            }
        }

        /// <summary>
        /// Пробежка по ноде системы
        /// </summary>
        /// <param name="context">
        /// Узел родителя
        /// </param>
        /// <param name="node">
        /// Узел системы
        /// </param>
        public void Visit(CustomTreeNode context, SystemTreeNode node)
        {
            if (m_Type == LoadingTypes.CreateNewNode)
            {
                PrepareNode(node);
            }
        }

        /// <summary>
        /// Пробежка по ноде перегонной
        /// </summary>
        /// <param name="context">
        /// Узел родителя
        /// </param>
        /// <param name="node">
        /// Узел перегонной
        /// </param>
        public void Visit(CustomTreeNode context, SegmentTreeNode node)
        {
            if (m_Type == LoadingTypes.CreateNewNode)
            {
                PrepareNode(node);
            }
        }

        /// <summary>
        /// Пробежка по ноде узла отображения перегонной
        /// </summary>
        /// <param name="context">
        /// Узел родителя
        /// </param>
        /// <param name="node">
        /// Узел узла отображения перегонной
        /// </param>
        public void Visit(CustomTreeNode context, SegmentControlTreeNode node)
        {
            if (m_Type == LoadingTypes.CreateNewNode)
            {
                PrepareNode(node);
                // The node is marked new only after its children are created. Schema, system and
                // segment nodes do not get this mark.
                node.SetStateNew();
            }
        }

        /// <summary>
        /// Пробежка по ноде узла отображения перегонной
        /// </summary>
        /// <param name="context">
        /// Узел родителя
        /// </param>
        /// <param name="node">
        /// Узел перегонной DEV
        /// </param>
        public void Visit(CustomTreeNode context, SegmentDevTreeNode node)
        {
            if (m_Type == LoadingTypes.CreateNewNode)
            {
                PrepareNode(node);
                node.SetStateNew();
            }
        }

        /// <summary>
        /// Пробежка по ноде управляющего устройства.
        /// </summary>
        /// <param name="context">
        /// Узел родителя
        /// </param>
        /// <param name="node">
        /// Узел управляющего устройства
        /// </param>
        public void Visit(CustomTreeNode context, StreletcExpanderTreeNode node)
        {
            // This is the only visit that acts on FixNode: it adds a single sub-node to an already
            // loaded device instead of building all of them.
            switch (m_Type)
            {
                case LoadingTypes.CreateNewNode:
                    PrepareNode(node);
                    // On creation every sub-info of the node is added, not only the TrackDevice
                    // one used by the FixNode branch.
                    node.SetStateNew();
                    break;
                case LoadingTypes.FixNode:
                    // An existing StrelecRROPAlertRelay child ends the fix, so repeating a FixNode
                    // load adds no further node.
                    if (node.Nodes.OfType<StrelecRROPAlertRelay>().Any())
                    {
                        break;
                    }

                    // Sub-infos are taken from this node's info but for the parent's info. Only
                    // the first initializer with Number 8 and key TrackDevice is used; any later
                    // matches are ignored.
                    List<InfoDataInitializer> val = node.Info.GetSubInfos(context.Info);
                    InfoDataInitializer init = val.Where(s_TrackDeviceFilter).FirstOrDefault();

                    // If no sub-info matched, init is null here and PrepareNode throws
                    // ArgumentNullException, which Run does not catch.
                    PrepareNode(node, init);
                    break;
            }
        }


        /// <summary>
        /// Пробежка по ноде маршрутного индикатора
        /// </summary>
        /// <param name="context">
        /// Узел родителя
        /// </param>
        /// <param name="node">
        /// Узел маршрутного индикатора
        /// </param>
        public void Visit(CustomTreeNode context, RropTrailTreeNode node)
        {
            if (m_Type == LoadingTypes.CreateNewNode)
            {
                PrepareNode(node);
                node.SetStateNew();
            }
        }

        /// <summary>
        /// Пробежка по ноде постового полукомплекта ПРЦ
        /// </summary>
        /// <param name="context">
        /// Узел родителя
        /// </param>
        /// <param name="node">
        /// Узел постового полукомплекта ПРЦ
        /// </param>
        public void Visit(CustomTreeNode context, StreletcRouterTreeNode node)
        {
            if (m_Type == LoadingTypes.CreateNewNode)
            {
                PrepareNode(node);
                node.SetStateNew();
            }
        }

        /// <summary>
        /// Пробежка по ноде датчика
        /// </summary>
        /// <param name="context">
        /// Узел родителя
        /// </param>
        /// <param name="node">
        /// Узел датчика
        /// </param>
        public void Visit(CustomTreeNode context, StreletcSensorTreeNode node)
        {
            if (m_Type == LoadingTypes.CreateNewNode)
            {
                PrepareNode(node);
                node.SetStateNew();
            }
        }

        /// <summary>
        /// Пробежка по ноде привода
        /// </summary>
        /// <param name="context">
        /// Узел родителя
        /// </param>
        /// <param name="node">
        /// Узел привода
        /// </param>
        public void Visit(CustomTreeNode context, StreletcTrailTreeNode node)
        {
            if (m_Type == LoadingTypes.CreateNewNode)
            {
                PrepareNode(node);
            }
        }

        /// <summary>
        /// Пробежка по ноде типа пути ПРЦ
        /// </summary>
        /// <param name="context">
        /// Узел родителя
        /// </param>
        /// <param name="node">
        /// Узел типа пути ПРЦ
        /// </param>
        public void Visit(CustomTreeNode context, StreletcPartitionTreeNode node)
        {
            if (m_Type == LoadingTypes.CreateNewNode)
            {
                PrepareNode(node);
            }
        }

        /// <summary>
        /// Пробежка по ноде типа пути ПРЦ
        /// </summary>
        /// <param name="context">
        /// Узел родителя
        /// </param>
        /// <param name="node">
        /// Узел типа пути ПРЦ
        /// </param>
        public void Visit(CustomTreeNode context, LonPartitionTreeNode node)
        {
            if (m_Type == LoadingTypes.CreateNewNode)
            {
                PrepareNode(node);
            }
        }

        /// <summary>
        /// Пробежка по ноде RelayOutputNode
        /// </summary>
        /// <param name="context">
        /// Узел родителя
        /// </param>
        /// <param name="node">
        /// Узел RelayOutputNode
        /// </param>
        public void Visit(CustomTreeNode context, RelayOutputNode node)
        {
            if (m_Type == LoadingTypes.CreateNewNode)
            {
                PrepareNode(node);
            }
        }

        /// <summary>
        /// Пробежка по ноде LonPartitionGroupTreeNode
        /// </summary>
        /// <param name="context">
        /// Узел родителя
        /// </param>
        /// <param name="node">
        /// Узел LonPartitionGroupTreeNode
        /// </param>
        public void Visit(CustomTreeNode context, LonPartitionGroupTreeNode node)
        {
            if (m_Type == LoadingTypes.CreateNewNode)
            {
                PrepareNode(node);
            }
        }

        /// <summary>
        /// Пробежка по ноде GlobalPartitionGroupTreeNode
        /// </summary>
        /// <param name="context">
        /// Узел родителя
        /// </param>
        /// <param name="node">
        /// Узел GlobalPartitionGroupTreeNode
        /// </param>
        public void Visit(CustomTreeNode context, GlobalPartitionGroupTreeNode node)
        {
            if (m_Type == LoadingTypes.CreateNewNode)
            {
                PrepareNode(node);
            }
        }

        /// <summary>
        /// Пробежка по ноде RelayGroupTreeNode
        /// </summary>
        /// <param name="context">
        /// Узел родителя
        /// </param>
        /// <param name="node">
        /// Узел RelayGroupTreeNode
        /// </param>
        public void Visit(CustomTreeNode context, RelayGroupTreeNode node)
        {
            if (m_Type == LoadingTypes.CreateNewNode)
            {
                PrepareNode(node);
            }
        }

        /// <summary>
        /// Пробежка по ноде AlertZoneTreeNode
        /// </summary>
        /// <param name="context">
        /// Узел родителя
        /// </param>
        /// <param name="node">
        /// Узел AlertZoneTreeNode
        /// </param>
        public void Visit(CustomTreeNode context, AlertZoneTreeNode node)
        {
            if (m_Type == LoadingTypes.CreateNewNode)
            {
                PrepareNode(node);
            }
        }

        /// <summary>
        /// Пробежка по ноде HWUserGroupTreeNode
        /// </summary>
        /// <param name="context">
        /// Узел родителя
        /// </param>
        /// <param name="node">
        /// Узел HWUserGroupTreeNode
        /// </param>
        public void Visit(CustomTreeNode context, HWUserGroupTreeNode node)
        {
            if (m_Type == LoadingTypes.CreateNewNode)
            {
                PrepareNode(node);
            }
        }

        /// <summary>
        /// Пробежка по ноде HWUserTreeNode
        /// </summary>
        /// <param name="context">
        /// Узел родителя
        /// </param>
        /// <param name="node">
        /// Узел HWUserTreeNode
        /// </param>
        public void Visit(CustomTreeNode context, HWUserTreeNode node)
        {
            if (m_Type == LoadingTypes.CreateNewNode)
            {
                PrepareNode(node);
            }
        }

        /// <summary>
        /// Пробежка по ноде Bshes8PartitionTreeNode
        /// </summary>
        /// <param name="context">
        /// Узел родителя
        /// </param>
        /// <param name="node">
        /// Узел Bshes8PartitionTreeNode
        /// </param>
        public void Visit(CustomTreeNode context, Bshes8PartitionTreeNode node)
        {
            if (m_Type == LoadingTypes.CreateNewNode)
            {
                PrepareNode(node);
            }
        }

        /// <summary>
        /// Пробежка по ноде Bshes8TrailTreeNode
        /// </summary>
        /// <param name="context">
        /// Узел родителя
        /// </param>
        /// <param name="node">
        /// Узел Bshes8TrailTreeNode
        /// </param>
        public void Visit(CustomTreeNode context, Bshes8TrailTreeNode node)
        {
            if (m_Type == LoadingTypes.CreateNewNode)
            {
                PrepareNode(node);
            }
        }

        /// <summary>
        /// Пробежка по ноде BSLChildTreeNode
        /// </summary>
        /// <param name="context">
        /// Узел родителя
        /// </param>
        /// <param name="node">
        /// Узел BSLChildTreeNode
        /// </param>
        public void Visit(CustomTreeNode context, BSLChildTreeNode node)
        {
            if (m_Type == LoadingTypes.CreateNewNode)
            {
                PrepareNode(node);
            }
        }

        /// <summary>
        /// Пробежка по ноде BSLPartitionTreeNode
        /// </summary>
        /// <param name="context">
        /// Узел родителя
        /// </param>
        /// <param name="node">
        /// Узел BSLPartitionTreeNode
        /// </param>
        public void Visit(CustomTreeNode context, BSLPartitionTreeNode node)
        {
            if (m_Type == LoadingTypes.CreateNewNode)
            {
                PrepareNode(node);
            }
        }

        /// <summary>
        /// Пробежка по ноде BR3PartitionTreeNode
        /// </summary>
        /// <param name="context">
        /// Узел родителя
        /// </param>
        /// <param name="node">
        /// Узел BR3PartitionTreeNode
        /// </param>
        public void Visit(CustomTreeNode context, BR3PartitionTreeNode node)
        {
            if (m_Type == LoadingTypes.CreateNewNode)
            {
                PrepareNode(node);
            }
        }

        /// <summary>
        /// Пробежка по ноде BR3TrailTreeNode
        /// </summary>
        /// <param name="context">
        /// Узел родителя
        /// </param>
        /// <param name="node">
        /// Узел BR3TrailTreeNode
        /// </param>
        public void Visit(CustomTreeNode context, BR3TrailTreeNode node)
        {
            if (m_Type == LoadingTypes.CreateNewNode)
            {
                PrepareNode(node);
            }
        }

        /// <summary>
        /// Пробежка по ноде BR3RelayNode
        /// </summary>
        /// <param name="context">
        /// Узел родителя
        /// </param>
        /// <param name="node">
        /// Узел BR3RelayNode
        /// </param>
        public void Visit(CustomTreeNode context, BR3RelayNode node)
        {
            if (m_Type == LoadingTypes.CreateNewNode)
            {
                PrepareNode(node);
            }
        }

        /// <summary>
        /// Пробежка по ноде StartPartitionTreeNode
        /// </summary>
        /// <param name="context">
        /// Узел родителя
        /// </param>
        /// <param name="node">
        /// Узел StartPartitionTreeNode
        /// </param>
        public void Visit(CustomTreeNode context, StartPartitionTreeNode node)
        {
            if (m_Type == LoadingTypes.CreateNewNode)
            {
                PrepareNode(node);
            }
        }

        /// <summary>
        /// Пробежка по ноде StartTrailTreeNode
        /// </summary>
        /// <param name="context">
        /// Узел родителя
        /// </param>
        /// <param name="node">
        /// Узел StartTrailTreeNode
        /// </param>
        public void Visit(CustomTreeNode context, StartTrailTreeNode node)
        {
            if (m_Type == LoadingTypes.CreateNewNode)
            {
                PrepareNode(node);
            }
        }

        /// <summary>
        /// Пробежка по ноде StartSigLineDevTreeNode
        /// </summary>
        /// <param name="context">
        /// Узел родителя
        /// </param>
        /// <param name="node">
        /// Узел StartSigLineDevTreeNode
        /// </param>
        public void Visit(CustomTreeNode context, StartSigLineDevTreeNode node)
        {
            if (m_Type == LoadingTypes.CreateNewNode)
            {
                PrepareNode(node);
            }
        }

        /// <summary>
        /// Пробежка по ноде StartRelayNode
        /// </summary>
        /// <param name="context">
        /// Узел родителя
        /// </param>
        /// <param name="node">
        /// Узел StartRelayNode
        /// </param>
        public void Visit(CustomTreeNode context, StartRelayNode node)
        {
            if (m_Type == LoadingTypes.CreateNewNode)
            {
                PrepareNode(node);
            }
        }

        /// <summary>
        /// Пробежка по ноде ExtinguisherZoneTreeNode
        /// </summary>
        /// <param name="context">
        /// Узел родителя
        /// </param>
        /// <param name="node">
        /// Узел ExtinguisherZoneTreeNode
        /// </param>
        public void Visit(CustomTreeNode context, ExtinguisherZoneTreeNode node)
        {
            if (m_Type == LoadingTypes.CreateNewNode)
            {
                PrepareNode(node);
            }
        }

        /// <summary>
        /// Пробежка по ноде SYSUserGroupTreeNode
        /// </summary>
        /// <param name="context">
        /// Узел родителя
        /// </param>
        /// <param name="node">
        /// Узел SYSUserGroupTreeNode
        /// </param>
        public void Visit(CustomTreeNode context, SYSUserGroupTreeNode node)
        {
            if (m_Type == LoadingTypes.CreateNewNode)
            {
                PrepareNode(node);
            }
        }

        /// <summary>
        /// Пробежка по ноде StrelecRROPAlertRelay
        /// </summary>
        /// <param name="context">
        /// Узел родителя
        /// </param>
        /// <param name="node">
        /// Узел StrelecRROPAlertRelay
        /// </param>
        public void Visit(CustomTreeNode context, StrelecRROPAlertRelay node)
        {
            if (m_Type == LoadingTypes.CreateNewNode)
            {
                PrepareNode(node);
            }
        }

        public void Visit(CustomTreeNode context, LineS1TreeNode node)
        {
            if (m_Type == LoadingTypes.CreateNewNode)
            {
                PrepareNode(node);
            }
        }
    }
}
