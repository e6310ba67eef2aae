using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Core
{
    /// <summary>
    ///     Члены базового объекта, которые нужны связанным объектам (выходам, реле, группам)
    /// </summary>
    public partial class BaseCustomInfo
    {
        /// <summary>Локальный режим объекта (от него зависит набор видимых свойств): 1 - объект настраивается в конфигурации.</summary>
        protected int localMode = 1;

        /// <summary>Глубина вложенности смены имени.</summary>
        [NonSerialized]
        private int nameChangeDepth;

        /// <summary>
        ///     Локальный режим объекта: задаётся видом, в котором объект настраивается
        ///     (например, реле в группе или реле раздела), и определяет видимые свойства.
        /// </summary>
        [Browsable(false)]
        public virtual int LocalMode
        {
            get { return localMode; }
            set { localMode = value; }
        }

        /// <summary>Можно ли перевести объект в вид newViewMode (объект без своих видов остаётся в своём).</summary>
        public virtual bool IsPosibleViewModeChange(int newViewMode)
        {
            // By default a change is allowed only to the current local mode.
            return newViewMode == localMode;
        }

        /// <summary>
        ///     Идёт смена имени: имя может передаваться связанным объектам
        ///     (реле - устройству с одним реле и обратно), повторно его не передают.
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        public bool IsNameChanging
        {
            get { return nameChangeDepth > 0; }
        }

        /// <summary>Начало смены имени.</summary>
        protected void BeforeChangeName()
        {
            // A counter rather than a flag, so nested renames keep IsNameChanging true until the
            // outermost one ends. Nested renames happen when the name passes between linked
            // objects.
            nameChangeDepth++;
        }

        /// <summary>Конец смены имени (вызывается и при исключении).</summary>
        protected void AfterChangename()
        {
            // The count never drops below zero, so an unmatched call does not disturb later
            // renames.
            if (nameChangeDepth > 0)
                nameChangeDepth--;
        }
    }
}
