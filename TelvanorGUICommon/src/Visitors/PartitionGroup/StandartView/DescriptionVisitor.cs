using System;
using Core.Common.Descriptions;
using Core.tree;
using Engine.Controls.Common;
using Engine.Utils.TextGenerators;
using Localization;

// ReSharper disable once CheckNamespace
namespace Telvanor.GUI.Common.Visitors.PartitionGroup.StandartView
{
    /// <summary>
    /// Визитор описания для вида <c>"Standart"</c>.
    /// </summary>
    public class DescriptionVisitor : CommonDescriptionVisitor
    {
        /// <summary>
        /// Each override below sets context.NodeText for one node type. The view mode and
        /// controller are passed to the base unchanged.
        /// </summary>
        public DescriptionVisitor(int viewMode, Engine.DataController controller)
            : base(viewMode, controller)
        {
        }

        /// <summary>
        /// Метод предоставляет создает объект, 
        /// который устанавливает описание 
        /// для узла <see cref="SegmentControlTreeNode"/>.
        /// </summary>
        /// <param name="context">
        /// Объект, устанавливающий описание узла <paramref name="node"/>.
        /// </param>
        /// <param name="node">Узел дерева.</param>
        public override void Visit(DescriptionContext context, SegmentControlTreeNode node)
        {
            // Segment controllers, segment devices, Streletc partitions and sensors, and Bshes8
            // partitions all take the shared first-address text.
            context.NodeText = NodeTextGenerator.FirstAddress(node);
        }

        /// <summary>
        /// Метод предоставляет создает объект, 
        /// который устанавливает описание 
        /// для узла <see cref="SegmentDevTreeNode"/>.
        /// </summary>
        /// <param name="context">
        /// Объект, устанавливающий описание узла <paramref name="node"/>.
        /// </param>
        /// <param name="node">Узел дерева.</param>
        public override void Visit(DescriptionContext context, SegmentDevTreeNode node)
        {
            context.NodeText = NodeTextGenerator.FirstAddress(node);
        }

        /// <summary>
        /// Метод предоставляет создает объект, 
        /// который устанавливает описание 
        /// для узла <see cref="StreletcPartitionTreeNode"/>.
        /// </summary>
        /// <param name="context">
        /// Объект, устанавливающий описание узла <paramref name="node"/>.
        /// </param>
        /// <param name="node">Узел дерева.</param>
        public override void Visit(DescriptionContext context, StreletcPartitionTreeNode node)
        {
            context.NodeText = NodeTextGenerator.FirstAddress(node);
        }

        /// <summary>
        /// Метод предоставляет создает объект, 
        /// который устанавливает описание 
        /// для узла <see cref="GlobalPartitionGroupTreeNode"/>.
        /// </summary>
        /// <param name="context">
        /// Объект, устанавливающий описание узла <paramref name="node"/>.
        /// </param>
        /// <param name="node">Узел дерева.</param>
        public override void Visit(DescriptionContext context, GlobalPartitionGroupTreeNode node)
        {
            // Построить описание узла
            context.NodeText = new CustomStaticDecorator(node.CustomAddres,
                // КП
                LocString.KeyToString("NODELCPart"),
                node.CustomName,
                // Первым идет статическое поле
                CustomStaticDecorator.Style.FirstKey,
                // Параметр dsc
                CustomStaticDecorator.StaticMember.Key);
        }

        /// <summary>
        /// Метод предоставляет создает объект, 
        /// который устанавливает описание 
        /// для узла <see cref="LonPartitionTreeNode"/>.
        /// </summary>
        /// <param name="context">
        /// Объект, устанавливающий описание узла <paramref name="node"/>.
        /// </param>
        /// <param name="node">Узел дерева.</param>
        public override void Visit(DescriptionContext context, LonPartitionTreeNode node)
        {
            // Адрес компонента
            SegmentTreeNode segment = node.Segment;
            
            // Формат первого поля описания
            string stat = string.Format(
                // По какому то адресу есть компонент с номер
                "{0} {1} {2}",
                // Контроллер, входящий в
                LocString.KeyToString("txtInController"),
                // Адрес
                segment.CustomAddres,
                // Номер
                LocString.KeyToString("txtNumber")
                );

            // Построить описание
            context.NodeText = new CustomStaticDecorator(node.CustomAddres,
                // Сгенерированное поле
                stat,
                node.CustomName,
                // Первым идет статическое поле
                CustomStaticDecorator.Style.FirstKey,
                // Параметр dsc
                CustomStaticDecorator.StaticMember.Key);
        }

