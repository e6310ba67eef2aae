/*
 * Steps through a row array, yielding only non-null entries. MoveNext calls itself to skip each
 * null slot, so it returns false only once the position passes the end of the array. Reset and
 * construction put the position before the first element, and reading Current there or after the
 * end indexes outside the array and throws.
 */
namespace Core.Programmers
{
    using System;
    using System.Collections;
    using System.Linq;

    public class DataMapTableEnumerator : IEnumerator
    {
        #region Fields

        private readonly DataMapRow[] rowArray;

        private readonly DataMapTable table;

        private int curentPosition;

        #endregion

        #region Constructors

        public DataMapTableEnumerator(DataMapTable table, DataMapRow[] rowArray)
        {
            this.table = table;
            this.rowArray = rowArray;
            curentPosition = -1;
        }

        #endregion

        #region Public Properties

        /// <summary>
        ///     Метод для получения текущего элемента
        /// </summary>
        public object Current => rowArray[curentPosition];

        #endregion

        #region Public Methods and Operators

        /// <summary>
        ///     Метод для перемещения к слудующему элементу
        /// </summary>
        public bool MoveNext()
        {
            curentPosition++;
            // Short-circuits: when the slot is null, the recursive call advances again. Past the
            // end the first test fails without indexing.
            return (curentPosition < rowArray.Count()) && ((rowArray[curentPosition] != null) || MoveNext());
        }

        /// <summary>
        ///     метод для ресета енумератора
        /// </summary>
        public void Reset()
        {
            curentPosition = -1;
        }

        #endregion
    }
}
