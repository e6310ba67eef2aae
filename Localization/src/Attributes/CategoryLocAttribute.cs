using System;
using System.ComponentModel;

namespace Localization.Attributes
{
    /// <summary>
    /// Категория свойства в PropertyGrid, текст которой берется из локализации
    /// (ключ вида "@+RelayID27"; отсутствующий ключ показывается как есть).
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public class CategoryLocAttribute : CategoryAttribute
    {
        private string key;
        private readonly int index;

        /// <summary>
        /// Ключ задается через LocName.
        /// </summary>
        public CategoryLocAttribute()
            : this(string.Empty, 0)
        {
        }

        public CategoryLocAttribute(string text)
            : this(text, 0)
        {
        }

        /// <summary>
        /// index, как и у DisplayNameLocAttribute, дописывает к тексту столько же пробелов
        /// </summary>
        public CategoryLocAttribute(string text, int index)
            : base(text)
        {
            this.key = text;
            this.index = index;
        }

        /// <summary>
        /// Ключ локализации категории
        /// </summary>
        public string LocName
        {
            get { return this.key; }
            // Setting LocName after the first read of Category has no effect, because the base
            // class keeps the text from that first read.
            set { this.key = value; }
        }

        public string Key
        {
            get { return this.key; }
        }

        public int Index
        {
            get { return this.index; }
        }

        /// <summary>
        /// Вызывается базовым классом при первом обращении к Category
        /// </summary>
        protected override string GetLocalizedString(string value)
        {
            // A key given through LocName or the constructor wins over the text passed in by the
            // base class.
            string name = string.IsNullOrEmpty(this.key) ? value : this.key;
            string text = LocString.KeyToString(name);
            // LocString.KeyToString returns the key itself when it is missing, so equality means
            // not found.
            if (text == name)
            {
                // ключа нет в локализации: стандартные категории ("Appearance", "Behavior") берем у базового класса
                text = base.GetLocalizedString(name) ?? name;
            }
            // Index 2 turns "Main" into "Main  ". Different index values make the same key yield
            // different category texts.
            return this.index == 0 ? text : text + new string(' ', this.index);
        }
    }
}
