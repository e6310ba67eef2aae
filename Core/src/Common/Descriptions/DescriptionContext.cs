using Core.tree;

namespace Core.Common.Descriptions
{
    /// <summary>Контекст декоратора для показа в TreeListTreeView </summary>
    public class DescriptionContext
    {
        /// <summary>Родительский узел для декорируемой ноды</summary>
        private CustomTreeNode parentNode;
        /// <summary>текст, который отображается в TreeListTreeView</summary>
        private CustomTextDecorator nodeText;

        /// <summary>Создаёт контекст для ноды с указанным родителем</summary>
        /// <param name="parentNode">Родительский узел для декорируемой ноды (может быть null)</param>
        public DescriptionContext(CustomTreeNode parentNode)
        {
            // Null is allowed for a node without a parent. NodeText stays null until it is
            // assigned.
            this.parentNode = parentNode;
        }

        /// <summary>Свойство получения родительской ноды</summary>
        public CustomTreeNode ParentNode
        {
            get
            {
                return parentNode;
            }
            set
            {
                parentNode = value;
            }
        }

        /// <summary>Свойство получения текста, который будет показан в TreeListTreeView.</summary>
        public CustomTextDecorator NodeText
        {
            get
            {
                return nodeText;
            }
            // No null check is made, so readers of NodeText must handle an unset decorator.
            set
            {
                nodeText = value;
            }
        }
    }
}