        /// <summary>
        /// Метод предоставляет создает объект, 
        /// который устанавливает описание 
        /// для узла <see cref="Bshes8PartitionTreeNode"/>.
        /// </summary>
        /// <param name="context">
        /// Объект, устанавливающий описание узла <paramref name="node"/>.
        /// </param>
        /// <param name="node">Узел дерева.</param>
        public override void Visit(DescriptionContext context, Bshes8PartitionTreeNode node)
        {

            context.NodeText = NodeTextGenerator.FirstAddress(node);
        }

        /// <summary>
        /// Метод предоставляет создает объект, 
        /// который устанавливает описание 
        /// для узла <see cref="RropTrailTreeNode"/>.
        /// </summary>
        /// <param name="context">
        /// Объект, устанавливающий описание узла <paramref name="node"/>.
        /// </param>
        /// <param name="node">Узел дерева.</param>
        public override void Visit(DescriptionContext context, RropTrailTreeNode node)
        {
            // Сформировать адрес
            int ter = node.Info.Number - 45;
            
            // Построить описание
            context.NodeText = new CustomStaticDecorator(
                // Новый адрес
                 ter.ToString(), 
                 // Ко
                 node.Info.TypeName,
                 node.CustomName,
                 // Первое значение
                 CustomStaticDecorator.Style.FirstAddress,
                 // Статический параметр - тип
                 CustomStaticDecorator.StaticMember.Key);
        }

        /// <summary>
        /// Метод предоставляет создает объект,
        /// который устанавливает описание
        /// для узла <see cref="StreletcExpanderTreeNode"/>.
        /// </summary>
        /// <param name="context">
        /// Объект, устанавливающий описание узла <paramref name="node"/>.
        /// </param>
        /// <param name="node">Узел дерева.</param>
        public override void Visit(DescriptionContext context, StreletcExpanderTreeNode node)
        {
            // Родительский узел
            var pnode = node.ParentNode;
            // Without a parent there is nothing to prefix, so NodeText is left as it was. Example:
            // parent key K, parent address 2 and node key E give "K 2. E".
            if (pnode == null)
                return;

            // Сформировать первый параметр
            string str = string.Format(
                // Кл
                "{0} {1}. {2}",
                // Родительский ключ
                pnode.CustomKey,
                // Родительский адрес
                pnode.CustomAddres,
                // Кл узла
                node.CustomKey);

            // Получить описание узла
            context.NodeText = new StaticFirstKeyDecorator(node.CustomAddres,
                // Первый ключ
                str, 
                node.CustomName);
        }

        /// <summary>
        /// Метод предоставляет создает объект,
        /// который устанавливает описание
        /// для узла <see cref="StreletcRouterTreeNode"/>.
        /// </summary>
        /// <param name="context">
        /// Объект, устанавливающий описание узла <paramref name="node"/>.
        /// </param>
        /// <param name="node">Узел дерева.</param>
        public override void Visit(DescriptionContext context, StreletcRouterTreeNode node)
        {
            // Родительский узел
            var pnode = node.Parent as CustomTreeNode;
            // Unlike the expander, this reads Parent with an as cast. A parent that is missing, or
            // is not a CustomTreeNode, ends here and leaves NodeText unchanged.
            if (pnode == null)
                return;
            
            // Сформировать первый параметр
            string str = string.Format(
                // Кл
                "{0} {1}. {2}",
                // Родительский ключ
                pnode.CustomKey,
                // Родительский адрес
                pnode.CustomAddres,
                // Кл узла
                node.CustomKey);
            
            // Получить описание узла
            context.NodeText = new StaticFirstKeyDecorator(node.CustomAddres,
                // Первый ключ
                str, 
                node.CustomName);
        }

        /// <summary>
        /// Метод предоставляет создает объект, 
        /// который устанавливает описание 
        /// для узла <see cref="StreletcSensorTreeNode"/>.
        /// </summary>
        /// <param name="context">
        /// Объект, устанавливающий описание узла <paramref name="node"/>.
        /// </param>
        /// <param name="node">Узел дерева.</param>
        public override void Visit(DescriptionContext context, StreletcSensorTreeNode node)
        {
            // Построить описание
            context.NodeText = NodeTextGenerator.FirstAddress(node);
        }

