/*
 * Lays a fixed number of equal-length rows over one byte region of a DataMap and keeps each row as
 * a DataMapRow object. SetRow places a row, gives it its absolute offset and index, and marks that
 * index as reserved. GetMap flattens the rows into the inherited data buffer and fills absent rows
 * with a default byte, while SetMap and ApplyDataBlock split incoming bytes into rows. The
 * reservation dictionary is kept apart from the row slots, so GetFreeRowIndex, ReservRow, FreeRow
 * and IsFreeRow can hold an index before any row is stored there.
 */
namespace Core.Programmers
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    using Localization;

    /// <summary>
    ///     Класс для работы с таблицей
    /// </summary>
    public class DataMapTable : DataMap, IEnumerable
    {
        #region Fields

        /// <summary>
        ///     Строки по индексам
        /// </summary>
        protected readonly Dictionary<int, DataMapItem> rowHeader = new Dictionary<int, DataMapItem>();

        /// <summary>
        /// Bytes per row. Together with the row count it fixes the table size passed to the base
        /// class.
        /// </summary>
        private readonly int rowLenght;
        private readonly int rows;
        /// <summary>
        /// Byte written for every absent row by GetMap() and passed on by ClearMap(table). It is
        /// protected so derived tables can set it.
        /// </summary>
        protected byte defaultValue;
        /// <summary>
        /// Indices counted as taken. Only the keys are ever read, so a null value added by
        /// ReservRow counts the same as a stored row. An index leaves this dictionary only through
        /// FreeRow.
        /// </summary>
        private readonly Dictionary<int, DataMapRow> reservedRows = new Dictionary<int, DataMapRow>();

        /// <summary>
        ///     строки
        /// </summary>
        protected DataMapRow[] rowArray;

        #endregion

        #region Constructors

        /// <summary>
        ///     Конструктор
        /// </summary>
        public DataMapTable(DataMapType type, int size, int offset, int rows)
            : base(type, size * rows, offset)
        {
            // The base region is size * rows bytes. For example, 16-byte rows and 8 rows give a
            // 128-byte table at the given offset.
            this.rows = rows;
            rowLenght = size;
            rowArray = new DataMapRow[rows];
        }

        #endregion

        #region Public Properties

        /// <summary>
        ///     Cвойство для получения номера колонны по имени
        /// </summary>
        public Dictionary<int, DataMapItem> RowHeader => rowHeader;

        /// <summary>
        ///     свойство для колличества колонн
        /// </summary>
        public int Columns => rowHeader.Count;

        /// <summary>
        ///     свойство для колличества строк
        /// </summary>
        public int Rows => rows;

        /// <summary>
        ///     свойство для длинны строки
        /// </summary>
        public int RowLenght => rowLenght;

        /// <summary>
        ///     свойство для получения значения по умолчанию
        /// </summary>
        public byte DefaultValue => defaultValue;

        /// <summary>
        ///     свойство для получения массив с данными
        /// </summary>
        public override byte[] Data => GetMap();

        #endregion

        #region Public Methods and Operators

        /// <summary>
        ///     Метод для создания пустой карты
        /// </summary>
        public static DataMap ClearMap(DataMapType type, int size, int offset, byte mask)
        {
            return new DataMap(type, size, offset, mask);
        }

        /// <summary>
        ///     Метод для создания очищеной карты таблицы
        /// </summary>
        public static DataMap ClearMap(DataMapTable table)
        {
            // Builds a plain DataMap over the same type, size and offset, with DefaultValue as its
            // fourth argument. No row data is carried over.
            return new DataMap(table.MapType, table.Size, table.Offset, table.DefaultValue);
        }

        /// <summary>
        ///     Метод для создания строки
        /// </summary>
        public virtual DataMapRow CreateRow()
        {
            return new DataMapRow(this);
        }

        /// <summary>
        ///     Метод для задания колонны
        /// </summary>
        public void SetColumn(int column, int byteSize, int bitSize, int offsetByte, int offsetBit)
        {
            // Column numbers are unique keys, and redefining one raises a localized
            // ArgumentException.
            if (rowHeader.ContainsKey(column))
            {
                throw new ArgumentException(LocString.KeyToString("Attempt to add existing column!"));
            }

            rowHeader.Add(column, new DataMapItem(this, byteSize, bitSize, offsetByte, offsetBit));
        }

        /// <summary>
        ///     Метод для установки строки по индексу
        /// </summary>
        public DataMapRow GetRow(int row)
        {
            // An index at or past the row count yields null, just as an empty slot does.
            if (row >= rows)
            {
                return null;
            }

            return rowArray[row];
        }

        /// <summary>
        ///     Метод для установки строки по индексу
        /// </summary>
        public void SetRow(int row, DataMapRow item)
        {
            if (row >= rows)
            {
                // The message reports the highest valid index, rows - 1.
                throw new IndexOutOfRangeException(string.Format(LocString.KeyToString("Inpossible to access to row #{0}. Maximum row count is {1}!"), row, rows - 1));
            }

            // Clearing a slot leaves its reservation in place. FreeRow is the call that clears
            // both.
            if (item == null)
            {
                rowArray[row] = item;
                return;
            }

            // Absolute address of the row. For example, row 3 with 16-byte rows and table offset
            // 256 gives 3*16+256 = 304, which ApplyDataBlock later reads back as row.Offset.
            int off = (row * rowLenght) + offset;
            rowArray[row] = item;
            rowArray[row].SetOffset(off);
            rowArray[row].SetIndex(row);
            // A reservation made earlier keeps its entry, so the stored row does not replace a
            // null placeholder.
            if (!reservedRows.ContainsKey(row))
            {
                reservedRows.Add(row, rowArray[row]);
            }
        }
        public virtual int GetFreeRowIndex()
        {
            var result = -1;
            // Takes the lowest index that has neither a row nor a reservation, and returns -1 when
            // every index is taken.
            for (var i = 0; i < Rows; i++)
            {
                if ((GetRow(i) == null) && !reservedRows.ContainsKey(i))
                {
                    result = i;
                    break;
                }
            }

            return result;
        }
        public virtual void FreeRow(int index)
        {
            // Goes through SetRow, so an index at or past the row count throws before the
            // reservation is touched.
            SetRow(index, null);
            if (reservedRows.ContainsKey(index))
            {
                reservedRows.Remove(index);
            }
        }

        public virtual void ReservRow(int index)
        {
            // Reserving an index that is already held changes nothing.
            if(!reservedRows.ContainsKey(index))
                reservedRows.Add(index,null);
        }

        public virtual bool IsFreeRow(int index)
        {
            // Looks only at reservations. A row stored through SetRow is always reserved, so it
            // reads as not free.
            return !reservedRows.ContainsKey(index);
        }
        /// <summary>
        ///     Переопределенный метод для отображения данных таблицы
        /// </summary>
        /// <returns>
        ///     строковое представление таблицы
        /// </returns>
        public override string ToString()
        {
            var result = new System.Text.StringBuilder();
            for (var i = 0; i < rows; i++)
            {
                // Only filled rows are printed, each with its absolute address. When no row is
                // filled, the localized empty-table text with offset and default value is used
                // instead.
                if (rowArray[i] != null)
                {
                    string r = string.Format("\nAddres: {0} Data: {1}", (i * rowLenght) + offset, RowToString(rowArray[i].GetMap()));
                    result.Append(r);
                }
            }

            if (result.Length == 0)
            {
                result.Append(string.Format(LocString.KeyToString("Table is empty! Offset: {0} Default value: {1}"), offset, defaultValue));
            }

            return result.ToString();
        }

        /// <summary>
        ///     Метод для получения енумератора
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            // Enumerates stored rows lazily in index order and skips empty slots.
            return rowArray.Where(NotNullRow).GetEnumerator();
        }

        /// <summary>
        ///     метод для получения карты
        /// </summary>
        public override byte[] GetMap()
        {
            // The Data property also goes through here, so each read of Data rebuilds the buffer
            // from the current rows.
            return GetMap(defaultValue);
        }

        /// <summary>
        ///     Метод для получения карты со значением по умолчанию
        /// </summary>
        public byte[] GetMap(byte defValue)
        {
            // Overwrites the inherited data buffer in place and returns that same array. Row i
            // goes to bytes i*RowLenght onward, and a missing row gets RowLenght copies of
            // defValue.
            for (var i = 0; i < Rows; i++)
            {
                DataMapRow row = GetRow(i);
                if (row != null)
                {
                    var bufer = row.Data;
                    for (var j = 0; j < bufer.Length; j++)
                    {
                        data[(i * RowLenght) + j] = bufer[j];
                    }
                }
                else
                {
                    for (var j = 0; j < RowLenght; j++)
                    {
                        data[(i * RowLenght) + j] = defValue;
                    }
                }
            }

            return data;
        }

        /// <summary>
        ///     Метод для получения карты
        /// </summary>
        public override void SetMap(byte[] arr)
        {
            // Only rows that arr covers completely are built. With 16-byte rows and a 40-byte
            // array, rows 0 and 1 fit (32 <= 40) and row 2 needs 48, so it and every later row are
            // set to null. Those null rows keep any reservation they had.
            for (var i = 0; i < Rows; i++)
            {
                if (((i * RowLenght) + RowLenght) <= arr.Length)
                {
                    // CreateRow is virtual, so derived tables can supply their own row type here.
                    DataMapRow row = CreateRow();
                    var rowdata = new byte[RowLenght];
                    Array.Copy(arr, i * RowLenght, rowdata, 0, RowLenght);
                    row.SetMap(rowdata);
                    // SetRow assigns the offset and index and reserves the slot.
                    SetRow(i, row);
                }
                else
                {
                    SetRow(i, null);
                }
            }
        }

        public bool ApplyDataBlock(DataMap map)
        {
            // Returns false when the map types differ or the two byte ranges do not overlap at
            // all.
            if (mapType != map.MapType)
            {
                return false;
            }
            if (Offset + Size <= map.Offset)
            {
                return false;
            }
            if (map.Offset + map.Size <= Offset)
            {
                return false;
            }
            // lhs_beg1 <= Size holds exactly when map.Offset >= Offset, and lhs_beg2 <= Size holds
            // exactly when the map ends no later than the table. These two tests sort the overlap
            // into three cases.
            var lhs_beg1 = (Offset + Size) - map.Offset;
            var lhs_beg2 = (map.Offset + map.Size) - Offset;
            // The map lies inside the table. For example, a table at 100 with 10-byte rows and
            // Size 50 and a map at 120 of size 20 give start row j = 2, and rows 2 and 3 are
            // written. Missing rows are created first.
            if ((lhs_beg1 <= Size) && (lhs_beg2 <= Size))
            {
                var j = (map.Offset - Offset) / rowLenght;
                for (var i = 0; i < map.Size / rowLenght; i++)
                {
                    DataMapRow row = GetRow(j);
                    if (row == null)
                    {
                        row = CreateRow();
                        SetRow(j, row);
                    }

                    // Copies one row of bytes into the array returned by row.Data, then passes
                    // that array back through row.SetMap.
                    Array.Copy(map.Data, i * rowLenght, row.Data, 0, rowLenght);
                    row.SetMap(row.Data);
                    j++;
                }
            }
            else if ((lhs_beg1 >= Size) && (lhs_beg2 >= Size))
            {
                // The map covers the whole table, so every row is created if needed and filled
                // from map.Data at its own position relative to the map start.
                for (var i = 0; i < Rows; i++)
                {
                    DataMapRow row = GetRow(i);
                    if (row == null)
                    {
                        row = CreateRow();
                        SetRow(i, row);
                    }
                    // Depends on the absolute offset that SetRow gave the row.
                    var oldIndex = row.Offset - map.Offset;
                    Array.Copy(map.Data, oldIndex, row.Data, 0, rowLenght);
                    row.SetMap(row.Data);
                }
            }
            else
            {
                // A partial overlap that sticks out on one side changes nothing and reports false.
                return false;
            }
            return true;
        }

        /// <summary>
        ///     Метод для получения прозрачной карты
        /// </summary>
        /// <param name="defaultValue">
        ///     значение по умолчанию
        /// </param>
        public byte[] GetTransparentMap(byte defaultValue)
        {
            // Same flattening as GetMap, but an absent row is filled with 0xFF.
            for (var i = 0; i < Rows; i++)
            {
                DataMapRow row = GetRow(i);
                if (row != null)
                {
                    var bufer = row.Data;
                    for (var j = 0; j < bufer.Length; j++)
                    {
                        data[(i * RowLenght) + j] = bufer[j];
                    }
                }
                else
                {
                    for (var j = 0; j < RowLenght; j++)
                    {
                        data[(i * RowLenght) + j] = 0xFF;
                    }
                }
            }

            return data;
        }

        #endregion

        #region Methods

        private static string RowToString(byte[] b)
        {
            return ArrayToString(b, 0);
        }

        private static bool NotNullRow(DataMapRow row)
        {
            return row != null;
        }

        #endregion
    }
}
