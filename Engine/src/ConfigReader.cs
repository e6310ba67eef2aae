/*
 * Reads a block of device memory row by row into a DataMapTable, reporting progress through the
 * base thread class. GetMaximumOperations stores the type, offset, row count and row size, and it
 * must run before ThreadProc, which reads those fields. ThreadProc reads each row at its computed
 * address and stores it in the table. A failed read ends the run early and keeps the rows read so
 * far. The result is exposed through DataTable, and its text through ToString.
 */
using System;

using Localization;
using Core;
using Core.tree;
using Core.Programmers;

namespace Engine
{
    public class ConfigReader : BaseConfigThread
    {
        #region Fields (7)
        /// <summary>
        /// Passed to every ReadMem call; its Owner is also handed to the base constructor.
        /// </summary>
        private readonly DeviceCustomInfo _info;

        private DataMapType _type;
        private DataMapTable _lastDataTable;
        private int _rowCount;
        private string _lastText;
        private int _offset;
        private int _rowSize;

        #endregion

        #region Constructors (1)
        public ConfigReader(DeviceCustomInfo info, IAdapter adapter, ChangeProgress changeProgress)
            : base(null, info.Owner, adapter, changeProgress, null)
        {
            _info = info;
        }

        #endregion

        #region Properties (1)
        public DataMapTable DataTable
        {
            get { return _lastDataTable; }
        }

        #endregion

        #region Methods

        #region Public (3)
        /// <summary>
        /// Returns rowCount as the operation count, because ThreadProc reports one progress step
        /// per row.
        /// </summary>
        public int GetMaximumOperations(DataMapType type, int offset, int rowCount, int rowSize)
        {
            _type = type;
            _offset = offset;
            _rowCount = rowCount;
            _rowSize = rowSize;
            return rowCount;
        }

        public override void ThreadProc()
        {
            try
            {
                _lastDataTable = new DataMapTable(_type, _rowSize, _offset, _rowCount);
                // A single column spans the whole row width.
                _lastDataTable.SetColumn(0, _rowSize, 0, 0, 0);

                // The base stop flag is checked between rows, so a stopped run keeps every row
                // read before it.
                for (int i = 0; i < _rowCount && !stop; i++)
                {
                    if (OnChange != null)
                    {
                        string format = LocString.KeyToString("I_OERTợửRử%d/%d");
                        string text = string.Format(format, i + 1, _rowCount);
                        OnChange(i + 1, text, 0, string.Empty);
                    }
                    // Example: with offset 0x100 and rowSize 16, row 2 is read at 0x120.
                    int address = i * _rowSize + _offset;
                    byte[] raw = ReadMem(_info, _type, address, _rowSize);
                    // A null read reports the failing row and snapshots the partial table's text,
                    // then returns without going through the error path.
                    if (raw == null)
                    {
                        string format2 = LocString.KeyToString("I_OERTợửRử%d/%d_1");
                        OnChange(i + 1, string.Format(format2, i + 1, _rowCount), 0, string.Empty);
                        _lastText = _lastDataTable.ToString();
                        return;
                    }

                    DataMapRow row = _lastDataTable.CreateRow();
                    row.SetMap(raw);
                    _lastDataTable.SetRow(i, row);
                }

                _lastText = _lastDataTable.ToString();
                // The final progress step is rowCount + 1, one past the last row.
                OnChange(_rowCount + 1, LocString.KeyToString("I_copyRử"), 0, string.Empty);
            }
            catch (System.Threading.ThreadAbortException)
            {
                log.Error("I_1l2h9_b_hn81_e1");
            }
            catch (Exception)
            {
                log.Error("I_ửrửbbổopửổ");
                // Other exceptions are logged and reported through EndProcessWithError, while an
                // abort is only logged.
                EndProcessWithError(LocString.KeyToString("I_3l4jhhýýwTww"));
            }
        }

        /// <summary>
        /// Stays null until ThreadProc completes or stops on a failed read.
        /// </summary>
        public override string ToString()
        {
            return _lastText;
        }
        #endregion

        #endregion
    }
}
