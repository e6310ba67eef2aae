using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;
using Localization;
using Core.Attributes;

namespace Core.Managment
{
    /// <summary>
    /// Определяет конвертер типов для типа Boolean.
    /// </summary>
    public class StandartTypeConverter : BooleanConverter
    {
        /// <summary>
        /// Преобразует заданные значения в заданный тип с использованием заданных значений контекста и языкового стандарта.
        /// </summary>
        /// <param name="context"> Форматируемый объект, который предоставляет контекст. </param>
        /// <param name="culture"> Языковой стандарт, который должен использоваться. </param>
        /// <param name="value"> Значение, которое должно быть преобразовано. </param>
        /// <param name="destType"> Тип, в который требуется преобразовать значение. </param>
        /// <returns> Возвращает преобразованное значение.</returns>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destType)
        {
            // Accepts a bool or any text bool.Parse takes: "True" or "False" in any case, with
            // surrounding whitespace. Null or other text throws. destType is not checked, and the
            // result is always a string: the localized text for true, "-" for false.
            if (bool.Parse(value.ToString()))
                return LocString.KeyToString(500706231);
            else
                return "-";
        }
    }

    /// <summary>
    /// Определение цветов индикатора
    /// </summary>
    public class WarningIndication : IManagmentItemIndication
    {
        /// <summary>
        /// Gets цвет текста по значению
        /// </summary>
        /// <param name="value">Значение элемента</param>
        /// <returns>возвращает цвет зависимости от текста</returns>
        public System.Drawing.Color GetColorByValue(string value)
        {
            // Only the exact text "True", as bool.ToString gives it, counts as set. "true" or any
            // other text gets the default colour.
            switch (value)
            {
                case "True": return System.Drawing.Color.White;
                default: return System.Drawing.Color.Black;
            }
        }

        /// <summary>
        /// Gets цвет фона индикатора по значению
        /// </summary>
        /// <param name="value">Значение элемента</param>
        /// <returns>возвращает цвет в зависимости от текста</returns>
        public System.Drawing.Color GetBackColorByValue(string value)
        {
            // A set value shows white text on red, anything else black on white.
            switch (value)
            {
                case "True": return System.Drawing.Color.Red;
                default: return System.Drawing.Color.White;
            }
        }
    }
}
