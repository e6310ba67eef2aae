/*
 * Formats a node caption from number, type title and description, ordering the first two by style
 * and appending the description after a colon only when it is non-empty. The StaticMember choice
 * freezes the number, the type title or both, so later setter calls on a frozen part are silently
 * ignored.
 */
using Core.Common.Descriptions;
using Core.tree;

namespace Engine.Utils.TextGenerators
{
    /// <summary>
    /// Декоратор для создания стадартных компонентов подписи в виде `[key] [number] : [description]`
    /// </summary>
    public class CustomStaticDecorator : CustomTextDecorator
    {
        private readonly Style _style;
        private readonly StaticMember _members;

        public CustomStaticDecorator(CustomTreeNode Node, Style style, StaticMember members)
            : base(Node)
        {
            _style = style;
            _members = members;
        }

        /// <summary>
        /// Builds a caption without a node by filling the base fields directly; these field writes
        /// bypass the freezing setters.
        /// </summary>
        public CustomStaticDecorator(string Number, string TypeTitle, string Description, Style style, StaticMember members)
        {
            number = Number;
            typeTitle = TypeTitle;
            description = Description;
            _style = style;
            _members = members;
        }

        /// <summary>
        /// Создает строку подписи
        /// </summary>
        public override string Text()
        {
            // For number 3, title Loop and description Hall, FirstAddress gives "3 Loop : Hall"
            // and FirstKey gives "Loop 3 : Hall"; an empty description drops the colon part.
            return _style == Style.FirstAddress
                          ? string.IsNullOrEmpty(Description)
                                ? string.Format("{0} {1}", Number, TypeTitle)
                                : string.Format("{0} {1} : {2}", Number, TypeTitle, Description)
                          : string.IsNullOrEmpty(Description) 
                                ? string.Format("{0} {1}", TypeTitle, Number)
                                : string.Format("{0} {1} : {2}", TypeTitle, Number, Description);
        }

        public override string Number
        {
            get
            {
                return base.Number;
            }
            set
            {
                // Assignments are dropped when Number is frozen, that is under Number or
                // KeyAndNumber.
                if (_members != StaticMember.Number && _members != StaticMember.KeyAndNumber)
                    base.Number = value;
            }
        }

        public override string TypeTitle
        {
            get
            {
                return base.TypeTitle;
            }
            set
            {
                if (_members != StaticMember.Key && _members != StaticMember.KeyAndNumber)
                    base.TypeTitle = value;
            }
        }

        public enum StaticMember
        {
            Key,
            Number,
            KeyAndNumber,
            AllChengable,
        }

        public enum Style
        {
            FirstKey,
            FirstAddress,
        }
    }
}
