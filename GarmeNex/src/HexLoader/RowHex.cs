using Core.Programmers;

namespace GarmeNex.HexLoader
{
    /// <summary>
    /// Строка программы: данные одной записи Intel-HEX (длина записи, а не длина строки таблицы)
    /// </summary>
    public class RowHex : DataMapRow
    {
        public RowHex(DataMap parent) : base(parent)
        {
        }

        /// <summary>
        /// A null array leaves the previous data; the copy keeps later changes to the caller's
        /// array out of the row.
        /// </summary>
        public override void SetMap(byte[] arr)
        {
            if (arr == null)
                return;
            data = (byte[])arr.Clone();
            size = data.Length;
        }
    }
}
