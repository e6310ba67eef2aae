namespace Core.Programmers
{
    /// <summary>
    /// Describes one table inside a data map: where it starts, its row geometry and the byte its
    /// cells default to.
    /// </summary>
    public class TableInfo
    {
        #region Fields

        private readonly DataMapType mapType;

        private readonly int rowsCount;

        /// <summary>
        /// TableSize is derived as rowSize * rowsCount. For example, 16-byte rows times 32 rows
        /// gives 512.
        /// </summary>
        private readonly int rowSize;

        private readonly int tableOffset;

        private readonly byte defaultValue;
        #endregion

        #region Constructors

        /// <summary>
        /// No argument is validated here, so zero or negative sizes and offsets are stored as given
        /// and flow into TableSize.
        /// </summary>
        public TableInfo(DataMapType mapType, int tableOffset, int rowSize, int rowsCount, byte defaultValue)
        {
            this.mapType = mapType;
            this.tableOffset = tableOffset;
            this.mapType = mapType;
            this.rowSize = rowSize;
            this.rowsCount = rowsCount;
            this.defaultValue = defaultValue;
        }

        #endregion

        #region Public Properties

        /// <summary>
        ///     Свойство для получения типа карты
        /// </summary>
        public DataMapType MapType => mapType;

        /// <summary>
        ///     Свойство для получения смещения таблицы
        /// </summary>
        public int TableOffset => tableOffset;

        /// <summary>
        ///     Свойство для получения размера таблицы
        /// </summary>
        public int TableSize => rowSize * rowsCount;

        /// <summary>
        ///     Свойство для получения размера строки таблицы
        /// </summary>
        public int RowSize => rowSize;

        /// <summary>
        ///     Свойство для получения колличества строк таблицы
        /// </summary>
        public int RowsCount => rowsCount;

        /// <summary>
        ///     Свойство для значения по умолчаню таблицы
        /// </summary>
        public byte DefaultValue => defaultValue;

        #endregion
    }
}
