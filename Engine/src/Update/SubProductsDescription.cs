/*
 * Immutable pair of a modification date and a revision number for a nested device; both are set
 * once by a constructor and exposed read-only.
 */
using System;

namespace Engine.Update
{
    /// <summary>
    /// Описание вложенного устройства.
    /// </summary>
    public class SubProductsDescription
    {
        private readonly DateTime date;
        private readonly int revision;

        /// <summary>
        /// Конструктор.
        /// </summary>
        public SubProductsDescription(DateTime date, int revision)
        {
            this.date = date;
            this.revision = revision;
        }

        /// <summary>
        /// Конструктор.
        /// </summary>
        public SubProductsDescription(int revision)
        {
            // Uses the local time at construction as the date.
            this.date = DateTime.Now;
            this.revision = revision;
        }

        /// <summary>
        /// Дата модификации.
        /// </summary>
        public DateTime Date
        {
            get { return date; }
        }

        /// <summary>
        /// Ревизия.
        /// </summary>
        public int Revision
        {
            get { return revision; }
        }
    }
}