        /// <summary>
        /// Метод предоставляет создает объект, 
        /// который устанавливает описание 
        /// для узла <see cref="StreletcTrailTreeNode"/>.
        /// </summary>
        /// <param name="context">
        /// Объект, устанавливающий описание узла <paramref name="node"/>.
        /// </param>
        /// <param name="node">Узел дерева.</param>
        public override void Visit(DescriptionContext context, StreletcTrailTreeNode node)
        {
            // Узел родительского датчика
            var parentNode = (StreletcSensorTreeNode)node.ParentNode;

            // Поле
            string str = string.Format(
                "{0}. {1}. {2}",
                // Пи
                LocString.KeyToString("txtPi"),
                // Г
                LocString.KeyToString("txtG"),
                // Адрес
                node.CustomAddres
            );

            // Построить описание
            context.NodeText = new CustomStaticDecorator(
                // Адрес
                parentNode.CustomAddres,
                // Поле
                str,
                // Имя
                node.CustomName,
                // Стиль формировнаия
                CustomStaticDecorator.Style.FirstAddress,
                // Второй параметр имя
                CustomStaticDecorator.StaticMember.Key);
        }

        /// <summary>
        /// Метод предоставляет создает объект, 
        /// который устанавливает описание 
        /// для узла <see cref="BSLChildTreeNode"/>.
        /// </summary>
        /// <param name="context">
        /// Объект, устанавливающий описание узла <paramref name="node"/>.
        /// </param>
        /// <param name="node">Узел дерева.</param>
        public override void Visit(DescriptionContext context, BSLChildTreeNode node)
        {
            // Родительский узел
            var parentNode = (SegmentDevTreeNode)node.ParentNode;

            // Поле
            string str = string.Format(
                "{0}. {1}. {2}",
                // Разъем
                 LocString.KeyToString("txtBSLButton"),
                 // Адрес
                 node.CustomAddres,
                 // Номер
                 node.CustomKey
            );

            // Построить описание
            context.NodeText = new CustomStaticDecorator(
                // Адрес
                parentNode.CustomAddres,
                // Поле
                str,
                // Имя
                node.CustomName,
                // Стиль формировнаия
                CustomStaticDecorator.Style.FirstAddress,
                // Второй параметр имя
                CustomStaticDecorator.StaticMember.Key);
        }

        /// <summary>
        /// Метод предоставляет создает объект, 
        /// который устанавливает описание 
        /// для узла <see cref="Bshes8TrailTreeNode"/>.
        /// </summary>
        /// <param name="context">
        /// Объект, устанавливающий описание узла <paramref name="node"/>.
        /// </param>
        /// <param name="node">Узел дерева.</param>
        public override void Visit(DescriptionContext context, Bshes8TrailTreeNode node)
        {
            // Родительский узел
            var parentNode = (SegmentDevTreeNode)node.ParentNode;

            // Поле
            string str = string.Format(
                "{0}. {1}. {2}",
                // БШЭС8
                LocString.KeyToString("noBshe8"),
                // G
                LocString.KeyToString("txtG"),
                // Адрес
                node.CustomAddres);


            // Построить описание
            context.NodeText = new CustomStaticDecorator(
                // Адрес
                parentNode.CustomAddres,
                // Поле
                str,
                // Имя
                node.CustomName,
                // Стиль формировнаия
                CustomStaticDecorator.Style.FirstAddress,
                // Второй параметр имя
                CustomStaticDecorator.StaticMember.Key);
        }

