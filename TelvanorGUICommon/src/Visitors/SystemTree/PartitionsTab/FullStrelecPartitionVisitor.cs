/*
 * Builds the detailed partition-composition tree view and sets the text shown for each node in it.
 * FullStrelecPartitionVisitor is double-dispatched over the source tree nodes: root and system
 * nodes are passed through with SkipNode, plain device nodes are copied with AddNewNode, and each
 * partition node type gets a section entity with its member elements nested under it. Members are
 * found in one of two ways: by scanning the partition's sibling nodes for a matching partition
 * number, or by asking the partition's Info for related elements and resolving them to nodes
 * through the controller. StrelecPartitionDescriptionVisitor then fills
 * DescriptionContext.NodeText for the same node kinds, mostly through decorators that shift raw
 * element numbers into per-device numbering.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Telvanor.GUI.Common.TreeEnvironment;
using Core;
using Core.DeviceTypes;
using Core.tree;
using Engine;
using Engine.Controls.Common;
using Engine.Utils.TextGenerators;
using Localization;

namespace Telvanor.GUI.Common.Visitors.SystemTree.PartitionsTab
{
    /// <summary>
    /// Видитель вида "состав секций Стрелец-МОСТ (полный)"
    /// </summary>
    class FullStrelecPartitionVisitor : CommonControlVisitor
    {
        public FullStrelecPartitionVisitor(CommonTreeModel treeModel,
                                           NodesList actualNodes,
                                           DataController controller,
                                           TreeHolder holder)
            : base(treeModel, actualNodes, controller, holder)
        {
            // Stores the detailed-partitions view mode in the inherited viewMode field before any
            // Visit call runs.
            viewMode = (int)Consts.ViewModes.PartitionsDetail;
        }

        /// <summary>
        /// Section members for this node kind are not its children but its siblings under the same
        /// parent, matched by their LocalPartition against this partition's number.
        /// </summary>
        public override void Visit(TreeEntity ent, Bshes8PartitionTreeNode elem)
        {
            TreeNode parent = (TreeNode)elem.ParentNode;
            var subNodes = new List<CustomTreeNode>();

            // перебираем все БШС-Э
            foreach (TreeNode node in parent.Nodes)
            {
                // subNodes is cleared at the top of every pass, so it holds at most the sibling
                // currently being checked.
                subNodes.Clear();

                var bshes = node as Core.tree.Bshes8TrailTreeNode;
                if (bshes == null)
                    continue;

                var info = ((CustomTreeNode)bshes).Info as DeviceCustomInfo;
                if (info == null)
                    continue;

                // для текущей секции берём только подключённые к ней элементы
                if(info.LocalPartition == elem.Info.Number)
                    subNodes.Add(bshes);

                // Whenever the current sibling matches, AddNewNode(ent, elem) is called again,
                // which creates a section entity for that sibling and nests the sibling under it.
                if (subNodes.Count > 0)
                {
                    TreeEntity section = AddNewNode(ent, elem);
                    foreach(var item in subNodes)
                        AddNewNode(section, item);
                }
            }
        }

        #region skip

        public override void Visit(TreeEntity ent, RootTreeNode elem)
        {
            // Root and system nodes get no entity of their own in this view; they are handed to
            // SkipNode.
            SkipNode(ent, elem);
        }

        public override void Visit(TreeEntity ent, SystemTreeNode elem)
        {
            SkipNode(ent, elem);
        }

        #endregion

        #region Strelec-MOST-full

        public override void Visit(TreeEntity ent, SegmentTreeNode elem)
        {
            // Segment, segment-control and segment-device nodes are copied into the view
            // unchanged.
            AddNewNode(ent, elem);
        }

        public override void Visit(TreeEntity ent, SegmentControlTreeNode elem)
        {
            AddNewNode(ent, elem);
        }

        public override void Visit(TreeEntity ent, SegmentDevTreeNode elem)
        {
            AddNewNode(ent, elem);
        }

        /// <summary>
        /// добавляем канал в соответствующую секцию
        /// </summary>
        public override void Visit(TreeEntity ent, RropTrailTreeNode elem)
        {
            // Unlike the other AddNewNode calls here, this one also passes an array holding the
            // StreletcPartitionTreeNode type to the base method.
            AddNewNode(ent, elem, new[] { typeof(StreletcPartitionTreeNode) } );
        }

        public override void Visit(TreeEntity ent, StreletcExpanderTreeNode elem)
        {
            var info = ((CustomTreeNode)elem).Info.Number;
            // пропускаем секцию-мультиплексор, т.к. в ней могут быть только ШС для которых
            // нужно показывать отдельные вкладки в меню, а для отдельных элементов пользователь
            // выбирает отображение состава секции
            if (info == 0)
                SkipNode(ent, elem);
            else
                AddNewNode(ent, elem);
        }

        public override void Visit(TreeEntity ent, StreletcRouterTreeNode elem)
        {
            AddNewNode(ent, elem);
        }

        /// <summary>
        /// обработка секции Стрелец-МОСТ
        /// </summary>
        public override void Visit(TreeEntity ent, StreletcPartitionTreeNode elem)
        {
            // The query is deferred, so GetRelatedElementsDown and controller.GetNode run once for
            // Any() and again for the foreach; related elements with no node in the tree are
            // dropped by the Where.
            var childs = elem.Info.GetRelatedElementsDown()
                                  .Select(e => controller.GetNode(this, e))
                                  .Where(e => e != null);
            // A partition with no resolvable related elements produces no entity at all.
            if (!childs.Any())
                return;

            TreeEntity section = AddNewNode(ent, elem);

            int bug = 0;
            // Only children for which HasOwnSubinputs returns false are nested under the section;
            // the rest are left out of it.
            foreach (var child in childs)
                if (!child.Info.HasOwnSubinputs(out bug))
                    AddNewNode(section, child);     // добавляем дочерние элементы
        }

        /// <summary>
        /// добавляем НС в соответствующую секцию
        /// </summary>
        public override void Visit(TreeEntity ent, BSLPartitionTreeNode elem)
        {
            // Partition number 127 is never shown in this view, neither as a section nor with its
            // members.
            if (elem.Info.Number == 127)
                return;
            TreeNode parent = (TreeNode)elem.ParentNode;
            var childs = new List<CustomTreeNode>();

            // перебираем все НС
            foreach (TreeNode node in parent.Nodes)
            {
                // As in the Bshes8 case, childs holds at most the current sibling, and a section
                // entity is added for every sibling whose LocalPartition equals this partition's
                // number.
                childs.Clear();

                var NS = node as Core.tree.BSLChildTreeNode;
                if (NS == null)
                    continue;

                // Siblings whose Info is not a BSLChildPlugClass are ignored; the match itself
                // reads LocalPartition through a DeviceCustomInfo cast of that same object.
                var info = ((CustomTreeNode)NS).Info as BSLChildPlugClass;
                if (info == null)
                    continue;

                // для текущей секции берём только подключённые к ней элементы
                if (((DeviceCustomInfo)info).LocalPartition == elem.Info.Number)
                    childs.Add(NS);

                if (childs.Count > 0)
                {
                    TreeEntity section = AddNewNode(ent, elem);
                    foreach (var item in childs)
                        AddNewNode(section, item);
                }
            }
        }
        #endregion

        #region 8AO R3-full

        public override void Visit(TreeEntity ent, BR3PartitionTreeNode elem)
        {
            CustomTreeNode ctrl = null;

            // The section is always created, even when no sibling matches.
            TreeEntity section = AddNewNode(ent, elem);

            // Every child of the parent must be a CustomTreeNode, because the foreach casts each
            // one and a different node type would throw InvalidCastException.
            foreach (CustomTreeNode node in ((TreeNode)elem.ParentNode).Nodes)
            {
                ctrl = node;

                if (elem.Info.Number != ctrl.Info.Number)
                    continue;

                // Siblings with the same Info.Number as the partition become its members; the
                // partition node itself also matches its own number and is excluded by this
                // reference check.
                if (elem != ctrl)
                    AddNewNode(section, ctrl);
            }
        }

        #endregion

        #region StartLayout

        public override void Visit(TreeEntity ent, StartPartitionTreeNode elem)
        {
            var childs = ((CustomTreeNode)elem).Info.GetRelatedElementsDown();
            // Partitions numbered 32 or higher are left out of the view, and so are partitions
            // with no related elements.
            if (((CustomTreeNode)elem).Info.Number >= 32)
                return;

            if (!childs.Any())
                return;

            TreeEntity section = AddNewNode(ent, elem);
            CustomTreeNode child;
            foreach (var item in childs)
            {
                // Related elements that the controller cannot resolve to a node are skipped; the
                // section stays even if none of them resolves.
                child = controller.GetNode(this, item);
                if (child != null)
                    AddNewNode(section, child);
            }
        }

        #endregion

        public override string GetViewname()
        {
            // The view name is read from the localization table by key.
            return LocString.KeyToString("Views.FullPartitionShape");
        }
    }

    /// <summary>
    /// Декоратор узлов вида "Состав секций (полный)"
    /// </summary>
    sealed class StrelecPartitionDescriptionVisitor : CommonDescriptionVisitor
    {
        /// <summary>
        /// viewMode and controller are passed unchanged to the base description visitor.
        /// </summary>
        public StrelecPartitionDescriptionVisitor(int viewMode, Engine.DataController controller)
            : base(viewMode, controller)
        {
        }

        #region BsheS-8

        public override void Visit(Core.Common.Descriptions.DescriptionContext ctx,
                                   Bshes8TrailTreeNode elem)
        {
            // For this node kind and the segment, segment-device, sensor and BSL child kinds
            // below, the text is produced by NodeTextGenerator.FirstAddress.
            ctx.NodeText = Engine.Utils.TextGenerators.NodeTextGenerator.FirstAddress(elem);
        }
        #endregion
        #region 4AO R3

        public override void Visit(Core.Common.Descriptions.DescriptionContext ctx,
                                   SegmentControlTreeNode elem)
        {
            ctx.NodeText = Engine.Utils.TextGenerators.NodeTextGenerator.FirstAddress(elem);
        }
        #endregion

        #region Mostovaya

        public override void Visit(Core.Common.Descriptions.DescriptionContext ctx,
                                   SegmentDevTreeNode elem)
        {
            ctx.NodeText = Engine.Utils.TextGenerators.NodeTextGenerator.FirstAddress(elem);
        }

        public override void Visit(Core.Common.Descriptions.DescriptionContext ctx,
                                   StreletcSensorTreeNode elem)
        {
            ctx.NodeText = Engine.Utils.TextGenerators.NodeTextGenerator.FirstAddress(elem);
        }

        /// <summary>
        /// добавляем в описание информацию о датчике, к которому подключён лепесток
        /// </summary>
        public override void Visit(Core.Common.Descriptions.DescriptionContext ctx,
                                   StreletcTrailTreeNode elem)
        {
            // The trail's parent must be a StreletcSensorTreeNode; any other parent type makes
            // this cast throw InvalidCastException.
            StreletcSensorTreeNode parent = (StreletcSensorTreeNode)
                                                    ((CustomTreeNode)elem).ParentNode;
            // Builds the secondary text as the localized partition label, then the localized
            // address label in parentheses, then the trail's own CustomAddres after a colon.
            var info = string.Format("{0} ({1}): {2}",
                                     LocString.KeyToString("(1291)Devs.partition"),
                                     LocString.KeyToString("(1292)Devs.address"),
                                     ((CustomTreeNode)elem).CustomAddres);
            // The decorator puts the parent sensor's address first and pairs it with the partition
            // description and the trail's own name.
            ctx.NodeText = new CustomStaticDecorator(((CustomTreeNode)parent).CustomAddres,
                                                     info,
                                                     ((CustomTreeNode)elem).CustomName,
                                                     CustomStaticDecorator.Style.FirstKey,
                                                     CustomStaticDecorator.StaticMember.Key);
        }

        /// <summary>
        /// отображаем выход канала НС без номера (1 из 56)
        /// </summary>
        public override void Visit(Core.Common.Descriptions.DescriptionContext ctx,
                                   RropTrailTreeNode elem)
        {
            const int RROP_OFFSET = 45;
            // Raw numbers are shifted down by 45 for display, so Info.Number 46 shows as 1 and 50
            // shows as 5.
            var number = (int)((CustomTreeNode)elem).Info.Number - RROP_OFFSET;
            ctx.NodeText = new CustomStaticDecorator(number.ToString(),
                                                     ((CustomTreeNode)elem).Info.TypeName,
                                                     ((CustomTreeNode)elem).CustomName,
                                                     CustomStaticDecorator.Style.FirstKey,
                                                     CustomStaticDecorator.StaticMember.Number);
        }

        public override void Visit(Core.Common.Descriptions.DescriptionContext ctx,
                                   BSLChildTreeNode elem)
        {
            ctx.NodeText = Engine.Utils.TextGenerators.NodeTextGenerator.FirstAddress(elem);
        }

        /// <summary>
        /// выводим секцию Стрелец (добавляем описание к имени)
        /// </summary>
        public override void Visit(Core.Common.Descriptions.DescriptionContext ctx,
                                   BSLPartitionTreeNode elem)
        {
            // The partition's address comes first, followed by the localized Strelec partition
            // label and the partition's name.
            ctx.NodeText = new CustomStaticDecorator(((CustomTreeNode)elem).CustomAddres,
                                                     LocString.KeyToString("(494)Partition.Strelec_name"),
                                                     ((CustomTreeNode)elem).CustomName,
                                                     CustomStaticDecorator.Style.FirstAddress,
                                                     CustomStaticDecorator.StaticMember.Key);
        }

        #endregion
        #region Strelec-start

        public override void Visit(Core.Common.Descriptions.DescriptionContext ctx, StartTrailTreeNode elem)
        {
            // Inputs up to number 10 are shown with a number and their key; inputs numbered above
            // 10 show only their key and name.
            if (elem.Info.Number <= 10) // пусковой ШС
            {
                const int STARTING_NUMBER_OFFSET = 8;
                // The displayed number is the raw number minus 8, so inputs 9 and 10 appear as 1
                // and 2.
                var number = (int)((CustomTreeNode)elem).Info.Number - STARTING_NUMBER_OFFSET;
                ctx.NodeText = new Engine.Utils.TextGenerators.StaticNumberDecorator(number.ToString(),
                                                                                     ((CustomTreeNode)elem).CustomKey,
                                                                                     ((CustomTreeNode)elem).CustomName);
            }
            else    // вход "Индикация Стрелец-Пуск"
            {
                ctx.NodeText = new Engine.Utils.TextGenerators.OnlyKeyDecorator(((CustomTreeNode)elem).CustomKey,
                                                                                ((CustomTreeNode)elem).CustomName);
            }
        }

        public override void Visit(Core.Common.Descriptions.DescriptionContext ctx, StartRelayNode elem)
        {
            // Relays 1 to 4 keep the base class text.
            if (elem.Info.Number <= 4)
            {
                base.Visit(ctx, elem);
                return;
            }

            if (elem.Info.Number == 5)    // "Индикация пожара"
            {
                ctx.NodeText = new Engine.Utils.TextGenerators.OnlyKeyDecorator(((CustomTreeNode)elem).CustomKey,
                                                                                ((CustomTreeNode)elem).CustomName);
                return;
            }

            // Relays 6 to 8 are renumbered by subtracting 5, giving 1, 2 and 3; for numbers above
            // 8 this method leaves ctx.NodeText as it was.
            if(elem.Info.Number > 5 &&
               elem.Info.Number <= 5 + 3)  // "Сухой контакт 1-3"
            {
                const int STARTING_NUMBER_OFFSET = 5;
                var number = (int)((CustomTreeNode)elem).Info.Number - STARTING_NUMBER_OFFSET;
                ctx.NodeText = new Engine.Utils.TextGenerators.StaticNumberDecorator(number.ToString(),
                                                                                     ((CustomTreeNode)elem).CustomKey,
                                                                                     ((CustomTreeNode)elem).CustomName);
            }
        }

        #endregion
    }
}
