namespace Core.Common.Descriptions
{
    /// <summary>Интерфейс определяет общую функциональность для класса декоратора текста для отображения в TreeListTreeView</summary>
    public abstract class CustomTextDecorator
    {
        /// <summary>Номер для показа в tree view</summary>
        protected string number;
        /// <summary>Тип для ноды</summary>
        protected string typeTitle;
        /// <summary>html строчка description для контрола Ok</summary>
        protected string description;

        /// <summary>событие вызывается для получения текста, который будет показан в TreeListTreeView.</summary>
        /// <returns>Текст, который должен отображаться в TreeListTreeView</returns>
        public abstract string Text();

        /// <summary>Инициализирует номер, тип и описание ноды.</summary>
        /// <param name="number">Номер для показа в tree view</param>
        /// <param name="typeTitle">Тип для ноды</param>
        /// <param name="description">html строчка description для контрола Ok</param>
        private void Init(string number, string typeTitle, string description)
        {
            Number = number;
            TypeTitle = typeTitle;
            Description = description;
        }

        /// <summary>Свойство получения Number</summary>
        public virtual string Number
        {
            get
            {
                return number;
            }
            set
            {
                number = value;
            }
        }

        /// <summary>Свойство получения типа ноды</summary>
        public virtual string TypeTitle
        {
            get
            {
                return typeTitle;
            }
            set
            {
                typeTitle = value;
            }
        }

        /// <summary>Свойство получения html строки с описанием ноды</summary>
        public virtual string Description
        {
            get
            {
                return description;
            }
            set
            {
                description = value;
            }
        }

        /// <summary>событие вызывается для получения текста, который будет показан в TreeListTreeView.</summary>
        /// <returns>Текст, который должен отображаться в TreeListTreeView</returns>
        public override string ToString()
        {
            // The display text comes from Text, so anything that calls ToString shows the
            // decorated text.
            return this.Text();
        }

        /// <summary>
        /// For subclasses that set number, type title and description themselves; all three stay
        /// null until then.
        /// </summary>
        protected CustomTextDecorator()
        {
        }

        /// <summary>Номер, тип и описание берутся из адреса, ключа и имени узла.</summary>
        protected CustomTextDecorator(Core.tree.CustomTreeNode node)
        {
            // Fields are set directly, bypassing overridden setters, and a null node throws
            // NullReferenceException. The node's address, key and name become number, type title
            // and description.
            number = node.CustomAddres;
            typeTitle = node.CustomKey;
            description = node.CustomName;
        }
    }
}