        /// <summary>
        /// Метод предоставляет создает объект, 
        /// который устанавливает описание 
        /// для узла <see cref="StartTrailTreeNode"/>.
        /// </summary>
        /// <param name="context">
        /// Объект, устанавливающий описание узла <paramref name="node"/>.
        /// </param>
        /// <param name="node">Узел дерева.</param>
        public override void Visit(DescriptionContext context, StartTrailTreeNode node)
        {

            // Родительский узел
            var parentNode = (SegmentDevTreeNode)node.ParentNode;

            // Если нужно отрисовать для группы порговых маневровых сигналов
            if (node.Info.Number <= 10)
            {
                // Поле
                string str = string.Format(
                    "{0}. {1}. {2}",
                    // Кл устройства
                    parentNode.CustomKey,
                    // Кл входного сигнала
                    node.CustomKey,
                    // Ус
                    node.Info.Number - 8
                );

                // Построить описание
                context.NodeText = new CustomStaticDecorator(
                     // Адрес
                     parentNode.CustomAddres,
                     // Поле
                     str,
                     // Имя
                     node.CustomName,
                     // Стиль формировнаия
                     CustomStaticDecorator.Style.FirstAddress,
                     // Второй параметр имя
                     CustomStaticDecorator.StaticMember.Key);
            }
            else
            {
                // Поле
                string str = string.Format(
                    "{0}. {1}",
                    // Кл устройства
                    parentNode.CustomKey,
                    // Кл входного сигнала
                    node.CustomKey
                );

                // Построить описание
                context.NodeText = new CustomStaticDecorator(
                    // Адрес
                    parentNode.CustomAddres,
                    // Поле
                    str,
                    // Имя
                    node.CustomName,
                    // Стиль формировнаия
                    CustomStaticDecorator.Style.FirstAddress,
                    // Второй параметр имя
                    CustomStaticDecorator.StaticMember.Key);
            }
        }

        /// <summary>
        /// Метод предоставляет создает объект, 
        /// который устанавливает описание 
        /// для узла <see cref="StartRelayNode"/>.
        /// </summary>
        /// <param name="context">
        /// Объект, устанавливающий описание узла <paramref name="node"/>.
        /// </param>
        /// <param name="node">Узел дерева.</param>
        public override void Visit(DescriptionContext context, StartRelayNode node)
        {
            // Родительский узел
            var parentNode = (SegmentDevTreeNode)node.ParentNode;

            // По номеру
            if (node.Info.Number <= 4)
            {
                // Поле
                string str = string.Format(
                    "{0}. {1}. {2}",
                    // Кл устройства
                    parentNode.CustomKey,
                    // Кл узла
                    node.CustomKey,
                    // Адрес
                    node.CustomAddres);

                // Построить описание
                context.NodeText = new CustomStaticDecorator(
                    // Адрес
                    parentNode.CustomAddres,
                    // Поле
                    str,
                    // Имя
                    node.CustomName,
                    // Стиль формировнаия
                    CustomStaticDecorator.Style.FirstAddress,
                    // Второй параметр имя
                    CustomStaticDecorator.StaticMember.Key);
                // This return stops numbers up to 4, including zero and negatives, from reaching
                // the branches below. These relays show their own address as the third field.
                return;
            }

            // Number 5 has no third field, only the device key and the node key.
            if (node.Info.Number == 5)
            {
                // Поле
                string str = string.Format(
                    "{0}. {1}",
                    // Кл устройства
                    parentNode.CustomKey,
                    // Кл узла
                    node.CustomKey
                );

                // Построить описание
                context.NodeText = new CustomStaticDecorator(
                    // Адрес
                    parentNode.CustomAddres,
                    // Поле
                    str,
                    // Имя
                    node.CustomName,
                    // Стиль формировнаия
                    CustomStaticDecorator.Style.FirstAddress,
                    // Второй параметр имя
                    CustomStaticDecorator.StaticMember.Key);
                // This return keeps number 5 out of the range check below.
                return;
            }

            // Numbers 6 to 8 show Number minus 5, so 6, 7 and 8 become 1, 2 and 3. Numbers above 8
            // match no branch, and NodeText is not set here.
            if (node.Info.Number > 5 && node.Info.Number <= 8)
            {
                // Поле
                string str = string.Format(
                    "{0}. {1}. {2}",
                    // Кл устройства
                    parentNode.CustomKey,
                    // Кл узла
                    node.CustomKey,
                    // Ус
                    node.Info.Number - 5
                );

                // Построить описание
                context.NodeText = new CustomStaticDecorator(
                    // Адрес
                    parentNode.CustomAddres,
                    // Поле
                    str,
                    // Имя
                    node.CustomName,
                    // Стиль формировнаия
                    CustomStaticDecorator.Style.FirstAddress,
                    // Второй параметр имя
                    CustomStaticDecorator.StaticMember.Key);
            }
        }
    }
}
